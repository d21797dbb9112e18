/*
 * Shows a spree-kill banner with the selected skin's sprite and a scale tween, and hides it again.
 * The static instance is set in the constructor, before Awake hides the banner.
 */
using UnityEngine;

public class UISpreeKillManager : MonoBehaviour
{
    bool isShowing = false;
    public GameObject spreeObj;
    public UISprite SkinSprite;
    public UISprite bgSprite;
    public static UISpreeKillManager Instance;
    public UISpreeKillManager()
    {
        Instance = this;
    }
    void Awake()
    {
        spreeObj.SetActive(false);
    }

    public void ShowSpreeKillObj(float Seconds)
    {
        // The sprite name comes from the selected skin id minus 400, so skin 405 yields skin_5.
        SkinSprite.spriteName = "skin_" + (SkinDataManager.Instance.CurrSelectSkin-400).ToString();
        spreeObj.transform.localScale = Vector3.one;
        spreeObj.SetActive(true);
        spreeObj.GetComponent<UIPlayTween>().resetOnPlay = true;
        spreeObj.GetComponent<UIPlayTween>().Play(true);
    }

    public void HideSpreekillObj()
    {
        spreeObj.SetActive(false);
    }
}
