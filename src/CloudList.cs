using System.Collections.Generic;

/// <summary>
/// A tunable list: its built-in default, or the list the settings hold under its key.
/// </summary>
public class CloudList<T>
{
	List<T> defaultList;
	string key;
	List<T> value;

	public CloudList(List<T> defaultList, string key)
	{
		this.defaultList = defaultList;
		this.key = key;
	}

	public List<T> Value
	{
		get
		{
			if (value == null)
			{
				value = FetchSettings.GetInstance.GetListSetting(defaultList, key);
			}
			return value;
		}
	}
}
