/*
 * Shows the level-up dialog. It fills the coin and unlock labels and opens the base Dialog's OK
 * prompt with DoOkClick as its handler. When NextUnlockManager reports a new bear at that level,
 * it also shows the reward, grants the outfit and marks it newly unlocked. After the panel's scale
 * tween, a coroutine plays the title tween, then the sound and each assigned particle effect.
 * DoOkClick stops those effects, moves the reward head back under its manager, tells Menu the
 * dialog is hidden, runs the caller's callback and clears isActive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerLevelDialog : Dialog 
{
    public UILabel wonCoinsLabel;
    public UILabel unlockedLabel;
    public TweenScale titleTween;
    public ParticleHelper levelUpRays;
    public ParticleHelper levelUpRays2;
    public Spin raysSpin1;
    public Spin raysSpin2;
    public ParticleHelper levelUpConfetti;
    public ParticleHelper levelUpConfetti2;
    public Transform anchor;
    
    /// <summary>
    /// The caller's callback, replaced on each open. DoOkClick runs it after Menu is notified, and
    /// skips it when null.
    /// </summary>
    Action okDelegate;
    
    public TweenScale tweenPanel;
    /// <summary>
    /// Time.timeScale as it was when the dialog opened. It is written back later in
    /// ShowLevelUpDialog and again in DoOkClick.
    /// </summary>
    private float timeScaleOnOpen;
    public GameObject fbButton;
    
    public bool isActive = false;
    /// <summary>
    /// The level passed to ShowLevelUpDialog, used to look up which outfit unlocks at it.
    /// </summary>
    private int level;
    
    public void PlayLevelUpSound() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_level_up", audio, false, /**levelUpVolume*/1f, false, false, /*lvl up pitch*/ 1.0f);
    }

    /// <summary>
    /// Always returns true. The coin amount only goes into the label, while the level feeds both
    /// the message text and the unlock lookup.
    /// </summary>
    public bool ShowLevelUpDialog(int lvl, int cointAmt, Action okDelegate) {        
        timeScaleOnOpen = Time.timeScale;
        this.okDelegate = okDelegate;
        wonCoinsLabel.text = cointAmt.ToString();            // set text field
        unlockedLabel.text = string.Empty;
        this.level = lvl;        
        
        // Set everything to initial positions
        this.tweenPanel.cachedTransform.localScale = Vector3.zero;
        // The scale is zeroed and the tween rewound so that Play(true) below grows the panel from
        // nothing each time the dialog opens.
        this.tweenPanel.ResetToBeginning();
        
        ShowOk("Level Up!!", "You have reached level " + lvl + "!", "YES", DoOkClick, true);
        
        // Only a new bear at this level shows the reward and grants the outfit. Otherwise the
        // unlock label stays empty and the fb button is hidden.
        if (NextUnlockManager.instance.UnlockedNewBear(lvl))
        {
            this.unlockedLabel.text = "+";
            // Places the reward under anchor, 48 units below the unlock label's y and at z -44.
            NextUnlockManager.instance.ShowLevelUpReward(this.anchor, new Vector3(0, this.unlockedLabel.transform.localPosition.y - 48f, -44f));
            
            // DEBUG logging
            BearOutfits.OutfitDetails unlockedOutfit = BearOutfits.GetUnlockedBearAt(this.level);
            Debug.Log("Unlocked bear: " + unlockedOutfit.name + ", image at: " + unlockedOutfit.imageUrl);
            
            // show bear icon if fb enabled
            NGUITools.SetActive(this.fbButton, true);
            
            // The outfit unlocked at this level is granted through PurchaseOutfit and then flagged
            // as newly unlocked with the enemy manager.
            BearOutfits.PurchaseOutfit(unlockedOutfit);
            EnemyManager.instance.SetNewlyUnlocked(unlockedOutfit);
        } 
        else 
        {
            NGUITools.SetActive(this.fbButton, false);
        }
        
        // This check runs after the unlock branch, so a True hideAllFB hides the fb button
        // whatever that branch chose.
        if (GameParameters.hideAllFB == GameParameters.BOOLEAN.True)
            NGUITools.SetActive(this.fbButton, false);
        
        
        // Set time scale back to original
        Time.timeScale = timeScaleOnOpen;
        
        // Play both tween animations
        this.tweenPanel.Play(true);
        // Waiting for the panel tween's duration means the title and effects start only once the
        // panel has grown in.
        StartCoroutine(this.PlayAnimations(this.tweenPanel.duration));

        
        this.isActive = true;
        return true;
    }
    
    public void ShareClicked() {
    }
    
    /// <summary>
    /// Runs in sequence: wait for the panel tween, play the title tween, wait for its duration,
    /// then play the sound and effects. The null checks allow any of the four effects to be left
    /// unassigned.
    /// </summary>
    private IEnumerator PlayAnimations(float dur) 
    {        
        yield return new WaitForSeconds(dur);
        
        // play  effects
        titleTween.Play(true);
        
        yield return new WaitForSeconds(this.titleTween.duration);
        
        PlayLevelUpSound();
        
        if (levelUpConfetti != null) {
            levelUpConfetti.ActivateAndPlay();
        }
        if (levelUpConfetti2 != null) {
            levelUpConfetti2.ActivateAndPlay();
        }
        if (levelUpRays != null) {
            levelUpRays.ActivateAndPlay();
        }
        if (levelUpRays2 != null) {
            levelUpRays2.ActivateAndPlay();
        }
    }
    
    /// <summary>
    /// The OK handler given to ShowOk. It stops every assigned effect first, so none keeps playing
    /// after the dialog closes.
    /// </summary>
    private void DoOkClick() 
    {
        // Make sure particles are off
        if (levelUpRays != null) {
            levelUpRays.Deactivate();
        }
        if (levelUpRays2 != null) {
            levelUpRays2.Deactivate();
        }
        if (levelUpConfetti != null) {
            levelUpConfetti.Deactivate();
        }
        if (levelUpConfetti2 != null) {
            levelUpConfetti2.Deactivate();
        }

        // Moves NextUnlockManager's head back under the manager's own transform.
        NextUnlockManager.instance.head.transform.parent = NextUnlockManager.instance.transform;
        
        // Menu is told the dialog is hidden before the caller's callback runs.
        Menu.instance.PlayerLevelDialogHidden();
        if (this.okDelegate != null) {
            this.okDelegate();
        }
        
        // Set time scale back to original
        Time.timeScale = timeScaleOnOpen;
        
        this.isActive = false;
    }
    
    public void CloseOnBack() {
        OkClicked();    // triggers release of delegate
    }
    
    
}
