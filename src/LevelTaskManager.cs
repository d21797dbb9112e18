using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the current normal level's task: copies of its missions sit under the MissionManager, where
/// mission events are broadcast, the HUD task label shows their progress, and finishing them all
/// wins the round.
/// </summary>
public class LevelTaskManager : MonoBehaviour
{
	static LevelTaskManager instance;

	List<Mission> missions = new List<Mission>();
	bool won;
	Mission shownMission;
	int shownAmount;

	/// <summary>
	/// Makes the scene's manager on first use; it goes with the scene.
	/// </summary>
	public static LevelTaskManager GetInstance()
	{
		if (instance == null)
		{
			instance = new GameObject("LevelTaskManager").AddComponent<LevelTaskManager>();
		}
		return instance;
	}

	/// <summary>
	/// Replaces the running task with fresh copies of the given level's missions (none for null).
	/// </summary>
	public void StartTask(LevelTask task)
	{
		foreach (Mission mission in missions)
		{
			if (mission != null)
			{
				Destroy(mission.gameObject);
			}
		}
		missions.Clear();
		won = false;
		shownMission = null;
		if (task == null)
		{
			return;
		}
		if (MissionManager.Singleton != null)
		{
			transform.parent = MissionManager.Singleton.transform;
		}
		foreach (Component part in task.tasks)
		{
			GameObject copy = (GameObject)Instantiate(part.gameObject);
			copy.name = part.name;
			copy.transform.parent = transform;
			copy.SetActive(true);
			missions.AddRange(copy.GetComponents<Mission>());
		}
	}

	/// <summary>
	/// True when the mission belongs to the current level's task; the last of its missions to
	/// finish ends the round as won.
	/// </summary>
	public bool FinishedTask(Mission mission)
	{
		if (!missions.Contains(mission))
		{
			return false;
		}
		if (!won && missions.TrueForAll(m => m.IsFinished()))
		{
			won = true;
			Truck.instance.WinGame(true);
		}
		return true;
	}

	void Update()
	{
		Mission current = missions.Find(m => !m.IsFinished());
		if (current == null && missions.Count > 0)
		{
			current = missions[missions.Count - 1];
		}
		if (current != null && Hud.instance != null && (current != shownMission || current.CurAmount != shownAmount))
		{
			shownMission = current;
			shownAmount = current.CurAmount;
			current.UpdateProgress();
		}
	}
}
