/*
 * Keeps a local Content folder in step with a remote index of files, each listed with a SHA-1 hash
 * and an integer version, per platform and app version. CheckForNewContent downloads the remote
 * index into a temp folder. OnIndexDownloaded parses it, compares it with the local index, deletes
 * entries marked "-" and queues newer ones. The FetchItems coroutine downloads each queued file,
 * and OnItemDownloaded moves files whose hash matches into Content. One DownloadService component
 * serves every download, so handlers are attached and detached around each phase; a check ends by
 * raising NewContent, NoNewContent or Failed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using FLU;
using FLU.Service;

public class ContentDownloader : IDisposable
{
    private const string baseURL = "https://s3.amazonaws.com/";
    /// <summary>
    /// Content holds verified files; ContentTmp holds the downloaded index and unverified files and
    /// is deleted after a fetch.
    /// </summary>
    private const string contentDirName = "Content";
    private const string tempDirName = "ContentTmp";
    private const string indexFileName = "index.txt";

    private string bucket;
    private DownloadService downloadService;

    /// <summary>
    /// Local index keyed by file name, reloaded on each index download, updated for each verified
    /// file and written back by writeIndex.
    /// </summary>
    private Dictionary<string, ContentItem> currentItems;
    /// <summary>
    /// Item whose download is in flight; the item callbacks read it to know which index entry the
    /// file belongs to.
    /// </summary>
    private ContentItem currentFetch;

    public delegate void DownloadingHandler(float progress);
    public delegate void NewContentHandler();
    public delegate void NoNewContentHandler();
    public delegate void FailedHandler(string error);

    public event DownloadingHandler Downloading;
    public event NewContentHandler NewContent;
    public event NoNewContentHandler NoNewContent;
    public event FailedHandler Failed;

    /// <summary>
    /// The service is kept after each download so one component serves the index and every item;
    /// the coroutine also runs on it because this class is not a MonoBehaviour.
    /// </summary>
    public ContentDownloader (GameObject go, string bucket)
    {
        this.bucket = bucket;
        downloadService = go.AddComponent("DownloadService") as DownloadService;
        downloadService.destroyWhenFinished = false;
    }

    public void CheckForNewContent()
    {
        // The temp folder must exist before the index is written into it.
        string tempPath = Application.persistentDataPath+"/"+tempDirName;
        if(!Directory.Exists(tempPath))
        {
            Directory.CreateDirectory(tempPath);
        }

        string url = GetItemURL(indexFileName);
        if(url != null)
        {
            // Index handlers are attached only for this download and removed in both callbacks, so
            // item downloads later in the check do not re-enter them.
            downloadService.Failed += OnIndexDownloadFailed;
            downloadService.Downloaded += OnIndexDownloaded;
            downloadService.download(url, tempPath+"/"+indexFileName);
        } else {
            UtilScript.Log("Platform "+Application.platform.ToString()+" not supported for content downloading");
            OnNoNewContent();
        }
    }

    /// <summary>
    /// With the index and Content gone, the next check starts from an empty currentItems and treats
    /// every remote item as new.
    /// </summary>
    public void Reset()
    {
        string indexFile = Application.persistentDataPath+"/"+indexFileName;
        if(File.Exists(indexFile))
        {
            File.Delete(indexFile);
        }
        string contentPath = GetContentPath();
        if(Directory.Exists(contentPath))
        {
            Directory.Delete(contentPath, true);
        }
    }

    public static string GetContentPath()
    {
        return Application.persistentDataPath+"/"+contentDirName;
    }

    public void Dispose()
    {
        GameObject.Destroy(downloadService);
        downloadService = null;
    }

    private string GetItemURL(string fileName)
    {
        // Each path segment is escaped on its own so the slashes stay as separators; e.g.
        // "maps/a.txt" appends the segments maps and a.txt after the version.
        string[] components = fileName.Split('/');

        // <base> + <bucket> + / + <platform> + / + <version> + / +
        string url = baseURL+bucket+"/"+GetPlatformName()+"/"+Platform.getAppVersion();
        for(int i=0; i<components.Length; i++)
        {
            url += "/"+WWW.EscapeURL(components[i]);
        }
        UtilScript.Log("DLC url: "+url);
        return url;
    }

    /// <summary>
    /// Names the per-platform server folder; both desktop editors share Editor and any other
    /// platform falls back to Standalone.
    /// </summary>
    public static string GetPlatformName()
    {
        switch(Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                return "Editor";
            default:
                return "Standalone";
        }
    }

    private void OnIndexDownloadFailed(string error)
    {
        UtilScript.Log("Index download failed: "+error);
        // Unhooks the index handlers before reporting, so the shared service can be reused.
        downloadService.Failed -= OnIndexDownloadFailed;
        downloadService.Downloaded -= OnIndexDownloaded;
        OnFailed(error);
    }

    private void OnIndexDownloaded(string path)
    {
        downloadService.Failed -= OnIndexDownloadFailed;
        downloadService.Downloaded -= OnIndexDownloaded;

        Dictionary<string, ContentItem> newItems = LoadItems(path);
        // Null means the remote index had a malformed line, so nothing local is touched.
        if(newItems == null)
        {
            OnFailed("Invalid content index");
            return;
        }

        // The local index is read only after the remote one parsed, so a bad download leaves
        // current state untouched; a local index that does not parse counts as none.
        string indexFile = Application.persistentDataPath+"/"+indexFileName;
        if(File.Exists(indexFile))
        {
            currentItems = LoadItems(indexFile) ?? new Dictionary<string, ContentItem>();
        } else {
            currentItems = new Dictionary<string, ContentItem>();
        }

        // Deletions happen inside BuildDownloadList, so they take effect even when nothing is left
        // to download.
        List<ContentItem> newContentList = BuildDownloadList(newItems);
        if(newContentList.Count > 0)
        {
            // The coroutine lives on the DownloadService component, which Dispose destroys.
            downloadService.StartCoroutine(FetchItems(newContentList));
        } else {
            OnNoNewContent();
        }
    }

    /// <summary>
    /// Parses lines of the form "name hash version"; returns null on a line with fewer than three
    /// fields or a version that is not an integer, and callers treat null as an invalid index.
    /// Blank lines are skipped, and a repeated file name makes Dictionary.Add throw.
    /// </summary>
    private static Dictionary<string, ContentItem> LoadItems(string path)
    {
        UtilScript.Log("Loading index from "+path);

        Dictionary<string, ContentItem> items = new Dictionary<string, ContentItem>();

        using StreamReader file = new StreamReader(path);
        string line;
        while((line = file.ReadLine()) != null)
        {
            line = line.Trim();
            if(line.Length == 0)
            {
                continue;
            }

            // Split() with no arguments splits on whitespace, so the last two fields are hash and
            // version and everything before them is the name; e.g. "my map.dat 3f2a 4" gives name
            // "my map.dat", hash "3f2a", version 4.
            string[] fields = line.Split();
            if(fields.Length < 3)
            {
                return null;
            }

            ContentItem item = new ContentItem();

            item.fileName = fields[0];
            // allows an escaped space in the filename
            for(int i=1; i<fields.Length-2; i++)
            {
                item.fileName = item.fileName+" "+fields[i];
            }

            item.hash = fields[fields.Length-2];

            try
            {
                item.version = Convert.ToInt32(fields[fields.Length-1]);
            } catch (FormatException) {
                return null;
            }

            items.Add(item.fileName, item);
        }
        file.Close();

        return items;
    }

    /// <summary>
    /// Returns only items that are missing from the local index or have a higher version than the
    /// local entry. A newer entry whose hash is "-" is a deletion and removes the local file
    /// instead of being queued.
    /// </summary>
    private List<ContentItem> BuildDownloadList(Dictionary<string, ContentItem> newItems)
    {
        List<ContentItem> items = new List<ContentItem>();

        foreach (KeyValuePair<string, ContentItem> entry in newItems)
        {
            ContentItem newItem = entry.Value;

            // A name that resolves outside either the Content or the temp folder, e.g. "../x", is
            // skipped, since the name is later joined onto both paths.
            if(!IsInsideDir(GetContentPath(), newItem.fileName) ||
               !IsInsideDir(Application.persistentDataPath+"/"+tempDirName, newItem.fileName))
            {
                UtilScript.Log("Ignoring content item with invalid path: "+newItem.fileName);
                continue;
            }

            ContentItem currentItem;
            bool haveCurrent = currentItems.TryGetValue(newItem.fileName, out currentItem);
            // An equal or lower remote version is ignored; e.g. local 3 and remote 3 means no
            // download.
            bool needDownload = !haveCurrent || currentItem.version < newItem.version;

            if(needDownload)
            {
                if(newItem.hash.Equals("-"))
                {
                    UtilScript.Log(newItem.fileName+" was deleted");
                    string filePath = GetContentPath()+"/"+newItem.fileName;
                    if(File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                } else {
                    UtilScript.Log("Found new version ("+newItem.version+") of "+newItem.fileName);
                    items.Add(newItem);
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Requires the resolved file path to start with the resolved base path plus a separator; the
    /// trailing separator keeps a sibling such as Content2 from matching Content.
    /// </summary>
    private static bool IsInsideDir(string baseDir, string fileName)
    {
        string root = Path.GetFullPath(baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(baseDir+"/"+fileName);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Downloads the queued items one at a time, polling the service each frame; the item handlers
    /// fire while the loop waits, so currentFetch is set before each download starts.
    /// </summary>
    private System.Collections.IEnumerator FetchItems(List<ContentItem> list)
    {
        int count = list.Count;
        int current = 0;
        UtilScript.Log("Downloading "+count+" content files");

        downloadService.Failed += OnItemDownloadFailed;
        downloadService.Downloaded += OnItemDownloaded;

        OnDownloading(0);

        foreach(ContentItem newItem in list)
        {
            currentFetch = newItem;

            string path = Application.persistentDataPath+"/"+tempDirName+"/"+newItem.fileName;
            string dir = Path.GetDirectoryName(path);
            if(!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            downloadService.download(GetItemURL(newItem.fileName), path);
            while(downloadService.IsRunning())
            {
                // Overall progress is finished items plus the current item's fraction; e.g. 4
                // items, 1 done and the current one at 0.5 gives (1+0.5)/4 = 0.375.
                OnDownloading((current+downloadService.progress)/count);
                yield return 0;
            }
            current++;
        }

        OnDownloading(1);

        downloadService.Failed -= OnItemDownloadFailed;
        downloadService.Downloaded -= OnItemDownloaded;

        // Deleting the temp folder discards files that failed the hash check; those items keep
        // their old index entry, so the next check requests them again.
        Directory.Delete(Application.persistentDataPath+"/"+tempDirName, true);
        // Persists currentItems, so verified items carry their new version into the next check.
        writeIndex();

        OnNewContent();
    }

    private void OnItemDownloadFailed(string error)
    {
        UtilScript.Log(currentFetch.fileName+" download failed: "+error);
        // The item's index entry is left unchanged, so its old version stays recorded.
        currentFetch = null;
    }

    private void OnItemDownloaded(string path)
    {
        // Only a matching hash replaces the copy in Content and updates currentItems; a mismatch
        // leaves the old file and old version in place.
        string hash = ComputeHash(path);
        if(hash.Equals(currentFetch.hash))
        {
            string finalPath = GetContentPath()+"/"+currentFetch.fileName;
            string finalDir = Path.GetDirectoryName(finalPath);
            if(!Directory.Exists(finalDir))
            {
                Directory.CreateDirectory(finalDir);
            }
            // File.Move does not overwrite, so an existing copy is deleted first.
            if(File.Exists(finalPath))
            {
                File.Delete(finalPath);
            }
            File.Move(path, finalPath);
            currentItems[currentFetch.fileName] = currentFetch;
            UtilScript.Log(currentFetch.fileName+" downloaded successfully");
        } else {
            UtilScript.Log("Hash mismatch for "+currentFetch.fileName+", file hash is "+hash+", should be "+currentFetch.hash);
        }
    }

    /// <summary>
    /// Hashes the whole file with SHA-1 and returns lowercase hex, which OnItemDownloaded compares
    /// with the index hash using case-sensitive Equals.
    /// </summary>
    private string ComputeHash(string path)
    {
        SHA1 sha = new SHA1Managed();
        FileStream fs = new FileStream(path, FileMode.Open);
        byte[] bytes = sha.ComputeHash(fs);
        fs.Close();

        return ToHexString(bytes);
    }

    private string ToHexString(byte[] data)
    {
        StringBuilder s = new StringBuilder(data.Length*2);
        for(int i=0; i<data.Length; i++)
        {
            // x2 gives two lowercase hex digits per byte, zero-padded; e.g. byte 10 becomes "0a".
            s.AppendFormat("{0:x2}", data[i]);
        }

        return s.ToString();
    }

    /// <summary>
    /// Writes one "name hash version" line per entry, the format LoadItems reads back.
    /// </summary>
    private void writeIndex()
    {
        StreamWriter file = new StreamWriter(Application.persistentDataPath+"/"+indexFileName);
        foreach(KeyValuePair<string, ContentItem> entry in currentItems)
        {
            file.WriteLine(entry.Value.fileName+" "+entry.Value.hash+" "+entry.Value.version);
        }
        file.Close();
    }

    /// <summary>
    /// The raise helpers test for subscribers because invoking an event with none throws.
    /// </summary>
    private void OnDownloading(float progress)
    {
        if(Downloading != null)
        {
            Downloading(progress);
        }
    }

    private void OnNewContent()
    {
        UtilScript.Log("New content downloaded!");
        if(NewContent != null)
        {
            NewContent();
        }
    }

    private void OnNoNewContent()
    {
        UtilScript.Log("No new content available");
        if(NoNewContent != null)
        {
            NoNewContent();
        }
    }

    private void OnFailed(string error)
    {
        UtilScript.Log("Content downloading failed: "+error);
        if(Failed != null)
        {
            Failed(error);
        }
    }

    /// <summary>
    /// One index entry: relative file name, hex hash or "-" for a deletion, and the version used in
    /// the newer-than comparison.
    /// </summary>
    private class ContentItem
    {
        public string fileName, hash;
        public int version;
    }
}
