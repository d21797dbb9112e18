/*
 * Every write goes into the pending map and is flushed to PlayerPrefs right away unless batch mode
 * is on. Reads take the PlayerPrefs value first, then let a pending entry of the same type
 * override it, so unflushed writes are already visible. A null entry in the map stands for a
 * pending delete. Only Save also calls PlayerPrefs.Save.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's persistent store, under the same keys as PlayerPrefs. In batch mode writes are kept
/// in memory (and read back from there) until ExitBatchMode or Save writes them.
/// </summary>
public class KeychainPrefs
{
	static bool batchMode;
	static Dictionary<string, object> pending = new Dictionary<string, object>();

	public static void EnterBatchMode()
	{
		batchMode = true;
	}

	public static void ExitBatchMode()
	{
		batchMode = false;
		Commit();
	}

	public static void Save()
	{
		Commit();
		PlayerPrefs.Save();
	}

	static void Commit()
	{
		foreach (KeyValuePair<string, object> pair in pending)
		{
			// Set only receives null, int, float or string, so the final cast always meets a
			// string.
			if (pair.Value == null) PlayerPrefs.DeleteKey(pair.Key);
			else if (pair.Value is int) PlayerPrefs.SetInt(pair.Key, (int)pair.Value);
			else if (pair.Value is float) PlayerPrefs.SetFloat(pair.Key, (float)pair.Value);
			else PlayerPrefs.SetString(pair.Key, (string)pair.Value);
		}
		pending.Clear();
	}

	static void Set(string key, object value)
	{
		pending[key] = value;
		if (!batchMode) Commit();
	}

	static bool Pending<T>(string key, ref T value)
	{
		object v;
		if (!pending.TryGetValue(key, out v) || !(v is T)) return false;
		value = (T)v;
		return true;
	}

	public static bool HasKey(string key)
	{
		object v;
		// A pending entry wins over PlayerPrefs; a pending delete reports the key as absent.
		return pending.TryGetValue(key, out v) ? v != null : PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		Set(key, null);
	}

	public static void SetInt(string key, int value)
	{
		Set(key, value);
	}

	public static void SetFloat(string key, float value)
	{
		Set(key, value);
	}

	public static void SetString(string key, string value)
	{
		Set(key, value);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		int value = PlayerPrefs.GetInt(key, defaultValue);
		// For example, after SetInt("a", 5) in batch mode, the stored value read here is replaced
		// by the pending 5.
		Pending(key, ref value);
		return value;
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		float value = PlayerPrefs.GetFloat(key, defaultValue);
		Pending(key, ref value);
		return value;
	}

	public static string GetString(string key)
	{
		string value = PlayerPrefs.GetString(key, "");
		Pending(key, ref value);
		return value;
	}
}
