using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>Starts the game (the Play program) with its own data folder and feeds it typed commands.</summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataDir = Directory.CreateTempSubdirectory("game").FullName;
    string dataDirBefore;
    bool inProcess;

    static string PlayDll
    {
        get
        {
            string bin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string tfm = Path.GetFileName(bin), config = Path.GetFileName(Path.GetDirectoryName(bin));
            string root = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", ".."));
            return Path.Combine(root, "Play", "bin", config, tfm, "Play.dll");
        }
    }

    /// <summary>Runs one start of the game on the commands and returns what it printed.</summary>
    public string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "exec \"" + PlayDll + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["GAME_DATA_DIR"] = DataDir;
        using (Process p = Process.Start(start))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            if (!p.WaitForExit(120000)) p.Kill();
            return output.Result;
        }
    }

    /// <summary>Starts the game in this process on the title scene, with game time running and this run's data folder until it is disposed.</summary>
    public GameRun StartHere()
    {
        dataDirBefore = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        inProcess = true;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        UnityEngine.Time.timeScale = 1f;
        Scenes.Register();
        UnityEngine.Engine.LoadFirstScene(Scenes.Title);
        UnityEngine.Engine.Step();
        return this;
    }

    /// <summary>Where the game keeps its saved data.</summary>
    public string PrefsFile { get { return Path.Combine(DataDir, "playerprefs.json"); } }

    /// <summary>Writes the saved data for the next start: a whole json object, or the body of one.</summary>
    public GameRun Seed(string json)
    {
        File.WriteAllText(PrefsFile, json.StartsWith("{") ? json : "{" + json + "}");
        return this;
    }

    /// <summary>Writes the cached settings (the remote overrides of the tunables) for the next start.</summary>
    public GameRun Tune(string settingsJson)
    {
        File.WriteAllText(Path.Combine(DataDir, "settings.txt"), settingsJson);
        return this;
    }

    /// <summary>The saved data as the last start left it.</summary>
    public JsonObject Prefs() { return JsonNode.Parse(File.ReadAllText(PrefsFile)).AsObject(); }

    /// <summary>The saved value under the key, undefined when there is none.</summary>
    public JsonElement Saved(string key)
    {
        JsonElement v;
        return JsonDocument.Parse(File.ReadAllText(PrefsFile)).RootElement.TryGetProperty(key, out v) ? v : default;
    }

    /// <summary>The saved number under the key, 0 when there is none.</summary>
    public double Number(string key)
    {
        JsonElement v = Saved(key);
        return v.ValueKind == JsonValueKind.Undefined ? 0 : v.GetDouble();
    }

    /// <summary>What each show printed, from the scene's name on.</summary>
    public static string[] Screens(string output) { return output.Split("\nscene ").Skip(1).ToArray(); }

    /// <summary>From the title to level select.</summary>
    public static readonly string[] ToLevelSelect = { "wait 1.1", "click TapToStart", "wait 0.5" };

    /// <summary>From the title to level select, then the given commands.</summary>
    public static string[] FromLevelSelect(params string[] then) { return ToLevelSelect.Concat(then).ToArray(); }

    /// <summary>The last line the output starts with the given text, trimmed.</summary>
    public static string Last(string output, string what) { return output.Split('\n').Last(l => l.StartsWith(what)).Trim(); }

    /// <summary>The batch of commands the given number of times over.</summary>
    public static string[] Repeat(int times, params string[] batch) { return Enumerable.Repeat(batch, times).SelectMany(c => c).ToArray(); }

    public void Dispose()
    {
        if (inProcess) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDirBefore);
        Directory.Delete(DataDir, true);
    }
}
