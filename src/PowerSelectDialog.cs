/*
 * Runs the weapon selection panel. Whenever a new child is centred in the UICenterOnChild,
 * SetItemContent shows that weapon's name and description and decides whether the buy panel
 * appears. It also binds the button's inventory updates to the select button's visibility.
 * ShowThis pauses time and tweens the panel in. CloseThis refreshes powerups and tweens the panel
 * back, and OnTweenFinish hides it, restores time and resets HUD focus only once that reverse
 * tween ends. SelectClicked switches weapon when the centred item is the Basketball or has stock,
 * then closes.
 */
using UnityEngine;

public class PowerSelectDialog : MonoBehaviour {
    /// <summary>
    /// Set from the constructor, so it refers to the most recently constructed instance.
    /// </summary>
    public static PowerSelectDialog Instance;
    
    public UILabel ItemNameLab;
    public UILabel ItemDesLab;
    public BuyWeaponPanelNew weaponBuyPanel;
    public GameObject selectButton;
    
    public UICenterOnChild CenterOnChild;
    public TweenPosition mTweenPos;
    public GameObject BgSprite;
    WeaponButtonNew[] mWeaponButtons;

    bool mIsinit = false;
    /// <summary>
    /// True while the panel is shown or sliding in, and false once CloseThis starts the slide out.
    /// OnTweenFinish reads it to tell the two tweens apart.
    /// </summary>
    bool mShowOrHidden = false;
    /// <summary>
    /// The last object SetItemContent handled, so a repeated onCenter call for the same child
    /// returns early.
    /// </summary>
    GameObject _tempCenterObj = null;
    bool isUpgrading = false;
	
	public PowerSelectDialog () {
		Instance = this;
	}
	
	// Use this for initialization
	void Awake () {
        mWeaponButtons = gameObject.GetComponentsInChildren<WeaponButtonNew>();
        CenterOnChild.onCenter = SetItemContent;
        // The dialog starts hidden until ShowThis reactivates it.
        EventDelegate.Add(mTweenPos.onFinished,OnTweenFinish);
        gameObject.SetActive(false);
	}
    
    public void PlayLevelUpSound() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_level_up", audio, false, /**levelUpVolume*/1f, false, false, /*lvl up pitch*/ 1.0f);
    }
    
    public void PlayBuySound() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_buy", audio, false, /**levelUpVolume*/1f, false, false, /* pitch*/ 1.0f);
    }
    
    public void PlaySlideSound() {
        SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_slide2", audio, false, /**levelUpVolume*/1f, false, false, /*pitch*/ 1.0f);
    }
    
    /// <summary>
    /// Content comes from CenterOnChild.centeredObject, not from go; go only serves to filter out
    /// repeat calls.
    /// </summary>
    void SetItemContent(GameObject go) {
        
        if (_tempCenterObj == null || _tempCenterObj != go) {
            _tempCenterObj = go;
        } else {
            return;
        }
        
        GameObject mCenterObj = CenterOnChild.centeredObject;
            
            WeaponButtonNew btn = mCenterObj.GetComponent<WeaponButtonNew>();
            
            PlaySlideSound();
            
            // Rebinds the centred button's inventory callback so stock changes refresh the select
            // button, then refreshes it once now.
            btn.onInventoryUpdate = OnInventoryUpdate;
            OnInventoryUpdate();
            
            GrenadeUpgrade upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(btn.grenadeType);
            
            if (upgrade == null) {
                weaponBuyPanel.gameObject.SetActiveRecursively(false);
            } else {
                ItemNameLab.text = upgrade.grenadeName;
                ItemDesLab.text = upgrade.grenadeDescription;
                // The buy panel stays hidden when no upgrade exists, for the Basketball, and for
                // items with an unlock price but no "Unlock" + type key. For example, unlockPrice
                // 50 with no key hides it.
                if (upgrade.unlockPrice>0 && (!KeychainPrefs.HasKey("Unlock" + upgrade.grenadeType))){
                    weaponBuyPanel.gameObject.SetActiveRecursively(false);
                }
                else if (btn.grenadeType == GrenadeManager.GrenadeType.Basketball) {
                    weaponBuyPanel.gameObject.SetActiveRecursively(false);
                } else {
                    weaponBuyPanel.UpdateWeapon(btn.grenadeType, btn.consumableType, PlayBuySound);
                    weaponBuyPanel.gameObject.SetActiveRecursively(true);
                }
            }
            
            // A button with a new sprite records that this item was seen in the store, then
            // refreshes its banner.
            if (btn.newSprite != null) {
                KeychainPrefs.SetInt("SeenInStore" + btn.grenadeType, 1);
                btn.UpdateNewBanner();
            }
    }
    
    public void OnInventoryUpdate() {
        WeaponButtonNew centerButton = CenterOnChild.centeredObject.GetComponent<WeaponButtonNew>();
        // Select shows when the centred button has at least one of its consumable, or is the
        // Basketball, which needs none.
        if (centerButton != null && (InventoryManager.GetConsumableCount(centerButton.consumableType) > 0 || centerButton.grenadeType == GrenadeManager.GrenadeType.Basketball)) {
            selectButton.gameObject.SetActiveRecursively(true);
        } else {
            selectButton.gameObject.SetActiveRecursively(false);
        }
    }
    
    public void ShowThis()
    {
        BgSprite.SetActive(true);
        this.gameObject.SetActive(true);
        // The game stays paused until OnTweenFinish runs after the slide out.
        GameController.PauseTimeScale();
        this.mShowOrHidden = true;
        mTweenPos.PlayForward();
    }
    
    public void OnTweenFinish()
    {
        PlaySlideSound();
        // Only the closing tween arrives here with mShowOrHidden false. The slide sound plays at
        // the end of both tweens.
        if (this.mShowOrHidden == false)
        {
            BgSprite.SetActive(false);
            GameController.ResetTimeScale();
            this.gameObject.SetActive(false);
            Hud.instance.ResetFocus();
        }
    }
    
    public void CloseThis()
    {
        // Guards against closing twice, which would re-run the powerup checks and reverse the
        // tween again; the dialog stays active while it slides out.
        if (!gameObject.activeSelf || !mShowOrHidden) return;
        // Powerup checks and button activation run before the slide out begins, while the dialog
        // is still active.
        GrenadeManager.instance.CheckPowerups();
        PowerupActive.ActivateAvailButtons();
        this.mShowOrHidden = false;
        this.mTweenPos.PlayReverse();		
    }
    
    public void SelectClicked() {
        if (isUpgrading) return;
        WeaponButtonNew btn = CenterOnChild.centeredObject.GetComponent<WeaponButtonNew>();
        if (btn != null && btn.grenadeType == GrenadeManager.GrenadeType.Basketball) {
            GrenadeManager.instance.SwitchWeapon(btn.grenadeType);
        } else if (btn != null && GrenadeManager.instance.grenadeToConsumable.ContainsKey(btn.grenadeType) && InventoryManager.instance.GetItemCount(GrenadeManager.instance.grenadeToConsumable[btn.grenadeType]) > 0) {
            GrenadeManager.instance.SwitchWeapon(btn.grenadeType);
        }
        CloseThis();
    }
}
