/*
 * Drives the in-game heads-up display: score, health, coin and weapon labels, pooled popups, the
 * boss health bar, and the pause and game-over overlays. Awake publishes the instance, caches
 * components and hides the overlays. Start subscribes to consumable changes and sorts child popups
 * into per-type pools, which the Show methods cycle through round-robin. OnShown tweens the bottom
 * bar in, refreshes weapon and powerup indicators and starts timed coroutines for hints and the
 * first-run tutorial. Game-over runs a chain of callbacks by method name: the scale tween calls
 * ShootGameOverSign, and the spin it starts calls HideSlowSpin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hud : MonoBehaviour
{
	/// <summary>
	/// KeychainPrefs key holding 1 once TutorialSet has shown the first tutorial step, so that step
	/// is shown only once per install.
	/// </summary>
	public static string TNT_FIRST_RUN_OUT_KEY = "tntAllOut";

	public HeartHealthMeter healthMeter;
	Color healthStartColor;
	public UILabel scoreLabel;
	public UILabel highScoreLabel;
	
	// used for pausing
	public UISprite darkBgSprite;
	public Collider darkBgButton;
	
	// used for gameover
	public UISprite darkBgSprite2;
	public Collider darkBgButton2;
	
	// used to prevent input on the menu sessionM
	public Collider sessionMBlocker1;
	public Collider sessionMBlocker2;
	
	// instance
	public static Hud instance;
	
	// animations
	public TweenWithAnchors bottomHudTween;
	public GameObject bottomHud;
	public TweenScale gameOverTween;
	
	// currency
	public UILabel coinsLabel;
	
	public WeaponPreviewButton previewButtonRight;
	public WeaponPreviewButton previewButtonLeft;
	
	public CrateItemPopup cratePopup;
	public HudPopup crateHudPopup;
	/// <summary>
	/// Captured in Awake before any crate animation moves the popup, then passed as both position
	/// arguments to MoveCrateSprite in SetCrateSprite.
	/// </summary>
	Vector3 crateSpriteOrigPos;
	
	/// <summary>
	/// Written by SetCrateSprite with the weapon name when the crate holds a normal weapon, and
	/// null otherwise.
	/// </summary>
	[HideInInspector]
	public string leftToolboxOverride;
	[HideInInspector]
	public string rightToolboxOverride;
	
	public BuyWeaponPanel leftBuyWeaponPanel;
	public BuyWeaponPanel rightBuyWeaponPanel;	
	
	public Transform leftToolbox;
	public Transform rightToolbox;
	
	public UISprite nukeFlash;
	/// <summary>
	/// Cached in Awake from the flash sprite so NukeFlash can restart it without a lookup.
	/// </summary>
	private TweenAlpha nukeFlashTween;
	
	// GUI panels
	public GameObject weaponPanelLeft;
	public GameObject weaponPanelLeftFocusTarget;
	
	public UIPanel weaponPanelRight;
	public GameObject weaponPanelRightFocusTarget;

	WeaponButton[] leftWeaponButtons;
	WeaponButton[] rightWeaponButtons;
	
	public UISprite currentWeaponSprite;
	public UITexture currentWeaponTexture;
	public InventoryLabel remainingLabel;
	public GrenadeUpgradeDisplay currentWeaponUpgradeDisplay;
	public PowerupActive[] powerupIndicators;
	
	// tips
	public UILabel tipLabel;
	public UITweener tipTween;
	
	// buying more weapons when out
	public Transform buyMoreButton;
	public TweenScale buyMoreTween1;
	public TweenScale buyMoreTween2;
	public UISprite buyMoreSprite;
	public UITexture buyMoreTexture;
	/// <summary>
	/// Remembered by ShowBuyMoreButton so BuyMoreButtonClicked can open the weapon dialog on the
	/// same type.
	/// </summary>
	GrenadeManager.GrenadeType currentBuyMoreType;
	/// <summary>
	/// Set by BuyMoreButtonClicked and read by HideBuyMoreButton to decide whether to log a Yes or
	/// a No.
	/// </summary>
	bool buyMoreClicked=false;
	
	public GameObject rubyWidget;
	
	public Camera hudCamera;
	public UISprite handSprite;
	
	public UIButtonKeys startButtonKeyFocus;
	
	public UISlider bossBearHealthBar;
	public GameObject lieSprite;
	
	public GameObject touchParSpark;
	
	public UISprite overSprite;

	public UILabel lblTaskInfo;

	public UILabel lblTaskWord;
	
	
	
	
	//Hud popups
	private List<HudPopup> coinWorldPopups = new List<HudPopup>();
	/// <summary>
	/// Pools filled in Start from child HudPopup components by type. Each matching index below is a
	/// round-robin cursor that wraps to 0 when it reaches the pool's count.
	/// </summary>
	private List<HudPopup> coinPopups = new List<HudPopup>();
	private List<HudPopup> bigCoinPopups = new List<HudPopup>();
	private List<HudPopup> xpPopups = new List<HudPopup>();
	private List<HudPopup> textPopups = new List<HudPopup>();
	private List<ComboPopup> comboPopups = new List<ComboPopup>();
	private int coinPopupIdx = 0;
	private int bigCoinPopupIdx = 0;
	private int xpPopupIdx = 0;
	private int textPopupIdx = 0;
	private int comboPopupIdx = 0;
	
	// sounds
	string menuOpenSound = "Sounds/GUI/SndGUI_slide2";
	string menuCloseSound = "Sounds/GUI/SndGUI_slide2";

	void Awake()
	{
		instance = this;
		
		// Throws if the flash sprite has no TweenAlpha, because NukeFlash uses this reference
		// without a check.
		nukeFlashTween = nukeFlash.GetComponent<TweenAlpha>();
		
		coinsLabel.text = string.Empty;
		
		crateSpriteOrigPos = cratePopup.transform.localPosition;

		// Both overlay pairs start hidden with their colliders off, so neither the pause nor the
		// game-over background blocks touches until it is asked for.
		darkBgSprite.enabled = false;
		darkBgButton.enabled = false;
		darkBgSprite2.enabled = false;
		darkBgButton2.enabled = false;
		
		BlockInputOnSessionM(false);
	}
	
	// animates the bottom hud on
	public void OnShown()
	{
		// show the colors of the available weapons
		PowerupActive.Reset(false);
		
		previewButtonLeft.Deactivate();
		previewButtonRight.Deactivate();
		
		NGUITools.SetActive( tipLabel.gameObject, false );
		NGUITools.SetActive( buyMoreButton.gameObject, false );

		// Leaves the bar alone while the boss is active, so showing the HUD again mid-fight does
		// not hide it.
		if(!CoinGoblin.bossInstance.isActive)
			NGUITools.SetActive( bossBearHealthBar.gameObject, false );

		if( bottomHudTween != null )
			bottomHudTween.DoTweenIn();
		
		UpdateCurrentWeapon( GrenadeManager.instance.CurrentWeapon );
			
		NGUITools.SetActive( gameOverTween.gameObject, false );
		
		// These coroutines run on this component, so disabling the HUD's GameObject stops all of
		// them.
		StartCoroutine( CheckForSwipeTutorial() );
		StartCoroutine( TutorialSet() );

		StartCoroutine( ActivatePowerupsDelayed() );
		NGUITools.SetActive( lieSprite, false );
	}
	
	IEnumerator TutorialSet()
	{
		
		// Waits 8 seconds of scaled time after OnShown before checking the tutorial flag.
		yield return new WaitForSeconds(8f);
		
		if(KeychainPrefs.GetInt(TNT_FIRST_RUN_OUT_KEY, 0) != 1)
		{
			// The flag is written before the tutorial step is shown, so the step is not repeated
			// even if the tutorial panel is closed early.
			KeychainPrefs.SetInt(TNT_FIRST_RUN_OUT_KEY, 1);

			UITutorialPanel.Instance.Step0Func();
		}
	}
	
	public void ResetFocus()
	{
	}
	
	IEnumerator ActivatePowerupsDelayed()
	{
		//hack to fix highlighting issue
		yield return new WaitForSeconds(0.1f);
		
		PowerupActive.ActivateAvailButtons();
	}

	/// <summary>
	/// Restarts the scale tween from the beginning and registers ShootGameOverSign on this object
	/// as its finish callback. The banner reads "success" when beWin is true and "fail" otherwise.
	/// </summary>
	public void ShowGameOverText(bool beWin)
	{
		NGUITools.SetActive( gameOverTween.gameObject, true );
		gameOverTween.ResetToBeginning();
		gameOverTween.Play(true);
		gameOverTween.eventReceiver = gameObject;
		gameOverTween.callWhenFinished = "ShootGameOverSign";
		if(beWin)
		{
			overSprite.spriteName = "success";
		}else
		{
			overSprite.spriteName = "fail";
		}
	}
	
	/// <summary>
	/// Hides the task info. Only used in boss & endless level.
	/// </summary>
	public void HideTaskInfo()
	{
		// In scenes other than boss and endless, this does nothing and the labels keep their
		// current state.
		if(Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss
			|| Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Endless)
		{
			NGUITools.SetActive(lblTaskInfo.gameObject, false);
			NGUITools.SetActive(lblTaskWord.gameObject, false);
		}
	}
	
	/// <summary>
	/// Updates the task info.
	/// </summary>
	/// <param name="current">Current.</param>
	/// <param name="tag">Tag.</param>
	public void UpdateTaskInfo(int current, int tag)
	{
		// only update gate&&level task
		if( Singleton<SceneManager>.GetInstance.GetCurrentScene () == SceneType.SceneType_NormalLevel)
		{
			int gate = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
			int level = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;
			LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gate, level);
			lblTaskWord.text = task.levelTaskDes_short+ ": ";
			lblTaskInfo.text = current+ "/"+ tag;
			NGUITools.SetActive(lblTaskInfo.gameObject, true);
			NGUITools.SetActive(lblTaskWord.gameObject, true);
		}else
		{
			NGUITools.SetActive(lblTaskInfo.gameObject, false);
			NGUITools.SetActive(lblTaskWord.gameObject, false);

		}
	}
	
	/// <summary>
	/// Called when the game-over tween finishes. It starts the SlowingSpin and points its callback
	/// at HideSlowSpin, which disables the spin once it is done.
	/// </summary>
	public void ShootGameOverSign()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_start", false, 1.0f, false);
		gameOverTween.GetComponent<SlowingSpin>().enabled = true;
		gameOverTween.GetComponent<SlowingSpin>().StartSpin();
		gameOverTween.GetComponent<SlowingSpin>().target = gameObject;
		gameOverTween.GetComponent<SlowingSpin>().functionName = "HideSlowSpin";
		
	}
	
	public void HideSlowSpin()
	{
		gameOverTween.GetComponent<SlowingSpin>().enabled = false;
	}
	
	// animates it off
	public void HideHudBottom()
	{
		if( bottomHudTween != null )
			bottomHudTween.DoTweenOut();
	}
	
	void Start()
	{
		// Registers the coins label for updates on every consumable change, then fills it once so
		// it is correct before the first change.
		InventoryManager.instance.AddConsumableChangeDelegate( new InventoryManager.OnConsumableChanged( UpdateCurrencyDisplay ) );
		UpdateCurrencyDisplay();
		
		HudPopup[] popups = GetComponentsInChildren<HudPopup>();
		foreach( HudPopup popup in popups )
		{
			// Coin and BigCoin are tested with separate ifs while the rest form an else-if chain.
			// Because a popup has one type, each popup still lands in at most one list.
			if( popup.myType == HudPopup.PopupType.Coin )
				coinPopups.Add( popup );
			if( popup.myType == HudPopup.PopupType.BigCoin )
				bigCoinPopups.Add( popup );
			if( popup.myType == HudPopup.PopupType.XP )
				xpPopups.Add( popup );
			else if( popup.myType == HudPopup.PopupType.CoinWorld )
				coinWorldPopups.Add( popup );
			else if( popup.myType == HudPopup.PopupType.Text )
				textPopups.Add( popup );
		}
		
		comboPopups.AddRange(GetComponentsInChildren<ComboPopup>());
		
		// Repeats the weapon refresh here because the remaining-count listener needs
		// InventoryManager, which Start can rely on.
		UpdateCurrentWeapon( GrenadeManager.instance.CurrentWeapon );
	}
	
	/// <summary>
	/// Show a coin count at given world position
	/// </summary>
	/// <returns>
	/// Lifetime of the popup
	/// </returns>
	public float ShowCoinCountWon( Vector3 pos, int coins )
	{		
		// With an empty pool the popup is skipped and the caller gets a lifetime of 0.
		if( coinPopups.Count == 0 )
		{
			Debug.LogWarning("No coin hud popup availabl");
			return 0.0f;
		}

		// Plays the next popup in rotation. For example, with 3 popups and the cursor at 2, popup
		// 2 plays and the cursor goes to 3, then resets to 0.
		float lifeTime = coinPopups[coinPopupIdx].PlayTweensFixedX( coins.ToString() );
		coinPopupIdx++;
		if(coinPopupIdx >= coinPopups.Count)
			coinPopupIdx = 0;
		
		return lifeTime;
	}
	
	/// <summary>
	/// Show a Big coin count at given world position
	/// </summary>
	/// <returns>
	/// Lifetime of the popup
	/// </returns>
	public float ShowBigCoinCountWon( Vector3 pos, int coins )
	{		
		if( bigCoinPopups.Count == 0 )
		{
			Debug.LogWarning("No coin hud popup availabl");
			return 0.0f;
		}

		// Same rotation as the coin pool, using its own cursor.
		float lifeTime = bigCoinPopups[bigCoinPopupIdx].PlayTweensFixedX( coins.ToString() );
		bigCoinPopupIdx++;
		if(bigCoinPopupIdx >= bigCoinPopups.Count)
			bigCoinPopupIdx = 0;
		
		return lifeTime;
	}

	
	/// <summary>
	/// Show XP won in heads up display
	/// </summary>
	/// <returns>
	/// Lifetve duration of the popup
	/// </returns>
	public float ShowXPCountWon( int xp )
	{
		if( xpPopups.Count == 0 )
		{
			Debug.LogWarning("No xp hud popup availabl");
			return 0.0f;
		}
		
		// Same rotation as the coin pools, driven by the XP pool and its cursor.
		float lifetime = xpPopups[xpPopupIdx].PlayTweensFixedX( xp.ToString() );
		xpPopupIdx++;
		if(xpPopupIdx >= xpPopups.Count)
			xpPopupIdx = 0;

		return lifetime;
	}

	/// <summary>
	/// Shows a text popup
	/// </summary>
	/// <param name='pos'>
	/// World position.
	/// </param>
	/// <param name='s'>
	/// the message shows in text popup
	/// </param>
	public void ShowTextPopup(Vector3 pos, string s)
	{
		if( textPopups.Count == 0 )
		{
			Debug.LogWarning("No coin hud popup availabl");
			return;
		}
		
		// Shows at the given world position for 2.5 seconds. This shares its cursor with
		// ShowTapMePopup, so both kinds rotate through the same text popups.
		textPopups[textPopupIdx].Show(pos, s, 2.5f, false);
		textPopupIdx++;
		if(textPopupIdx >= textPopups.Count)
			textPopupIdx = 0;
	}
	
	public void ShowTapMePopup(Vector3 pos, string s)
	{
		if( textPopups.Count == 0 )
		{
			Debug.LogWarning("No coin hud popup availabl");
			return;
		}

		// Same text pool and cursor as ShowTextPopup, but shown for 5 seconds using the tap-me
		// presentation.
		textPopups[textPopupIdx].ShowTapMe(pos, s, 5.0f);
		textPopupIdx++;
		if(textPopupIdx >= textPopups.Count)
			textPopupIdx = 0;
	}
	
	/// <summary>
	/// The icon name is used both as the sprite name and as a Resources path, and either target may
	/// be left unassigned.
	/// </summary>
	public void UpdateCurrentWeapon( GrenadeManager.GrenadeType weaponType )
	{		
		string buttonIcon = GrenadeManager.IconFor( weaponType );
		
		if (currentWeaponSprite != null)
			currentWeaponSprite.spriteName = buttonIcon;
		if (currentWeaponTexture != null)
			currentWeaponTexture.mainTexture = Resources.Load( buttonIcon ) as Texture2D;

		// there is no infinite BombFart available, thus always set it to empty string
		if( weaponType != GrenadeManager.instance.defaultGrenade )
			InventoryManager.instance.RegisterInventoryListener( GrenadeManager.instance.grenadeToConsumable[weaponType], remainingLabel );
		else
			remainingLabel.text = string.Empty;
		
		currentWeaponUpgradeDisplay.SwitchGrenadeType( weaponType );
	}
	
	public void LeftBearTapped()
	{
		MalletManagerFix.instance.SwingMallet( true );
	}
	
	public void RightBearTapped()
	{
		MalletManagerFix.instance.SwingMallet( false );
	}
	
	public void ShowCriticalPopup( Vector3 pos)
	{
		// report the critical hit
		MissionManager.Singleton.BroadcastMessage( "OnCriticallyHit", SendMessageOptions.DontRequireReceiver );
		
		ShowTextPopup(pos, "Critical!");
		
		// do FX
		SoundManager.instance.PlaySoundFromResources( "Sounds/Game/SndGame_critical_hit", false, 1.0f, false);
	}
	
	public void ShowComboPopup( Vector3 pos, int combo )
	{
		if( comboPopups.Count == 0 )
		{
			Debug.LogWarning("No combo popups available.");
			return;
		}
		
		comboPopups[comboPopupIdx].Show( pos, combo, 2.2f );
		comboPopupIdx++;
		// Wraps with modulo, with the same effect as the reset to 0 used by the other pools.
		comboPopupIdx %= comboPopups.Count;
	}
	
	/// <summary>
	/// Static entry point that ignores calls while no Hud instance is set.
	/// </summary>
	public static void UpdateScore( int newScore )
	{
		if( instance != null )
			instance._UpdateScore(newScore);
	}
	
	private void _UpdateScore( int newScore )
	{
		scoreLabel.text = newScore.ToString();
	}
	
	/// <summary>
	/// Static entry point that ignores calls while no Hud instance is set, then forwards the
	/// fraction to the heart meter.
	/// </summary>
	public static void UpdateHealth( float percentRemaining )
	{
		if( instance != null )
			instance._UpdateHealth(percentRemaining);
	}
	
	private void _UpdateHealth( float percentRemaining )
	{
		healthMeter.SetHealthPercent(percentRemaining);
	}
	
	public void BlockInputOnSessionM( bool enabled )
	{
		// Awake calls this with false, so the blocker starts off and catches touches only once it
		// is enabled here.
		sessionMBlocker1.enabled = enabled;
	}
	
	/// <summary>
	/// Toggles darkBgSprite2 and its collider together, so the background and its input catcher
	/// stay in step.
	/// </summary>
	public void ShowPauseBG( bool enabled )
	{
		darkBgSprite2.enabled = enabled;
		darkBgButton2.enabled = enabled;
	}
	
	/// <summary>
	/// Ignored while launching is disallowed; otherwise opens the weapon dialog on the current
	/// weapon.
	/// </summary>
	public void LeftToolBoxTapped()
	{
		if(!LaunchBombs.instance.beCanLaunched)
		{
			return;
		}
		LeftToolBoxTapped( GrenadeManager.instance.CurrentWeapon, false );
	}
	
	public void LeftToolBoxTapped( GrenadeManager.GrenadeType showWeapon )
	{
		LeftToolBoxTapped( showWeapon, false );
	}
	
	public void LeftToolBoxTapped( GrenadeManager.GrenadeType showWeapon, bool withTip )
	{
		// Ignored during the truck's death sequence, outside gameplay, or while the weapon level
		// dialog is open.
		if( Truck.instance.playingDeath || !Menu.instance.isInGame || ( WeaponLevelDialog.instance != null && WeaponLevelDialog.instance.isActive ))
			return;
			
		NGUITools.SetActive( buyMoreButton.gameObject, false );

		// Sets the selected weapon before opening the dialog, and closes the power dialog so that
		// only one selection dialog is open.
		GrenadeManager.instance.CurrentWeapon = showWeapon;
		PowerSelectDialog.Instance.CloseThis();
		WeaponSelectDialog.Instance.ShowThis();
	}
	
	public void RightToolBoxTapped()
	{
		if(!LaunchBombs.instance.beCanLaunched)
		{
			return;
		}
		// The entry with no arguments always passes RepairKit.
		RightToolBoxTapped(GrenadeManager.GrenadeType.RepairKit );
	}
	
	public void RightToolBoxTapped( GrenadeManager.GrenadeType showPowerup )
	{
		if( Truck.instance.playingDeath || !Menu.instance.isInGame || ( WeaponLevelDialog.instance != null && WeaponLevelDialog.instance.isActive ))
			return;
		// Mirror of the left toolbox: closes the weapon dialog and opens the power dialog.
		WeaponSelectDialog.Instance.CloseThis();
		PowerSelectDialog.Instance.ShowThis();
		
	}
	
	public void HideLeftToolBox(bool unpause=true)
	{
		// Only when unpausing: clears the NGUI selection, restores the time scale and hides the
		// pause overlay. The close sound and the powerup refresh happen either way.
		if ( unpause )
		{	
			UICamera.selectedObject = null;

			GameController.ResetTimeScale();
			
			darkBgSprite.enabled = false;
			darkBgButton.enabled = false;
		}
		SoundManager.instance.PlaySoundFromResources(menuCloseSound, false, 1.0f, false);
		
		PowerupActive.Refresh();
	}
	
	public void HideRightToolBox( bool unpause=true )
	{
		// Same unpause steps as HideLeftToolBox, but no close sound is played.
		if ( unpause )
		{	
			UICamera.selectedObject = null;

			GameController.ResetTimeScale();
			
			darkBgSprite.enabled = false;
			darkBgButton.enabled = false;
		}
		
		PowerupActive.Refresh();
	}
	
	IEnumerator DeactivateAfterTween( GameObject panel, UITweener tween )
	{

		// WaitForSeconds counts scaled time, so this delay stretches or stalls while the time
		// scale is reduced.
		yield return new WaitForSeconds( tween.duration );
		NGUITools.SetActive( panel, false );
	}
	
	public void CoinsClicked()
	{
		TopLayer.instance.OnClickJinBi ();
	}
	
	public void UpdateCurrencyDisplay()
	{
		// Casts the currency enum to the consumable enum so the coin count can be read through
		// GetItemCount.
		coinsLabel.text = InventoryManager.instance.GetItemCount( (InventoryManager.ComsumableType)InventoryManager.CurrencyType.Coins ).ToString();
	}
	
	public void HideAllToolboxes()
	{
		GameController.ResetTimeScale();
	}
	
	public void SetCrateSprite( GrenadeManager.GrenadeType weaponType, bool isSuperWeapon,
		Vector3 worldPos, int numWeaponsToAdd, InventoryManager.ComsumableType weaponConsumableToAdd, bool forceSprite = false )
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_pickup", false, 1.0f, false);
		
		cratePopup.Reset();
		// ElectFence, RepairKit or a forced sprite use the flat sprite animation, while every
		// other weapon flies a 3D crate object.
		if(weaponType == GrenadeManager.GrenadeType.ElectFence || weaponType == GrenadeManager.GrenadeType.RepairKit || forceSprite)
		{
			cratePopup.MoveCrateSprite(weaponType, numWeaponsToAdd, worldPos, crateSpriteOrigPos, crateSpriteOrigPos, isSuperWeapon, weaponConsumableToAdd);
		}else
		{
			cratePopup.MoveCrate3DObj(weaponType, isSuperWeapon, numWeaponsToAdd, worldPos, isSuperWeapon, weaponConsumableToAdd);
		}
		
		// Exactly one override gets the weapon name: the left one for normal weapons and the right
		// one for super weapons.
		leftToolboxOverride = isSuperWeapon ? null : weaponType.ToString();
		rightToolboxOverride = isSuperWeapon ? weaponType.ToString() : null;
	}
	

	public void NukeFlash()
	{
		// Enables the sprite and replays the alpha tween from the start, so repeated calls restart
		// the flash.
		nukeFlash.enabled = true;
		nukeFlashTween.ResetToBeginning();
		nukeFlashTween.Play(true);
	}
	
	public void DisableNukeFlash()
	{
		nukeFlash.enabled = false;
	}
	
	public void Reset()
	{
		NGUITools.SetActive( gameOverTween.gameObject, false );
		DisableNukeFlash();
		cratePopup.Reset();
		
		// Stopping by name only affects a FlashHealth coroutine that was started with its string
		// name.
		StopCoroutine( "FlashHealth" );
		healthMeter.ResetHearts();
	}
	
	/// <summary>
	/// Must be run through StartCoroutine. It bounces the tip in, holds it for 4 seconds, plays the
	/// tween back with BounceIn, then deactivates the label once the tween's duration has passed.
	/// </summary>
	public IEnumerator ShowTip( string tipText )
	{
		tipLabel.text = tipText;
		tipLabel.gameObject.active = true;
		tipTween.ResetToBeginning();
		tipTween.method = UITweener.Method.BounceOut;
		tipTween.Play(true);
		yield return new WaitForSeconds( 4.0f );
		tipTween.method = UITweener.Method.BounceIn;
		tipTween.Play(false);
		yield return new WaitForSeconds( tipTween.duration );
		tipLabel.gameObject.active = false;
	}
	
	public void ShowBuyMoreButton( GrenadeManager.GrenadeType weaponType )
	{
		// FlameBale never gets a buy-more button.
		if(weaponType == GrenadeManager.GrenadeType.FlameBale) return;
		string buttonIcon = GrenadeManager.IconFor( weaponType );
		currentBuyMoreType = weaponType;
		// The sprite is preferred, and the texture is used only when no sprite is assigned.
		if (buyMoreSprite != null) {
			buyMoreSprite.spriteName = buttonIcon;
			buyMoreSprite.MakePixelPerfect();
		} else if (buyMoreTexture != null) {
			buyMoreTexture.mainTexture = Resources.Load( buttonIcon ) as Texture2D;
			buyMoreTexture.MakePixelPerfect();
		}
		NGUITools.SetActive( buyMoreButton.gameObject, true );
		buyMoreTween1.Play(true);
		// The flag is cleared on every show, so each appearance logs its own Yes or No.
		buyMoreClicked = false;
		
		
	}
	
	private void BuyMoreScaledIn()
	{
		buyMoreTween2.Play(true);
	}
	
	private void HideBuyMoreButton()
	{
		// The "No" event is logged only when the button was not clicked; the flag is cleared
		// after the check.
		NGUITools.SetActive( buyMoreButton.gameObject, false );
		if(!buyMoreClicked)
		{
			StatsTracking.logEvent( "BuyMoreButton", "Clicked", "No" );
		}
		buyMoreClicked = false;
	}
	
	private void BuyMoreButtonClicked()
	{
		
		// Set before the dialog opens so a later HideBuyMoreButton logs no No for this appearance.
		buyMoreClicked = true;
		StatsTracking.logEvent( "BuyMoreButton", "Clicked", "Yes" );
		LeftToolBoxTapped(currentBuyMoreType);
	}
	
	public void ShowSwipeTutorial()
	{
		// MakePixelPerfect restores native size first, so doubling the scale does not compound
		// when the hint repeats.
		handSprite.MakePixelPerfect();
		handSprite.transform.localScale *= 2.0f;
		handSprite.GetComponent<TweenPosition>().ResetToBeginning();
		handSprite.GetComponent<TweenPosition>().Play(true);
		handSprite.GetComponent<TweenAlpha>().ResetToBeginning();
		handSprite.GetComponent<TweenAlpha>().Play(true);
	}
	
	IEnumerator CheckForSwipeTutorial()
	{
		yield return new WaitForSeconds( 1.5f );
		// After 1.5 seconds, shows the swipe hint again every 3 seconds until the player has
		// thrown something.
		while ( !LaunchBombs.instance.hasThrownSomething )
		{
			ShowSwipeTutorial();
			yield return new WaitForSeconds( 3.0f );
		}
	}
	
	public void ToggleBossBearHealthBar( bool enabled )
	{
		NGUITools.SetActive( bossBearHealthBar.gameObject, enabled );
	}
	
	public void SetBossBearHealthBar(float val)
	{
		// Negative values are clamped to 0, and other values pass through unchanged.
		if (val > 0f) {
			
		} else {
			val = 0f;
		}
		
		bossBearHealthBar.sliderValue = val;
	}
	
	public float GetBossBearHealth()
	{
		// Maps the slider back onto the 0 to 1 range. A slider of 0.55 gives 0.45 / 0.9 = 0.5, 0.1
		// gives 0, and 1 gives 1.
		float val = (bossBearHealthBar.sliderValue - 0.1f)/0.9f;
		return val;
	}
	
	public void ShowLieSprite()
	{
		NGUITools.SetActive( lieSprite, true );
		// Restarting the named coroutine means the sprite stays visible for 2 seconds after the
		// latest call.
		StopCoroutine( "HideLieSprite" );
		StartCoroutine( "HideLieSprite" );
	}
	
	IEnumerator HideLieSprite()
	{
		yield return new WaitForSeconds( 2.0f );
		
		NGUITools.SetActive( lieSprite, false );
	}
}
