using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hides the objects listed in disableOnLow on low-end devices. ClearDisableOnLow brings back the
/// ones that still exist and forgets them all, for when the scene's tiles are about to be replaced.
/// </summary>
public class QualitySet : MonoBehaviour
{
	public static QualitySet instance;

	public GameObject[] disableOnLow = new GameObject[0];

	private List<GameObject> hiddenOnLow = new List<GameObject>();

	void Awake()
	{
		instance = this;
		if (!UtilScript.isShittyDevice())
		{
			return;
		}
		foreach (GameObject go in disableOnLow)
		{
			if (go != null && go.activeSelf)
			{
				go.SetActive(false);
				hiddenOnLow.Add(go);
			}
		}
	}

	public void ClearDisableOnLow()
	{
		foreach (GameObject go in hiddenOnLow)
		{
			if (go != null)
			{
				go.SetActive(true);
			}
		}
		hiddenOnLow.Clear();
	}
}
