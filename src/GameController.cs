/*
 * Tracks one round's score, distance and combo and ends rounds. Awake publishes the shared
 * instance and reads the best score from KeychainPrefs. ContinuePressed starts a round: on the
 * first round it loads and then deletes the saved game, and after a game over it resets the truck.
 * PlayerDied and PlayerGameOver update the best score and lifetime stats, save prefs and hand the
 * end screen to Menu. The isGameOverState and firstGame flags decide whether ContinuePressed
 * starts a fresh round or simply resumes.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{	
	public static GameController instance;
	
	[HideInInspector]
	public int score;
	
	[HideInInspector]
	public int distance;
	
	[HideInInspector]
	public int scoreBestEver;
	
	public Camera mainGameCamera;
	
	public bool showReset = true;
	
	public string sceneToLoadOnGameOver = "ChaseScene";
	
	public bool isGameOverState;
	
	private bool firstGame;
	
	[HideInInspector]
	public float ComboMultiplier;
	
	private string scoreBestEverParam = "scoreBestEverPoints";
	
	public bool justHadGameOver;
	
	/// <summary>
	/// ResetTimeScale applies this value, so normal play runs at 1.3 times real speed;
	/// PauseTimeScale sets the scale to 0 instead.
	/// </summary>
	public static float timeScale = 1.3f;
	
	void Awake()
	{		
		instance = this; 
		
		Application.targetFrameRate = 30;
		
		// On devices flagged by this check, the physics step is lengthened to 0.03 seconds, so
		// fewer physics updates run each second.
		if(UtilScript.isShittyDevice())
		{
			Time.fixedDeltaTime = 0.03f;
		}
		
		scoreBestEver = KeychainPrefs.GetInt(scoreBestEverParam, 0);

		ComboMultiplier = (float)GameParameters.comboMultiplier;
		
		isGameOverState = false;
		
		firstGame = true;
	}
	
	void Start()
	{
		InventoryManager.instance.Start();	
	}
	
	/// <summary>
	/// Unlike PlayerDied, this path neither reports round stats nor calls ResetGameStats, so score
	/// and distance stay as they were when ShowGameOver runs.
	/// </summary>
	public void PlayerGameOver(bool beWin)
	{
		SoundManager.instance.PlayWin(beWin);
		MissionManager.Singleton.BroadcastMessage("OnFinishedGames", SendMessageOptions.DontRequireReceiver);
		
		// Endless mode also keeps its own best under the "bestScore" key, separate from
		// scoreBestEver.
		if(Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Endless)
		{
			var BestScoreNow = KeychainPrefs.GetInt("bestScore", 0);
			if(score > BestScoreNow)
				KeychainPrefs.SetInt("bestScore", score);					
		}
		isGameOverState = true;
		
		if(score > scoreBestEver)
		{
			scoreBestEver = score;
			KeychainPrefs.SetInt(scoreBestEverParam, scoreBestEver);
		}
		
		LifetimeStatsTracker.instance.IncrementGamesPlayed();
		
		LifetimeStatsTracker.instance.IncrementMetersPlayed(distance);
		LifetimeStatsTracker.instance.IncrementScorePlayed(score);

		KeychainPrefs.ExitBatchMode();
		KeychainPrefs.Save();

		
		Menu.instance.isInGame = false;
		
		CoinsStatTracker.instance.EndTracking();

		justHadGameOver = true;
		Menu.instance.ShowGameOver(beWin);
	}
	
	public void PlayerDied()
	{
		SoundManager.instance.PlayMusicOutro();
		MissionManager.Singleton.BroadcastMessage("OnFinishedGames", SendMessageOptions.DontRequireReceiver);
		isGameOverState = true;
		
		if(score > scoreBestEver)
		{
			scoreBestEver = score;
			KeychainPrefs.SetInt(scoreBestEverParam, scoreBestEver);
		}
		
		LifetimeStatsTracker.instance.IncrementGamesPlayed();
		
		LifetimeStatsTracker.instance.IncrementMetersPlayed(distance);
		LifetimeStatsTracker.instance.IncrementScorePlayed(score);
		// Only non-null missions that report finished are counted; for example, three active
		// missions with two finished give 2.
		int completedMissions = 0;

		foreach(Mission mission in MissionManager.Singleton.ActiveMissions)
		{
			if(mission != null && mission.IsFinished())
				completedMissions++;
		}
		RoundStatsTracker.instance.FinishedGame(score, distance, completedMissions);
		
		KeychainPrefs.ExitBatchMode();
		Menu.instance.ShowPauseGameOver(true, score);
		// The final score has already been passed to the menu as an argument before this call sets
		// it to zero.
		ResetGameStats();
		KeychainPrefs.Save();
		
		Menu.instance.isInGame = false;
		
		CoinsStatTracker.instance.EndTracking();

		justHadGameOver = true;
	}
	
	IEnumerator ResetStatsDelayed(float wait)
	{
		yield return new WaitForSeconds(wait);
		Menu.instance.PauseClicked();
		ResetGameStats();
	}
	
	public void ContinuePressed()
	{
		// A resume from pause skips this block; it only unpauses bear spawning and clears the
		// game-over flag.
		if(isGameOverState || firstGame)
		{
			SoundManager.instance.StartMusic();
			if(firstGame)
			{
				// The first game loads the saved game, which is then spent, instead of doing a full truck reset.
				Truck.instance.ResetHealth();
				SaveGame.instance.Load(false);
				SaveGame.instance.DelSavedGame();
			}
			else
			{
				Truck.instance.Reset();
			}
			
			firstGame = false;
			RoundStatsTracker.instance.StartNewGame();
		}
		
		if(EnemyManager.instance != null)
		{
			EnemyManager.instance.pauseBearSpawning = false;
		}
		
		isGameOverState = false;
	}
	
	
	public void ResetGameStats()
	{
		score 		= 0;
		distance 	= 0;
		// A ComboTimer that is already waiting will then find a level of 0 and pay nothing.
		comboLevel	= 0;

		Hud.UpdateScore(score);
		
		EnemyManager.instance.ResetEnemies();
		CoinGoblin.truckInstance.Reset();

		// The boss goblin may be absent, so it is null-checked, while the truck goblin is used
		// directly.
		if(CoinGoblin.bossInstance != null)
			CoinGoblin.bossInstance.Reset();


		GrenadeManager.instance.Reset();
		ExplosionManager.instance.Reset();
		CollabDiffusion.instance.Reset();
		LaunchBombs.instance.Reset();
		
		if(Hud.instance)
			Hud.instance.Reset();
		
		ElectricFence.Reset();
		MalletManagerFix.Reset();
		PowerupActive.Reset(true);
	}
	
	public static void ResetTimeScale()
	{
		Time.timeScale = timeScale;
	}
	
	public static void PauseTimeScale()
	{
		Truck.instance.cameraShake.StopShake();
		Time.timeScale = 0.0f;
	}
	
	public void ReloadGameScene()
	{
		Application.LoadLevel(sceneToLoadOnGameOver);
	}
	
	public void SetDistance(int m)
	{
		distance = m;
	}
	
	public void SetScore(int points)
	{
		score = points;
		Hud.UpdateScore(score);
	}
	
	public void ScoreDistance(int meters)
	{
		distance += meters;
	}
	
	public void ScorePoints(int points)
	{
		score += points;
		MissionManager.Singleton.BroadcastMessage("OnScored", points, SendMessageOptions.DontRequireReceiver);
		Hud.UpdateScore(score);
	}
	
	public void BearKilled()
	{
		ScorePoints((int)GameParameters.bearBasePoints);
	}
	
	
	int comboLevel = 0;

	public void CheckCombo(GameObject lastCombo)
	{
		// The level rises by one per hit and is capped at 10, so the largest drop is 10 times
		// ComboMultiplier.
		comboLevel = Mathf.Min(comboLevel + 1, 10);
		// The timer is started by name, so it can be stopped by name; each hit restarts the wait,
		// and the payout comes only after comboTimeLimit seconds pass with no further hit.
		StopCoroutine("ComboTimer");
		StartCoroutine("ComboTimer", lastCombo);
	}
	
	IEnumerator ComboTimer(GameObject lastCombo)
	{
		yield return new WaitForSeconds((float)GameParameters.comboTimeLimit);
		// Combos of two hits or fewer pay nothing. For a level of 4 with a multiplier of 2.5, 10
		// coins are dropped, and the drop credits them.
		if(comboLevel > 2 && Hud.instance != null)
		{
			CoinManager.instance.DropCoinHelper(lastCombo.transform.position, (int)(comboLevel * ComboMultiplier), CoinManager.DropStyle.Phys, 1.0f, null, 0.4f);
			Hud.instance.ShowComboPopup(lastCombo.transform.position, comboLevel);
			MYComboShowManager.GetInstance().ShowCombo(comboLevel);
		}
		// The level is cleared whether or not a payout happened.
		comboLevel = 0;
	}
	
	
}
