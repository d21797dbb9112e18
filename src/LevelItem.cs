using UnityEngine;

/// <summary>
/// A level button on the level-select map. Its UIButtonMessage sends the click to
/// LevelSelectPanel.LevelSelect(GameObject), which reads these fields; a level not yet reached
/// sends nothing.
/// </summary>
public class LevelItem : MonoBehaviour
{
	public int gateIndex;
	public int levelIndex;
	public LevelSceneType sceneType;

	void Start()
	{
		UIButtonMessage message = GetComponent<UIButtonMessage>();
		if (message != null)
		{
			message.enabled = Singleton<LevelTaskHolder>.GetInstance.GetLevelState(gateIndex, levelIndex) != LevelState.Lock;
		}
	}
}
