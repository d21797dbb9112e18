using System.Collections.Generic;
using SharedMiniJSON;

/// <summary>
/// The tunable settings, read once like the price list: "settings.txt" in the data folder, else
/// Resources/JSON/settings, else none, so every setting keeps its built-in default. The file is a
/// JSON object of key to value; a value with sub-keys is an object of them.
/// </summary>
public class FetchSettings
{
	static FetchSettings instance;

	Dictionary<string, object> settings;

	public static FetchSettings GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = new FetchSettings();
			}
			return instance;
		}
	}

	FetchSettings()
	{
		string contents = FetchService.ReadContents("settings.txt", "JSON/settings");
		if (contents != null)
		{
			settings = Json.Deserialize(contents) as Dictionary<string, object>;
			if (settings == null)
			{
				UtilScript.LogError("Error parsing settings file; keeping the built-in settings");
			}
		}
		if (settings == null)
		{
			settings = new Dictionary<string, object>();
		}
	}

	/// <summary>
	/// The raw parsed value under key (and subKey when not null), or null.
	/// </summary>
	public object GetRawSetting(string key, string subKey)
	{
		object value;
		if (!settings.TryGetValue(key, out value) || subKey == null)
		{
			return value;
		}
		Dictionary<string, object> sub = value as Dictionary<string, object>;
		return sub != null && sub.TryGetValue(subKey, out value) ? value : null;
	}

	public T GetSetting<T>(T defaultValue, string key, string subKey)
	{
		object value = NumberConverter.Convert(GetRawSetting(key, subKey), typeof(T));
		return value != null ? (T)value : defaultValue;
	}

	/// <summary>
	/// The list stored under key, or defaultList when there is none or an entry is not a U.
	/// </summary>
	public List<U> GetListSetting<U>(List<U> defaultList, string key)
	{
		List<object> raw = GetRawSetting(key, null) as List<object>;
		if (raw == null)
		{
			return defaultList;
		}
		List<U> list = new List<U>();
		foreach (object item in raw)
		{
			object value = NumberConverter.Convert(item, typeof(U));
			if (value == null)
			{
				UtilScript.LogError("Setting " + key + " holds a bad entry: " + item);
				return defaultList;
			}
			list.Add((U)value);
		}
		return list;
	}
}
