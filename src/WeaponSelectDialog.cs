/*
 * Drives a slide-in weapon picker: a centering scroll list of weapon buttons, plus a buy panel and
 * an upgrade display for the centered weapon. ShowThis pauses time and tweens the panel in; when
 * the tween ends, the list centers on the equipped weapon, and each newly centered child refreshes
 * name, description, buy panel and select button. CloseThis plays the tween backwards, and the
 * same finish handler then hides everything and restores time. An upgrade charges Bucks first,
 * then a coroutine animates kill increments until the level changes, with isUpgrading blocking
 * selection meanwhile.
 */
using UnityEngine;
using System.Collections;
public class WeaponSelectDialog : MonoBehaviour 
{
	public UILabel ItemNameLab;
	public UILabel ItemDesLab;
	/// <summary>
	/// Filled once in Awake from the children; their order is the order searched when centering.
	/// </summary>
	private WeaponButtonNew[] mWeaponButtons;
	private bool mIsinit;
	/// <summary>
	/// True while showing, false while hiding; OnTweenFinish reads it to tell which direction just
	/// ended.
	/// </summary>
	private bool mShowOrHidden;
	
	public BuyWeaponPanelNew weaponBuyPanel;
	public GrenadeUpgradeDisplay upgradeDisplay;
	
	public UIButton UpgradeButtonButton;
	
	public UICenterOnChild CenterOnChild;
	public TweenPosition mTweenPos;
	
	public GameObject BgSprite;
	
	private GameObject _tempCenterObj;
	
	public static WeaponSelectDialog Instance;
	
	public GameObject selectButton;
	public WeaponSelectDialog()
	{
		Instance = this; 
	}
	
	void Awake()
	{
		mWeaponButtons = GetComponentsInChildren<WeaponButtonNew>();
		CenterOnChild.onCenter = SetItemContent;
		
		
		EventDelegate.Add(mTweenPos.onFinished, OnTweenFinish);
		// The dialog starts hidden; ShowThis turns it on.
		this.gameObject.SetActive(false);
	}
	
