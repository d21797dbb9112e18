using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logging, time formatting, layers and the low-end device check.
/// </summary>
public class UtilScript
{
	public static void Log(string message)
	{
		if (GameConstants.VERBOSE_DEBUGGING) Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Seconds as mm:ss.
	/// </summary>
	public static string GetTimeformat(int remainTime)
	{
		if (remainTime < 0) remainTime = 0;
		return (remainTime / 60).ToString("00") + ":" + (remainTime % 60).ToString("00");
	}

	/// <summary>
	/// A device is low-end when its model is on the remote "LowEndDevices" list, matched as the
	/// shader blacklist is.
	/// </summary>
	public static bool isShittyDevice()
	{
		string model = SystemInfo.deviceModel.ToLower();
		foreach (string phone in FetchSettings.GetInstance.GetListSetting(new List<string>(), "LowEndDevices"))
		{
			if (model.Contains(phone.ToLower())) return true;
		}
		return false;
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}
}
