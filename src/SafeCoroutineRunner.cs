using UnityEngine;

/// <summary>
/// Runs coroutines that must outlive the scene that started them; made on first use and kept
/// across scene loads.
/// </summary>
public class SafeCoroutineRunner : MonoBehaviour
{
	static SafeCoroutineRunner runner;

	public static SafeCoroutineRunner instance
	{
		get
		{
			if (runner == null)
			{
				GameObject go = new GameObject("SafeCoroutineRunner");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<SafeCoroutineRunner>();
			}
			return runner;
		}
	}
}
