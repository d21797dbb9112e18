/*
 * Runs the content downloader in-process against a local mirror. The constructor points the data,
 * mirror and version variables at temp folders. Publish writes files plus an index of name, SHA-1
 * and version, and Check starts a check and steps the engine until one outcome event fires. Tests
 * then read the local Content folder to see which files were installed, kept, removed or refused,
 * and Dispose restores the variables and deletes both folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>ContentDownloader in-process, fetching from a mirror folder through the DownloadService stand-in.</summary>
[Collection("Engine")]
public class ContentTests : IDisposable
{
    readonly string data = Directory.CreateTempSubdirectory("data").FullName;
    readonly string mirror = Directory.CreateTempSubdirectory("mirror").FullName;
    readonly string remote;
    readonly Dictionary<string, string> saved = new Dictionary<string, string>();
    readonly GameObject go = new GameObject("Content");
    readonly ContentDownloader downloader;
    readonly List<string> events = new List<string>();

    public ContentTests()
    {
        Set("GAME_DATA_DIR", data);
        Set("GAME_CONTENT_MIRROR", mirror);
        Set("GAME_VERSION", "2.1");
        // The mirror path is built from the bucket name given to the downloader and the version
        // set just above.
        remote = Directory.CreateDirectory(Path.Combine(mirror, "bucket", "Android", "2.1")).FullName;
        downloader = new ContentDownloader(go, "bucket");
        downloader.Downloading += p => { };
        downloader.NewContent += () => events.Add("new");
        downloader.NoNewContent += () => events.Add("none");
        downloader.Failed += e => events.Add("failed: " + e);
    }

    void Set(string name, string value)
    {
        // The earlier value, null when unset, is kept so Dispose can put it back.
        saved[name] = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable(name, value);
    }

    static string Sha1(string text)
    {
        return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    /// <summary>Puts each (name, text, version) on the mirror and writes the remote index; a null text stands for a deleted file.</summary>
    void Publish(params (string name, string text, int version)[] files)
    {
        var index = new StringBuilder();
        foreach (var f in files)
        {
            if (f.text != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(remote, f.name)));
                File.WriteAllText(Path.Combine(remote, f.name), f.text);
            }
            // Each index line is the name, the lowercase hex SHA-1 or a dash for a deleted file,
            // then the version, separated by single spaces, even when the name itself contains a
            // space.
            index.Append(f.name + " " + (f.text == null ? "-" : Sha1(f.text)) + " " + f.version + "\n");
        }
        File.WriteAllText(Path.Combine(remote, "index.txt"), index.ToString());
    }

    string Check()
    {
        events.Clear();
        downloader.CheckForNewContent();
        // Up to 200 steps are allowed; Assert.Single fails on no event or on more than one.
        for (int i = 0; i < 200 && events.Count == 0; i++) Engine.Step();
        return Assert.Single(events);
    }

    string Local(string name)
    {
        string path = Path.Combine(data, "Content", name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    [Fact]
    public void NewAndChangedFilesAreFetchedVerifiedAndMovedIntoContent()
    {
        Publish(("bears.txt", "grizzly", 1), ("maps/road one.txt", "straight", 1));
        Assert.Equal("new", Check());
        Assert.Equal("grizzly", Local("bears.txt"));
        Assert.Equal("straight", Local("maps/road one.txt"));
        Assert.False(Directory.Exists(Path.Combine(data, "ContentTmp")));

        Assert.Equal("none", Check());

        // bears.txt gets a new text and version 2 and is replaced; road one.txt gets a new text
        // but keeps version 1 and stays as it was.
        Publish(("bears.txt", "panda", 2), ("maps/road one.txt", "curvy", 1));
        Assert.Equal("new", Check());
        Assert.Equal("panda", Local("bears.txt"));
        Assert.Equal("straight", Local("maps/road one.txt"));

        // Reset clears local content, so the next check fetches every file again at its current
        // text.
        downloader.Reset();
        Assert.Null(Local("bears.txt"));
        Assert.Equal("new", Check());
        Assert.Equal("curvy", Local("maps/road one.txt"));
    }

    [Fact]
    public void NewContentIsFetchedWithNobodyWatchingTheProgress()
    {
        var quiet = new ContentDownloader(go, "bucket");
        quiet.NewContent += () => events.Add("new");
        Publish(("bears.txt", "grizzly", 1));
        quiet.CheckForNewContent();
        for (int i = 0; i < 200 && events.Count == 0; i++) Engine.Step();
        quiet.Dispose();
        Assert.Equal("new", Assert.Single(events));
        Assert.Equal("grizzly", Local("bears.txt"));
    }

    [Fact]
    public void BadHashesIndexesAndDownloadsLeaveLocalContentAlone()
    {
        Assert.StartsWith("failed: Not found in content mirror", Check());

        // A two-field line, and then a non-numeric version, are each refused as an invalid index.
        File.WriteAllText(Path.Combine(remote, "index.txt"), "bears.txt 12\n");
        Assert.Equal("failed: Invalid content index", Check());
        File.WriteAllText(Path.Combine(remote, "index.txt"), "bears.txt " + Sha1("x") + " one\n");
        Assert.Equal("failed: Invalid content index", Check());

        // bears.txt is overwritten after its hash is indexed, so it is not installed while the
        // rest of the batch still counts as new; the ../ name does not land beside Content.
        Publish(("bears.txt", "grizzly", 1), ("gone.txt", "old", 1), ("../escape.txt", "out", 1));
        File.WriteAllText(Path.Combine(remote, "bears.txt"), "tampered");
        Assert.Equal("new", Check());
        Assert.Null(Local("bears.txt"));
        Assert.Equal("old", Local("gone.txt"));
        Assert.False(File.Exists(Path.Combine(data, "escape.txt")));

        // A dash at version 2 removes gone.txt locally; missing.txt is indexed but absent from the
        // mirror, so it is neither installed nor listed in the local index.
        Publish(("bears.txt", "grizzly", 1), ("gone.txt", null, 2), ("missing.txt", "m", 1));
        File.Delete(Path.Combine(remote, "missing.txt"));
        Assert.Equal("new", Check());
        Assert.Equal("grizzly", Local("bears.txt"));
        Assert.Null(Local("gone.txt"));
        Assert.Null(Local("missing.txt"));
        Assert.DoesNotContain("missing.txt", File.ReadAllText(Path.Combine(data, "index.txt")));
    }

    public void Dispose()
    {
        downloader.Dispose();
        UnityEngine.Object.Destroy(go);
        Engine.Step();
        foreach (var pair in saved) Environment.SetEnvironmentVariable(pair.Key, pair.Value);
        Directory.Delete(data, true);
        Directory.Delete(mirror, true);
    }
}