	public void PlayLevelUpSound()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_level_up", audio);
	}
	
	public void PlayBuySound()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_buy", audio);
	}
	
	public void PlaySlideSound()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_slide2", audio);
	}

	private void ShowCenteredItem()
	{
		GameObject centerChild = CenterOnChild.centeredObject;
		WeaponButtonNew centerChildScript = centerChild.GetComponent<WeaponButtonNew>();
		
		PlaySlideSound();
		// Rebinding the callback means inventory changes refresh the select button only for the
		// centered weapon.
		centerChildScript.onInventoryUpdate = OnInventoryUpdate;
		OnInventoryUpdate();
		GrenadeUpgrade upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade( centerChildScript.grenadeType );
		if (upgrade == null)
		{
			weaponBuyPanel.gameObject.SetActiveRecursively(false);
		}
        else
        {
			
			ItemNameLab.text = upgrade.grenadeName;
			ItemDesLab.text = upgrade.grenadeDescription;
			
			// A priced weapon with no Unlock key in KeychainPrefs gets no buy panel, nor does
			// Basketball; every other weapon is filled in and shown.
			if (upgrade.unlockPrice > 0 && !KeychainPrefs.HasKey("Unlock" + upgrade.grenadeType.ToString()))
			{
				weaponBuyPanel.gameObject.SetActiveRecursively(false);
			}
			else if (centerChildScript.grenadeType == GrenadeManager.GrenadeType.Basketball)
			{
				weaponBuyPanel.gameObject.SetActiveRecursively(false);
			}
			else 
			{
				weaponBuyPanel.UpdateWeapon(centerChildScript.grenadeType, centerChildScript.consumableType, PlayBuySound);
				weaponBuyPanel.gameObject.SetActiveRecursively(true);
			}
        }
		
		if (upgradeDisplay != null)
		{
			upgradeDisplay.showUpgradeButton = true;
			upgradeDisplay.SwitchGrenadeType( centerChildScript.grenadeType );
			upgradeDisplay.UpdateDisplay();

			// Basketball keeps the display but loses its upgrade button.
			if (centerChildScript.grenadeType == GrenadeManager.GrenadeType.Basketball)
			{
				upgradeDisplay.HideUpgradeButton();
			}
		}
		
		// Centering on a weapon that has a new banner records it as seen, e.g. under
		// SeenInStoreTNTs, and refreshes the banner.
		if (centerChildScript.newSprite != null)
		{
			KeychainPrefs.SetInt("SeenInStore" + centerChildScript.grenadeType.ToString(), 1);
			centerChildScript.UpdateNewBanner();
		}
	}
	
	
	private void SetItemContent(GameObject go)
	{
		// Repeat calls for the same child are skipped, so the slide sound and refresh run once per
		// centering change.
		if (_tempCenterObj == null || _tempCenterObj != go)
		{
			_tempCenterObj = go;
			ShowCenteredItem();
		}
	}
	
	public void OnInventoryUpdate()
	{
		WeaponButtonNew centerChild = CenterOnChild.centeredObject.GetComponent<WeaponButtonNew>();
		// The select button shows when the weapon's consumable count is above zero, and always for
		// Basketball.
		if (centerChild != null
			&& (InventoryManager.GetConsumableCount(centerChild.consumableType) > 0
				|| centerChild.grenadeType == GrenadeManager.GrenadeType.Basketball))
		{
			selectButton.gameObject.SetActiveRecursively(true);
		}
		else 
		{
			selectButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void ShowThis()
	{
		BgSprite.SetActive(true);
		gameObject.SetActive(true);
		GameController.PauseTimeScale();
		mShowOrHidden = true;
		mTweenPos.PlayForward();
		
		
	}
	
	public void OnTweenFinish()
	{
		PlaySlideSound();
		// After showing, centering on the current weapon triggers SetItemContent and fills in the
		// panel.
		if (mShowOrHidden)
		{
			for (int i = 0, imax = mWeaponButtons.Length; i < imax; i++)
			{
				if (mWeaponButtons[i].grenadeType == GrenadeManager.instance.CurrentWeapon)
				{
					CenterOnChild.CenterOn(mWeaponButtons[i].transform);
					break;
				}
			}
			
		}
		else
		{
			// After hiding, time is restored before the dialog deactivates and focus returns to
			// the HUD.
			BgSprite.SetActive(false);
			GameController.ResetTimeScale();
			gameObject.SetActive(false);
			Hud.instance.ResetFocus();
		}
	}
	
	public void CloseThis()
	{
		// Ignored when already inactive, so the reverse tween and its cleanup run only for a shown
		// dialog.
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		mShowOrHidden = false;
		mTweenPos.PlayReverse();
	}
	
	private bool isUpgrading;
	public void SelectClicked()
	{
		if (isUpgrading)
		{
			return;
		}
		
		WeaponButtonNew curWeaponBtn = CenterOnChild.centeredObject.GetComponent<WeaponButtonNew>();
		// Basketball is always selectable; any other weapon needs a consumable mapping with a
		// positive item count, otherwise Basketball is equipped instead.
		if (curWeaponBtn != null && curWeaponBtn.grenadeType == GrenadeManager.GrenadeType.Basketball)
		{
			GrenadeManager.instance.SwitchWeapon( curWeaponBtn.grenadeType );
		}
		else if( curWeaponBtn != null  && GrenadeManager.instance.grenadeToConsumable.ContainsKey(curWeaponBtn.grenadeType) 
		    && InventoryManager.instance.GetItemCount( GrenadeManager.instance.grenadeToConsumable[curWeaponBtn.grenadeType]) > 0)	
		{
			GrenadeManager.instance.SwitchWeapon( curWeaponBtn.grenadeType );
		}
		else
		{
			GrenadeManager.instance.SwitchWeapon( GrenadeManager.GrenadeType.Basketball );
		}
		this.CloseThis();
	}

	public void UpgradeClicked()
	{
		// Without enough Bucks for the price, the top layer's OnClickZuanshi runs instead and
		// nothing is charged.
		if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) < upgradeDisplay.GetUpgradePriceRubies())
		{
			TopLayer.instance.OnClickZuanshi();
			return;
		}
		DoUpgrade();
	}
	public void DoUpgrade()
	{
		upgradeDisplay.HideUpgradeButton();
		GrenadeUpgrade upgrade = upgradeDisplay.GetUpgradeDetails();
		
		string upgradeName = string.Empty;
		// The transaction label names the consumable and the level after this upgrade; it stays
		// empty when no consumable attributes exist.
		ComsumableTemp comsumTemp = ComsumableAttHelper.GetComsumabeAtt(InventoryManager.ReturnComType(upgrade.grenadeType));
		if(comsumTemp != null)
			upgradeName = "升级" + comsumTemp.ProName + (upgrade.GetCurrentLevel() + 1) + "星";
		
		// The price is deducted before the animation starts.
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -upgradeDisplay.GetUpgradePriceRubies(), InventoryManager.TransactionType.UpGrade, upgradeDisplay.GetUpgradePriceRubies(), upgradeName);
		
		PlayBuySound();
		StartCoroutine(DoUpgrade(upgrade));
	}
	
	private IEnumerator DoUpgrade(GrenadeUpgrade upgrade)
	{
		isUpgrading = true;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		int startLevel = upgrade.GetCurrentLevel();
		// Kills per step are a fifteenth of the kills still needed, kept within 1 to 100; 300
		// needed gives 20 per step, 10 needed gives 1.
		int killsPerLoop = Mathf.Clamp(upgrade.KillsNeededToLevel() / 15, 1, 100);
		// At level 4 nothing is incremented and the flag is cleared at once.
		if (startLevel == 4)
		{
			isUpgrading = false;
			yield break;
		}
		
		UpgradeButtonButton.gameObject.SetActive( false );
		while (upgrade.GetCurrentLevel() == startLevel)
		{
			// Once fewer kills than a step remain, single increments run with no wait until the
			// level changes.
			if (upgrade.KillsNeededToLevel() >= killsPerLoop)
			{
				for (int i = 0; i < killsPerLoop; i++)
				{
					upgrade.Increment( );
				}
			
				float startTime = Time.realtimeSinceStartup;
				// Real time is used because ShowThis paused the time scale; each step holds for
				// 1.4 thirtieths of a second, about 47 ms.
				while (Time.realtimeSinceStartup - startTime < (1.0f / 30.0f) * 1.4f)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			else 
			{
				upgrade.Increment( );
			}
			
			upgradeDisplay.UpdateDisplay();
		}
		
		PlayLevelUpSound();
		
		upgradeDisplay.showUpgradeButton = true;
		upgradeDisplay.UpdateDisplay();
		UpgradeButtonButton.gameObject.SetActive( true );
		isUpgrading = false;
	}
	
	public void TutorialDrag()
	{
		for (int i = 0, imax = mWeaponButtons.Length; i < imax; i++)
		{
			// Centers the list on the first TNTs button found in mWeaponButtons.
			if (mWeaponButtons[i].grenadeType == GrenadeManager.GrenadeType.TNTs)
			{
				CenterOnChild.CenterOn(mWeaponButtons[i].transform);
				break;
			}
		}
	}
}
