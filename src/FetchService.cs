using UnityEngine;
using System.IO;

/// <summary>
/// Base of the services that read a data file kept on a server. With no network the server copy is
/// not fetched: the copy cached in the data folder is read, else the one shipped in Resources, and
/// the contents go to Parse.
/// </summary>
public abstract class FetchService : MonoBehaviour
{
	protected abstract string BaseKeyString();
	protected abstract string RemoteFile();
	protected abstract string LocalCacheFile();
	protected abstract string ResourcesPath();
	protected abstract void Parse(string contents);

	protected virtual void Awake()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			UtilScript.Log(BaseKeyString() + ": offline, " + RemoteFile() + " not fetched");
		}
		string contents = ReadContents(LocalCacheFile(), ResourcesPath());
		if (contents != null)
		{
			Parse(contents);
		}
		else
		{
			UtilScript.LogWarning(BaseKeyString() + ": no cached or shipped copy of " + RemoteFile());
		}
	}

	/// <summary>
	/// The text of localCacheFile in Application.persistentDataPath, else of the TextAsset at
	/// resourcesPath, else null.
	/// </summary>
	public static string ReadContents(string localCacheFile, string resourcesPath)
	{
		string path = Path.Combine(Application.persistentDataPath, localCacheFile);
		if (File.Exists(path))
		{
			try
			{
				return File.ReadAllText(path);
			}
			catch (IOException e)
			{
				UtilScript.LogWarning("Couldn't read " + path + ": " + e.Message);
			}
		}
		TextAsset asset = Resources.Load(resourcesPath, typeof(TextAsset)) as TextAsset;
		return asset != null ? asset.text : null;
	}
}
