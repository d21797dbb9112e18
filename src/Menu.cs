/*
 * Drives the game's front end: a delayed main-menu tween at start, the pause and game-over
 * screens, and the path that starts or resumes play. Starting runs through DoPlay and then
 * AnimationOutComplete, and resuming from the pause panel runs through OnPauseExit. Both paths
 * reset the time scale, restore the HUD, re-enable weapon sounds and bear spawning, re-enter
 * keychain batch mode and raise OnGameStart. Pausing and game over do the reverse and raise the
 * static OnPauseListener. The flags mainMenuActive, pauseGameOverActive, firstStart and
 * runGameOverAds are shared state that decide which screen DoPlay closes, when coin tracking
 * starts and whether an ad runs first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
	public delegate void GenericCallback();

    public GameObject[] hideWhenMenuUp;

    /// <summary>
    /// Parallel arrays: MenuHidden restores each widget's enabled flag from the state at the same
    /// index, so the state array must be at least as long as the widget array.
    /// </summary>
    private UIWidget[] hiddenWidgets;
    private bool[] hiddenWidgetStates;

    /// <summary>
    /// Paired the same way as the widget arrays, but for tweens.
    /// </summary>
    private UITweener[] hiddenWidgetTweens;
    private bool[] hiddenWidgetTweenStates;

    private bool mainMenuActive;
    private bool pauseGameOverActive;

    /// <summary>
    /// Stays true until the first run starts through DoPlay or OnPauseExit; while it is true,
    /// resuming the app does not open the pause menu.
    /// </summary>
    private bool firstStart = true;

    private string menuOpenSound = "Sounds/GUI/SndGUI_slide2";
    private string menuCloseSound = "Sounds/GUI/SndGUI_slide2";

    public GameObject mainMenuRoot;

    public GameObject pauseButton;

	public event GenericCallback OnGameStart;

    /// <summary>
    /// Set when a game-over screen is shown; the next DoPlay starts coin tracking and may divert to
    /// an ad before playing.
    /// </summary>
    private bool runGameOverAds = false;

    /// <summary>
    /// Assigned in Awake; PanelSlider and other scripts reach the menu through this.
    /// </summary>
    public static Menu instance;
    /// <summary>
    /// Cleared whenever play resumes; Quit skips the game save while it is set.
    /// </summary>
    public bool isPausedOnStart;
    public bool isInGame;

    public TweenPosition startButtonTween;
    /// <summary>
    /// Truck x position, captured each time a run starts or resumes.
    /// </summary>
    public float distAtStart;

    public GamePauseInfo newPausePanel;
    public GameOverPanel gaveOverPanel;
    public PlayerLevelDialog playerLevelDialog;
    public MainMenuMission mission1;
    public MainMenuMission mission2;
    public MainMenuMission mission3;

    /// <summary>
    /// Both listeners start as empty delegates, so Menu invokes them without a null check.
    /// </summary>
    public static Action OnPauseListener = delegate()
    {
    };

    public static Action OnUnPauseListener = delegate()
    {
    };
	
	/// <summary>
	/// Menu only ever sets this, in PlayClicked.
	/// </summary>
	public bool beStarted = false;
    private void Awake()
    {
        // The hidden-widget arrays start empty, so MenuHidden's restore loops have nothing to
        // restore unless the arrays are replaced.
        hiddenWidgets = new UIWidget[] { };
        hiddenWidgetStates = new bool[] { };

        hiddenWidgetTweens = new UITweener[]{
                                            };

        hiddenWidgetTweenStates = new bool[] { };

        instance = this;

        mainMenuActive = true;

        EnableHud( false );

        // Closing the pause panel resumes play through OnPauseExit.
        newPausePanel.OnPauseExit = OnPauseExit;
    }
	
	public bool IsFirstStart()
	{
		return firstStart;
	}
	
	public void PlayLevelMenuOpen()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_mission_open", audio, false, 1f, false, false, 1f);
	}
	public void PlayLevelMenuClose()
	{
		SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_mission_close", audio, false, 1f, false, false, 1f);
	}

    void Start()
    {
        Debug.Log("MENU START, DEACTIVATE BEAR MOVEMENT");
        // Bears stay still while the main menu is up.
        EnemyManager.instance.pauseBearMovement = true;

        prevHighScore = GameController.instance.scoreBestEver;
        // The main-menu tween runs after 0.5 s and the retroactive gem check after 1 s, each in
        // its own coroutine.
        StartCoroutine(DelayMainMenu());
        StartCoroutine(DelayRetroactiveCheck());

        newPausePanel.Show(false);
        gaveOverPanel.gameObject.SetActive(false);
    }

    private int prevHighScore;
    private bool levelUpPlaying = false;

    private IEnumerator DelayAllowContinue()
    {
        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator DelayMainMenu()
    {
        yield return new WaitForSeconds(.5f);

        ShowMainMenu();
    }
	
	int waitFrames = 0;
	/// <summary>
	/// Starts a five-frame countdown that Update decrements; PanelSlider also calls this on the
	/// Android back key.
	/// </summary>
	public void JustClosedIAP()
	{
		waitFrames = 5;
	}

    /// <summary>
    /// Reloads LoadScene when no LoadingScript singleton exists. Unless the weapon dialog or a game
    /// over is up, it opens the pause menu on resume once the game has started and time is running.
    /// </summary>
    private IEnumerator OnApplicationPause(bool paused)
    {
        if (null == Singleton<LoadingScript>.GetInstance)
        {
            Application.LoadLevel("LoadScene");
        }

        if (WeaponLevelDialog.instance.isActive || (GameController.instance && GameController.instance.isGameOverState))
        {
            yield break;
        }

		if(!paused && !firstStart && Time.timeScale != 0)
        {
			PauseClicked();
		}

        // On resume, the coroutine waits two frames before it ends.
        if (!paused)
        {
            for (int count = 0; count < 2; ++count)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Ignored until LaunchBombs allows launching; keychain batch mode is left before the game
    /// pauses.
    /// </summary>
    public void PauseClicked()
    {
        if (!LaunchBombs.instance.beCanLaunched)
        {
            return;
        }

        KeychainPrefs.ExitBatchMode();
		InGamePause();
    }
	
	/// <summary>
	/// Shares its opening steps with ShowPauseGameOver, but saves neither mission progress nor
	/// keychain prefs.
	/// </summary>
	private void InGamePause()
	{
		if(SoundManager.instance.MusicEnabled())
            SoundManager.instance.PlaySoundFromResources(menuOpenSound, false, 0.4f, false);

        if (Hud.instance != null)
        {
            Hud.instance.HideAllToolboxes();

            Hud.instance.ShowPauseBG(true);
        }
        isInGame = false;
        GrenadeManager.instance.EnableSounds(false);
        pauseButton.gameObject.SetActive(false);
		pauseGameOverActive = true;
        GameController.PauseTimeScale();

        OnPauseListener();

        newPausePanel.Show(true);
	}
	
	/// <summary>
	/// Resume path for the pause panel. It repeats the steps of DoPlay(true) and
	/// AnimationOutComplete, except for the main-menu tween, the ad check and HideTaskInfo.
	/// </summary>
	private void OnPauseExit()
	{
        if(firstStart)
        {
            CoinsStatTracker.instance.StartTracking();
        }

        firstStart = false;
        runGameOverAds = false;
        pauseGameOverActive = false;

        SoundManager.instance.PlaySoundFromResources(menuCloseSound, false, 0.4f, false);
        GameController.instance.ContinuePressed();

        pauseButton.gameObject.SetActive(true);

        if (Hud.instance != null)
        {
            Hud.instance.ShowPauseBG(false);
        }

        distAtStart = Truck.instance.transform.position.x;

        KeychainPrefs.EnterBatchMode();

        isPausedOnStart = false;

        GameController.ResetTimeScale();

        MenuHidden();

        OnUnPauseListener();
        isInGame = true;
        GrenadeManager.instance.EnableSounds(true);
        if (EnemyManager.instance != null)
            EnemyManager.instance.pauseBearSpawning = false;

        Singleton<LoadingScript>.GetInstance.continueLoading = true;

        if (Hud.instance != null)
        {
            Hud.instance.ShowPauseBG(false);

            GrenadeManager.instance.CheckPowerups();

            // After a game over, per-game missions are reset and the current weapon's toolbox is
            // reselected; clearing the flag makes this happen once per game over.
            if (GameController.instance.justHadGameOver)
            {
                MissionManager.Singleton.ResetPerGameMissions();
                Hud.instance.LeftToolBoxTapped( GrenadeManager.instance.CurrentWeapon, true );
                GameController.instance.justHadGameOver = false;
            }
        }

        Truck.instance.ResetDistance();

		if (OnGameStart != null)
		{
            OnGameStart();
		}
	}

    public void ShowGameOver(bool beWin)
    {
        gaveOverPanel.Show(beWin);
    }

    public void QuitClicked()
    {
        Dialog.Instance.ShowYesNo("Quit?", "Do you really want to save progress and quit?", "Yes", "No", Quit, null, true);
    }

    /// <summary>
    /// Saves mission progress, then the game unless the menu is still paused at start; the argument
    /// says whether the run is still live. Batch mode is left before keychain prefs are saved and
    /// the app quits.
    /// </summary>
    public void Quit()
    {
        Debug.Log("QUITTING");
        MissionManager.Singleton.SaveActiveMissionsProgress();

        if (!isPausedOnStart)
        {
            SaveGame.instance.Save(!GameController.instance.isGameOverState);
        }

        KeychainPrefs.ExitBatchMode();
        KeychainPrefs.Save();

        Application.Quit();
    }

    public void RestartClicked()
    {
        Dialog.Instance.ShowYesNo("Restart?", "All progress will  be lost", "Yes", "No", Restart, null, true);
    }

    /// <summary>
    /// Resets missions, time scale, stats and truck, then starts through DoPlay(), which passes
    /// alreadyPlayedAd as true so no ad runs.
    /// </summary>
    public void Restart()
    {
        MissionManager.Singleton.ResetPerGameMissions();
        KeychainPrefs.Save();
        GameController.ResetTimeScale();
        GameController.instance.ResetGameStats();
        Truck.instance.Reset();

        DoPlay();
    }

    private void CoinsClicked()
    {
    }

    private void EnableHud(bool enabled)
    {
    }

    /// <summary>
    /// Runs on every resume: restores the saved widget and tween states, tells the HUD it is shown
    /// and deactivates the main-menu root.
    /// </summary>
    private void MenuHidden()
    {
        for (int index = 0; index < hiddenWidgets.Length; ++index)
        {
            hiddenWidgets[index].enabled = hiddenWidgetStates[index];
        }

        for (int index = 0; index < hiddenWidgetTweens.Length; ++index)
        {
            hiddenWidgetTweens[index].enabled = hiddenWidgetTweenStates[index];
        }

        EnableHud(true);

        if (Hud.instance != null)
        {
            Hud.instance.OnShown();
        }

        mainMenuRoot.SetActive(false);
        
    }

    /// <summary>
    /// Plays the main-menu tween and refreshes the three mission slots and the next-unlock preview.
    /// </summary>
    public void ShowMainMenu()
    {
        mainMenuRoot.GetComponent<MainMenuTween>().PlayeTween();
        mainMenuActive = true;
        MissionManager.Singleton.RefreshMissions(mission1, mission2, mission3);
        NextUnlockManager.instance.UpdateValues();
    }

    void OnEnable()
    {

    }

    private void CheckFocus()
    {
    }

    /// <summary>
    /// Shared setup for the pause and game-over screens; it returns 0 in every case. A pause stops
    /// time and saves keychain prefs. A game over leaves time running, hides the HUD bottom, arms
    /// runGameOverAds and snapshots the best score; when a mission finished, it also resets
    /// per-game missions once their animations end.
    /// </summary>
    public float ShowPauseGameOver(bool isGameOver, int score = -1)
    {
        MissionManager.Singleton.SaveActiveMissionsProgress();

        if (SoundManager.instance.MusicEnabled())
            SoundManager.instance.PlaySoundFromResources(menuOpenSound, false, 0.4f, false);

        if (Hud.instance != null)
        {
            Hud.instance.HideAllToolboxes();

            Hud.instance.ShowPauseBG(true);
        }
        isInGame = false;
        GrenadeManager.instance.EnableSounds(false);
        pauseButton.gameObject.SetActive(false);
        pauseGameOverActive = true;

        UpdateNextLevelUnlockPrice();

        if (!isGameOver)
        {
            GameController.PauseTimeScale();
        }
        else
        {
            Hud.instance.HideHudBottom();
        }

        OnPauseListener();

        if (!isGameOver)
        {
            KeychainPrefs.Save();
        }
        else
        {
            if(MissionManager.Singleton.SomeMissionFinished())
			{
				StartCoroutine(EnablePlayButtonsAfterMissions());
			}
			
            runGameOverAds = true;

            prevHighScore = GameController.instance.scoreBestEver;
        }
        return 0;
    }

    public void ShareClicked()
    {
    }

    public void RequestClicked()
    {
    }

    public void CheckForRequests()
    {
    }

    public void UpdateNextLevelUnlockPrice()
    {
    }

    /// <summary>
    /// Waits 0.2 s, then polls every 0.2 s while missions animate, and resets per-game missions
    /// only once they stop.
    /// </summary>
    IEnumerator EnablePlayButtonsAfterMissions()
	{
		yield return new WaitForSeconds(.2f);
		
		while(MissionManager.Singleton.missionsAnimating)
		{
			yield return new WaitForSeconds(.2f);
		}
        MissionManager.Singleton.ResetPerGameMissions();
	}
	
	/// <summary>
	/// Guards against repeat taps: PlayClicked clears it, and HideStartButton sets it again 1.8 s
	/// later (0.4 s before DoPlay plus 1.4 s after).
	/// </summary>
	bool playButtonEnabled = true;
    public void PlayClicked()
    {
        // Taps are ignored while the opening animation is showing.
        if (playButtonEnabled && !OpeningAnimation.showing)
        {
            playButtonEnabled = false;
            SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_start", false, 1f, false);
			
			beStarted = true;
            SpinDone();
            MissionManager.Singleton.BroadcastMessage("OnGameStart");
        }
    }

    private void SpinDone()
    {
        StartCoroutine(HideStartButton());
    }

    IEnumerator HideStartButton()
    {
        yield return new WaitForSeconds(.4f);
        DoPlay();
        yield return new WaitForSeconds(1.4f);
        playButtonEnabled = true;
    }

    public void DoPlayAfterAd()
    {
        DoPlay(false);
    }

    public void DoPlay()
    {
        DoPlay(true);
    }

    /// <summary>
    /// DoPlay() passes true and DoPlayAfterAd passes false; only false can divert to the ad branch.
    /// </summary>
    public void DoPlay(bool alreadyPlayedAd)
    {
        if (firstStart || runGameOverAds)
        {
            CoinsStatTracker.instance.StartTracking();
        }

        // The ad branch clears runGameOverAds, so the next call goes on to play, and returns
        // without starting the run.
        if (runGameOverAds && !alreadyPlayedAd && ShouldRunAds())
        {
            runGameOverAds = false;
            Singleton<LoadingScript>.GetInstance.Display(true);
            Singleton<LoadingScript>.GetInstance.RunAds(true);
            return;
        }

        firstStart = false;
        runGameOverAds = false;

        // Only one screen is closed per call: the main menu takes precedence, and the
        // pause/game-over flag stays set if both flags are set.
        if (mainMenuActive)
        {
            mainMenuRoot.GetComponent<MainMenuTween>().Playagin();
            mainMenuActive = false;
        }
        else if (pauseGameOverActive)
        {
            pauseGameOverActive = false;
        }

        SoundManager.instance.PlaySoundFromResources(menuCloseSound, false, 0.4f, false);
        GameController.instance.ContinuePressed();

        pauseButton.gameObject.SetActive(true);

        if (Hud.instance != null)
        {
            Hud.instance.ShowPauseBG(false);
        }

        distAtStart = Truck.instance.transform.position.x;

        KeychainPrefs.EnterBatchMode();

        AnimationOutComplete();
    }

    /// <summary>
    /// Second half of starting a run; it is called at the end of DoPlay.
    /// </summary>
    public void AnimationOutComplete()
    {
        isPausedOnStart = false;

        GameController.ResetTimeScale();

        MenuHidden();

        OnUnPauseListener();
        isInGame = true;
        GrenadeManager.instance.EnableSounds(true);
        if (EnemyManager.instance != null)
            EnemyManager.instance.pauseBearSpawning = false;

        Singleton<LoadingScript>.GetInstance.continueLoading = true;
        if (Hud.instance != null)
        {
            Hud.instance.ShowPauseBG(false);

            GrenadeManager.instance.CheckPowerups();

            if (GameController.instance.justHadGameOver)
            {
                MissionManager.Singleton.ResetPerGameMissions();
                Hud.instance.LeftToolBoxTapped(GrenadeManager.instance.CurrentWeapon, true);
                GameController.instance.justHadGameOver = false;
            }
        }


        Truck.instance.ResetDistance();

        if (OnGameStart != null)
        {
            OnGameStart();
        }

        Hud.instance.HideTaskInfo();
    }

    public bool IsPauseGameOverActive()
    {
        return pauseGameOverActive;
    }

    private IEnumerator DelayRetroactiveCheck()
    {
        yield return new WaitForSeconds(1f);

        NextUnlockManager.instance.RetroactiveGemCheck();
    }

    /// <summary>
    /// Ruby price of the next unpurchased outfit, or 0 once every outfit is purchased.
    /// </summary>
    private int GetUnlockCost()
    {
        var lvlDetails = NextUnlockManager.instance.GetNextBear();
        if (lvlDetails == null)
        {
            return 0;
        }

        return lvlDetails.rubyPrice;
    }

    public void UnlockNow()
    {
        if (!levelUpPlaying)
        {
            var lvlDetails = NextUnlockManager.instance.GetNextBear();
        }
    }

    private bool ShouldRunAds()
    {
        return false;
    }

    public bool ShowWeaponLevelDialog(GrenadeManager.GrenadeType weaponType,
		bool onLevelUp, bool fromInfo = false)
    {

		return false;
    }

    /// <summary>
    /// Opens the level-up dialog after 1 s and clears levelUpPlaying 0.5 s later, 1.5 s after
    /// ShowPlayerLevelDialog set it.
    /// </summary>
    IEnumerator AnimateLevelUp(int lvl, int cointAmt, System.Action okDelegate)
    {
        yield return new WaitForSeconds(1f);

        PlayLevelMenuOpen();
        playerLevelDialog.ShowLevelUpDialog(lvl, cointAmt, okDelegate);

        yield return new WaitForSeconds(.5f);

        levelUpPlaying = false;

    }

    /// <summary>
    /// The close sound plays now; the open sound comes with the dialog in AnimateLevelUp.
    /// </summary>
    public void ShowPlayerLevelDialog(int lvl, int cointAmt, System.Action okDelegate)
    {
        levelUpPlaying = true;

        PlayLevelMenuClose();
		
		StartCoroutine(AnimateLevelUp(lvl, cointAmt, okDelegate));

    }

    /// <summary>
    /// Once the level dialog closes, asks MissionManager to refresh level and XP and updates the
    /// next-unlock preview.
    /// </summary>
    public void PlayerLevelDialogHidden()
    {
        MissionManager.Singleton.UpdateLevelAndXP = true;
        NextUnlockManager.instance.UpdateValues();
    }

    /// <summary>
    /// Counts waitFrames down once per frame.
    /// </summary>
    private void Update()
    {
        if (waitFrames-- > 0)
        {
            return;
        }
    }

    /// <summary>
    /// Loads the level-select scene, but not while a level-up dialog or a mission animation is
    /// playing.
    /// </summary>
    public void HideMissions()
    {
        if (levelUpPlaying || MissionManager.Singleton.missionsAnimating)
        {
            return;
        }

        Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_LevelSelect);
    }

    public void ShowMissions()
    {
    }
}
