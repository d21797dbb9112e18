using UnityEngine;

/// <summary>
/// Weapon unlocked / levelled-up dialog; while isActive, pausing and bear spawning wait for it.
/// </summary>
public class WeaponLevelDialog : MonoBehaviour
{
	public static WeaponLevelDialog instance;

	public bool isActive;

	void Awake()
	{
		instance = this;
	}

	public void Dismiss()
	{
		isActive = false;
		gameObject.SetActive(false);
	}
}
