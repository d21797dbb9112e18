using UnityEngine;

/// <summary>
/// Settings panel opened from the pause screen; its music and sound buttons are ToggleMusic
/// components, its close button hides it.
/// </summary>
public class SettingPanel : MonoBehaviour
{
	static SettingPanel instance;

	public GameObject btnClose;

	public static SettingPanel GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		if (btnClose != null)
		{
			UIEventListener.Get(btnClose).onClick = delegate { Hide(); };
		}
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
