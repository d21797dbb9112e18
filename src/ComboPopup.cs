/*
 * Shows a combo popup on the UI over the screen point of a world position. It loads a texture per
 * combo level, plays position, scale, rotation and alpha tweens and a sound, and later shows a
 * bonus points popup. Show schedules Cleanup by name, so a later Show or JustPlayTweens can cancel
 * a pending Cleanup before rescheduling it. Cleanup reverses the scale and rotation tweens, hides
 * the widgets, restores the texture and unloads any loaded texture. Start must run first, because
 * it caches the cameras, widgets and tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComboPopup : MonoBehaviour {
    Transform mTrans;
    Camera mGameCam;
    public Camera mUICam;
    Vector3 mPos, newPos;

    private bool showing = false;

    private UIWidget[] widgets;
    private TweenAlpha[] alphaTweens;
    private TweenPosition tweenPos;
    private TweenScale tweenScale;
    private TweenRotation tweenRot;

    public UITexture myTexture;
    public enum PopupType {
        Coin,
        Text,
        CoinWorld,
        Special
    };
    public PopupType myType;

    private Vector3 origSize;
    private Color origColor;

    public Texture2D defaultTex;

    public string[] comboSound = new string[0];

    void Start () {
        mTrans = transform;
        mGameCam = GameController.instance.mainGameCamera;

        widgets = gameObject.GetComponentsInChildren<UIWidget>();

        tweenPos = GetComponent<TweenPosition>();
        tweenScale = GetComponent<TweenScale>();
        tweenRot = GetComponent<TweenRotation>();

        alphaTweens = gameObject.GetComponentsInChildren<TweenAlpha>();

        origSize = myTexture.transform.localScale;
        origColor = myTexture.color;
    }

    public Vector3 Show(Vector3 worldCoordinates, int comboLevel, float duration = 3f) {
        gameObject.transform.localScale = Vector3.zero;

        if (showing) {
            StopCoroutine("Cleanup");
        }

        showing = true;

        // Maps the world point through the game camera's viewport into the UI camera's world
        // space, so the popup sits over the same screen spot.
        mPos = mGameCam.WorldToViewportPoint(worldCoordinates);
        newPos = mUICam.ViewportToWorldPoint(mPos);
        newPos.z = 0;
        mTrans.position = newPos;

        Vector3 local = mTrans.localPosition;

        // Local x is kept within -150 to 150; e.g. -210 becomes -150.
        if (local.x < -150) {
            local.x = -150;
        } else if (local.x > 150) {
            local.x = 150;
        }

        local.z = 0f;
        mTrans.localPosition = local;
        PlayComboTweens(local);

        foreach(TweenAlpha tween in alphaTweens) {
            tween.ResetToBeginning();
            tween.Play(true);
        }

        Truck.instance.ShowCombo(comboLevel);

        // Level 3 loads Combos/Combo3, and a level with no texture falls back to defaultTex.
        Texture2D tex = Resources.Load("Combos/Combo" + comboLevel.ToString(), typeof(Texture2D)) as Texture2D;

        if (tex == null)
            tex = this.defaultTex;

        myTexture.mainTexture = tex;

        foreach (UIWidget w in widgets) {
            w.enabled = true;
        }

        SoundManager.instance.PlaySoundFromResources(comboSound, audio, true);

        // Started by name so StopCoroutine("Cleanup") can cancel it. ShowBonusPoints is started
        // without a name, so it still fires after a re-show.
        StartCoroutine("Cleanup", duration);

        StartCoroutine(ShowBonusPoints(duration*0.5f, comboLevel));

        return mTrans.localPosition;
    }

    void PlayComboTweens(Vector3 localPos) {
        tweenPos.from = localPos;
        tweenPos.to = localPos;
        tweenPos.to.y += 200;
        tweenPos.to.z = 0f;
        tweenPos.ResetToBeginning();

        // The popup drifts outward: left of centre it uses RandomUtil.Rnd with bounds -150 and
        // -100, and otherwise with 150 and 100.
        if (localPos.x < 0) {
            tweenPos.to.x = RandomUtil.Rnd(-150, -100);
        } else {
            tweenPos.to.x = RandomUtil.Rnd(150, 100);
        }

        tweenPos.Play(true);
        tweenScale.Play(true);
        tweenRot.Play(true);
    }

    float PlayComboTweensReverse() {
        tweenScale.Play(false);
        tweenRot.Play(false);
        // Cleanup waits this long for the reverse to finish.
        return tweenRot.duration;
    }

    public Vector3 ShowAndFadeUp(Vector3 worldCoordinates, int comboLevel, float duration = 2.5f) {
        Vector3 localPos = Show(worldCoordinates, comboLevel, duration);

        // Replaces the rising tween that Show set up with a straight 60-unit rise that keeps x.
        if (tweenPos != null) {
            tweenPos.ResetToBeginning();
            tweenPos.from = localPos;
            tweenPos.to = localPos;
            tweenPos.to.y += 60;
            tweenPos.to.z = 0f;
            tweenPos.Play(true);
        }

        return localPos;
    }

    public float JustPlayTweens(string msg) {
        if (showing) {
            StopCoroutine("Cleanup");
        }

        showing = true;

        foreach (UIWidget w in widgets) {
            w.enabled = true;
        }

        float waitTime = 0;

        if (tweenPos != null) {
            tweenPos.ResetToBeginning();
            tweenPos.Play(true);
            waitTime = tweenPos.duration;
        }

        foreach(TweenAlpha tween in alphaTweens) {
            tween.ResetToBeginning();
            tween.Play(true);

            // The wait comes from the position tween, or from the first alpha tween when there is
            // no position tween.
            if (waitTime == 0)
                waitTime = tween.duration;
        }

        StartCoroutine("Cleanup", waitTime);

        return waitTime;
    }

    IEnumerator Cleanup(float wait = 2.5f) {
        yield return new WaitForSeconds(wait);
        // The total time before hiding is the wait plus the rotation duration, e.g. 3 plus 0.5
        // seconds.
        yield return new WaitForSeconds(PlayComboTweensReverse());

        foreach (UIWidget w in widgets) {
            w.enabled = false;
        }

        showing = false;

        this.myTexture.transform.localScale = this.origSize;
        this.myTexture.color = this.origColor;

        Texture tex = this.myTexture.mainTexture;
        this.myTexture.mainTexture = null;

        // Only textures loaded from Resources are unloaded; defaultTex is kept.
        if (tex != this.defaultTex)
            Resources.UnloadAsset(tex);
    }

    private IEnumerator ShowBonusPoints(float wait, int comboLevel) {
        yield return new WaitForSeconds(wait);

        int bonusPoints = 0;
        List<int> comboBonusPoints = GameParameters.comboBonusPoints.Value;

        // The level indexes comboBonusPoints; past its end the last entry is used, and an empty
        // list gives 0. For example, with [0, 10, 25], level 5 gives 25.
        if (comboLevel < comboBonusPoints.Count)
        {
            bonusPoints = comboBonusPoints[comboLevel];
        }
        else if (comboBonusPoints.Count > 0)
        {
            bonusPoints = comboBonusPoints[comboBonusPoints.Count - 1];
        }

        Vector3 pointsPopupPosition = this.transform.localPosition;
        // Shifts the points popup 160 units toward the centre.
        if (pointsPopupPosition.x > 0) {
            pointsPopupPosition.x -= 160;
        } else {
            pointsPopupPosition.x += 160;
        }

        Hud.instance.ShowTextPopup(pointsPopupPosition, "+" + bonusPoints + "!");
    }
}
