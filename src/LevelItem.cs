using UnityEngine;

/// <summary>
/// A level button on the level-select map; a click opens the level's task panel once the level is
/// reached.
/// </summary>
public class LevelItem : MonoBehaviour
{
	public int gateIndex;
	public int levelIndex;
	public LevelSceneType sceneType;

	void OnClick()
	{
		if (Singleton<LevelTaskHolder>.GetInstance.GetLevelState(gateIndex, levelIndex) != LevelState.Lock)
		{
			LevelSelectPanel.Instance.LevelSelect(gateIndex, levelIndex, sceneType);
		}
	}
}
