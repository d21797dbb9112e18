using System;
using System.Diagnostics;
using System.IO;

/// <summary>Starts the game (the Play program) with its own data folder and feeds it typed commands.</summary>
public sealed class GameRun : IDisposable
{
    public readonly string DataDir = Directory.CreateTempSubdirectory("game").FullName;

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

    public void Dispose() { Directory.Delete(DataDir, true); }
}
