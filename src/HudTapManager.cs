using System.Collections;
using UnityEngine;

/// <summary>
/// Flashes the HUD's "tap the bears" hint when a bear hits the truck.
/// </summary>
public class HudTapManager : MonoBehaviour
{
	public static HudTapManager Instance;

	public GameObject tapHint;
	public float showTime = 1.5f;

	void Awake()
	{
		Instance = this;
		if (tapHint != null)
		{
			tapHint.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the hint for showTime seconds; a new hit restarts the time.
	/// </summary>
	public void ShowTap()
	{
		if (tapHint == null)
		{
			return;
		}
		StopCoroutine("HideTap");
		tapHint.SetActive(true);
		foreach (UITweener tween in tapHint.GetComponentsInChildren<UITweener>())
		{
			tween.ResetToBeginning();
			tween.Play(true);
		}
		StartCoroutine("HideTap");
	}

	IEnumerator HideTap()
	{
		yield return new WaitForSeconds(showTime);
		tapHint.SetActive(false);
	}
}
