using UnityEngine;

/// <summary>
/// Moves between the title, level select and the chase scene, and carries the battle that level
/// select chose into the chase scene.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
	public const string LevelSelectScene = "LevelSelect";
	public const string ChaseScene = "ChaseScene";

	public BattleSceneInfo CurrentBattleInfo = new BattleSceneInfo(LevelSceneType.LevelScene_SenLin, 0, 0);

	SceneType currentScene = SceneType.SceneType_LevelSelect;

	void Awake()
	{
		SingletonFailure();
	}

	public SceneType GetCurrentScene()
	{
		return currentScene;
	}

	/// <summary>
	/// Shows the loading panel and loads the scene; the three battle types load the chase scene.
	/// </summary>
	public void LoadToScene(SceneType sceneType)
	{
		currentScene = sceneType;
		if (null != Singleton<LoadingScript>.GetInstance)
		{
			Singleton<LoadingScript>.GetInstance.Display(true);
		}
		Application.LoadLevel(sceneType == SceneType.SceneType_LevelSelect ? LevelSelectScene : ChaseScene);
	}

	/// <summary>
	/// Gate N of level select is world N.
	/// </summary>
	public LevelSceneType GetSceneTypeByMapIndex(int mapIndex)
	{
		return (LevelSceneType)mapIndex;
	}

	/// <summary>
	/// Spends one stamina point; with none left shows the message and returns false.
	/// </summary>
	public bool XiaoHaoTili()
	{
		if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili) > 0)
		{
			InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Tili, -1,
				InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
			return true;
		}
		CommonMessage.ShowMessage("体力不足");
		return false;
	}

	public void GameExit()
	{
		Application.Quit();
	}
}
