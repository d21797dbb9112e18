using System;
using System.Globalization;

/// <summary>
/// A tunable value: its built-in default, or the value the settings hold under its key (and
/// sub-key). Reads as a T.
/// </summary>
public class CloudSetting<T>
{
	T defaultValue;
	string key;
	string subKey;
	bool loaded;
	T value;

	public CloudSetting(T defaultValue, string key) : this(defaultValue, key, null)
	{
	}

	public CloudSetting(T defaultValue, string key, string subKey)
	{
		this.defaultValue = defaultValue;
		this.key = key;
		this.subKey = subKey;
	}

	T Value
	{
		get
		{
			if (!loaded)
			{
				value = FetchSettings.GetInstance.GetSetting(defaultValue, key, subKey);
				loaded = true;
			}
			return value;
		}
	}

	public static implicit operator T(CloudSetting<T> setting)
	{
		return setting.Value;
	}

	/// <summary>
	/// A number compares as true when it is not zero.
	/// </summary>
	public static bool operator ==(CloudSetting<T> setting, bool b)
	{
		return Convert.ToBoolean(setting.Value, CultureInfo.InvariantCulture) == b;
	}

	public static bool operator !=(CloudSetting<T> setting, bool b)
	{
		return !(setting == b);
	}
}
