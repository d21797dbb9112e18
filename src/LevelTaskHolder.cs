using UnityEngine;

/// <summary>
/// Holds the task of every gate and level that level select opens, loaded from the level table, and
/// each level's saved LevelState. Starts the chosen level's task when a normal level is loaded.
/// </summary>
public class LevelTaskHolder : Singleton<LevelTaskHolder>
{
	public const int GateCount = 10;
	public const int LevelsPerGate = 10;
	const string STATE_KEY = "LevelState_";

	/// <summary>
	/// Resources path of the level table: one child per level, gate by gate, each with a LevelTask.
	/// </summary>
	public string tablePath = "Levels/LevelTable";
	public int CurrChoseMapChapterIndex;

	LevelTask[] levelTasks = new LevelTask[GateCount * LevelsPerGate];

	void Awake()
	{
		if (SingletonFailure())
		{
			return;
		}
		GameObject table = Resources.Load(tablePath) as GameObject;
		for (int i = 0; table != null && i < levelTasks.Length && i < table.transform.childCount; i++)
		{
			levelTasks[i] = table.transform.GetChild(i).GetComponent<LevelTask>();
		}
	}

	void OnLevelWasLoaded(int level)
	{
		SceneManager scenes = Singleton<SceneManager>.GetInstance;
		if (this == GetInstance && scenes != null && scenes.GetCurrentScene() == SceneType.SceneType_NormalLevel)
		{
			LevelTaskManager.GetInstance().StartTask(GetTaskByGateAndLevel(scenes.CurrentBattleInfo.gateId, scenes.CurrentBattleInfo.levelId));
		}
	}

	/// <summary>
	/// Null outside the table.
	/// </summary>
	public LevelTask GetTaskByGateAndLevel(int gateID, int levelID)
	{
		if (gateID < 0 || gateID >= GateCount || levelID < 0 || levelID >= LevelsPerGate)
		{
			return null;
		}
		return levelTasks[gateID * LevelsPerGate + levelID];
	}

	/// <summary>
	/// The first level starts Open, every other one Lock.
	/// </summary>
	public LevelState GetLevelState(int gateID, int levelID)
	{
		int first = (gateID == 0 && levelID == 0) ? (int)LevelState.Open : (int)LevelState.Lock;
		return (LevelState)KeychainPrefs.GetInt(STATE_KEY + gateID + "_" + levelID, first);
	}

	/// <summary>
	/// Saves a state only when it moves the level forward, so opening the next level again after a
	/// replay does not bring back a reward already taken.
	/// </summary>
	public void SetLevelState(int gateID, int levelID, LevelState state)
	{
		if (state > GetLevelState(gateID, levelID))
		{
			KeychainPrefs.SetInt(STATE_KEY + gateID + "_" + levelID, (int)state);
			KeychainPrefs.Save();
		}
	}
}
