using UnityEngine;

/// <summary>
/// Saves and restores one run through KeychainPrefs; the "svUse" flag decides whether a saved run
/// exists.
/// </summary>
public class SaveGame : MonoBehaviour
{
    public static SaveGame instance;
	
    private void Awake()
    {
        instance = this;
    }
	
	public bool IsSavedGamePending()
	{
		return KeychainPrefs.GetInt(useSavedParam, 0) == 1;
	}
	
	public void DelSavedGame()
	{
		KeychainPrefs.SetInt(useSavedParam, 0);
	}
	
	public bool useSavedGame = false;

	static string useSavedParam = "svUse";
	static string distParam = "svDist";
	static string scoreParam = "svScor";
	static string waveParam = "svWave";
	static string terrainParam = "svTerr";
	static public string sceneParam = "svScene";
	
	static string mission1Param = "svMis1";
	static string mission2Param = "svMis2";
	static string mission3Param = "svMis3";
	
	static string healthParam = "svHlth";
	static string maxSpeedParam = "svSpeed";
	
	int score;
	int distance;
	int wave;
	int mission1Prog;
	int mission2Prog;
	int mission3Prog;
	int health;
	
	string terrain;
	string scene;
	
	float speed;
	
	public void Load(bool forceTileSwap)
	{
		// A failure during restore is logged; fields set before it stay applied.
		try
		{
			if ( KeychainPrefs.GetInt(useSavedParam, 0) == 0)
			{
				//no saved game to load
				return;
			}
			
			distance = KeychainPrefs.GetInt(distParam);
			score = KeychainPrefs.GetInt(scoreParam);
			wave = KeychainPrefs.GetInt(waveParam);
			
			mission1Prog = KeychainPrefs.GetInt(mission1Param);
			
			mission2Prog = KeychainPrefs.GetInt(mission2Param);
			
			mission3Prog = KeychainPrefs.GetInt(mission3Param);
			
			terrain = KeychainPrefs.GetString(terrainParam);
			
			scene = KeychainPrefs.GetString(sceneParam);
			
			health = KeychainPrefs.GetInt(healthParam);
			speed = KeychainPrefs.GetFloat(maxSpeedParam);
		
			GameController.instance.SetScore(score);
			GameController.instance.SetDistance(distance);
		
			EnemyManager.instance.CurrWaveCount = wave;
			// Wave count must be set before the wave details are built from the saved speed.
			EnemyManager.instance.InitializeWaveDetails(speed);
			EnemyManager.instance.hasMalletedBear = true; //fake that player has already figured out how to mallet, since we're resuming a game
		
			// A slot left empty by a None difficulty has no progress to restore.
			if (MissionManager.Singleton.ActiveMissions[0] != null)
			{
				MissionManager.Singleton.ActiveMissions[0].CurAmount = mission1Prog;
			}
			
			if (MissionManager.Singleton.ActiveMissions[1] != null)
			{
				MissionManager.Singleton.ActiveMissions[1].CurAmount = mission2Prog;
			}
			
			if (MissionManager.Singleton.ActiveMissions[2] != null)
			{
				MissionManager.Singleton.ActiveMissions[2].CurAmount = mission3Prog;
			}
			
			// Scene is read but not applied here; only the terrain is, and only on request.
			if (forceTileSwap)
			{
				RoadTileManager.instance.ForceTerrain(terrain);
			}
			
			Truck.instance.SetHealth(health);
		}
		catch (System.Exception e)
		{
			Debug.LogError("The saved game could not be restored: " + e);
		}
	}
	
	public void Save(bool saveToUse)
	{
		// Clearing only resets the flag; stale values stay but are ignored.
		if (!saveToUse)
		{
			KeychainPrefs.SetInt(useSavedParam, 0);
			return;
		}
		
		KeychainPrefs.SetInt(useSavedParam, 1);
		KeychainPrefs.SetInt(scoreParam, GameController.instance.score);
		KeychainPrefs.SetInt(distParam, GameController.instance.distance);
		
		KeychainPrefs.SetInt(waveParam, EnemyManager.instance.CurrWaveCount);
		
		// A slot left empty by a None difficulty saves no progress.
		KeychainPrefs.SetInt(mission1Param, MissionManager.Singleton.ActiveMissions[0] != null ? MissionManager.Singleton.ActiveMissions[0].CurAmount : 0);
		KeychainPrefs.SetInt(mission2Param, MissionManager.Singleton.ActiveMissions[1] != null ? MissionManager.Singleton.ActiveMissions[1].CurAmount : 0);
		KeychainPrefs.SetInt(mission3Param, MissionManager.Singleton.ActiveMissions[2] != null ? MissionManager.Singleton.ActiveMissions[2].CurAmount : 0);
		
		KeychainPrefs.SetString(terrainParam, RoadTileManager.instance.lastTerrainName);
		KeychainPrefs.SetString(sceneParam, RoadTileManager.instance.lastSceneName);
		
		KeychainPrefs.SetInt(healthParam, Truck.instance.health);
		KeychainPrefs.SetFloat(maxSpeedParam, EnemyManager.instance.currMaxSpeed);
	}
	/// <summary>
	/// Saves when the app is paused, but not on first start or game over, where the save is cleared
	/// instead; the save is written out at once, since the app may not come back.
	/// </summary>
	void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			if (Menu.instance == null || GameController.instance == null)
			{
				return;
			}
			
			if (!Menu.instance.isPausedOnStart)
			{
				Save(!(Menu.instance.IsFirstStart() || GameController.instance.isGameOverState));
				KeychainPrefs.Save();
			}
		}
	}
}
