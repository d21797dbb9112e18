/*
 * Checks that cached settings written with Tune replace the built-in defaults on the way into the
 * first battle, and that malformed values fall back. Each Play opens level 1-1 from level select
 * and prints one screen. The EgyptPrice label and the log lines on that screen show which values
 * took effect. DiceRollTests separately rolls a weighted table in-process, with its data kept in a
 * temporary directory.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class SettingsTests
{
    static readonly string[] ToBattle = GameRun.FromLevelSelect("click Level1-1", "click TaskStart", "wait 0.1", "show");
    /// <summary>
    /// The tests use this log line to tell whether a cached NeedSurfaceShader list took effect.
    /// </summary>
    const string Detected = "Detected GPU blacklist device";

    [Fact]
    public void CachedSettingsOverrideTheBuiltInDefaults()
    {
        using (var game = new GameRun())
        {
            game.Tune("{\"egyptPrice\": 42, \"NeedSurfaceShader\": [\"Adreno\", \"STAND-IN\"]}");
            string run = game.Play(ToBattle);
            Assert.Contains("EgyptPrice: 42", run);
            Assert.Contains(Detected, run);
        }
    }

    [Fact]
    public void BadSettingsFallBackToTheDefaults()
    {
        using (var game = new GameRun())
        {
            game.Tune("{\"egyptPrice\": \"7\", \"NeedSurfaceShader\": [\"Adreno\", {\"model\": \"stand-in\"}]}");
            string bad = game.Play(ToBattle);
            // A numeric string still parses, giving 7. A list holding a non-string entry is
            // rejected whole, with a logged message.
            Assert.Contains("EgyptPrice: 7", bad);
            Assert.Contains("Setting NeedSurfaceShader holds a bad entry", bad);
            Assert.DoesNotContain(Detected, bad);

            game.Tune("{\"egyptPrice\": \"cheap\", \"NeedSurfaceShader\": \"stand-in\"}");
            string wrong = game.Play(ToBattle);
            // Text that cannot be read as a number, and a value that is not a list, both leave the
            // defaults: price 99 and no detection.
            Assert.Contains("EgyptPrice: 99", wrong);
            Assert.DoesNotContain(Detected, wrong);

            // Truncated JSON fails the whole file, logs a parse error and keeps the default price.
            game.Tune("{\"egyptPrice\": 42");
            string broken = game.Play(ToBattle);
            Assert.Contains("Error parsing settings file", broken);
            Assert.Contains("EgyptPrice: 99", broken);
        }
    }
}

/// <summary>The weighted pick that the remote dice tables rest on, in-process.</summary>
[Collection("Engine")]
public class DiceRollTests
{
    [Fact]
    public void RollsPickInProportionToTheWeights()
    {
        // Points GAME_DATA_DIR at a new temporary directory for the roll. The finally block
        // restores the old value and deletes the directory.
        string saved = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        string data = Directory.CreateTempSubdirectory("data").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        try
        {
            // The weights are 1, 0 and 3. Outcome 5 can never come up, and 10 should take three
            // quarters of the picks, about 3000 of 4000, checked within 150 either way.
            var roll = new CloudDiceRoll<int>("testOnlyRoll") { { 1f, 0 }, { 0f, 5 }, { 3f, 10 } };
            int[] rolls = Enumerable.Range(0, 4000).Select(i => roll.Roll()).ToArray();
            Assert.DoesNotContain(5, rolls);
            Assert.InRange(rolls.Count(r => r == 10), 2850, 3150);
            Assert.Equal(10, roll.GetLastOutcome());
            // GetLastOutcome can also convert the last outcome to a requested type, here long.
            Assert.Equal(10L, roll.GetLastOutcome<long>());
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", saved);
            Directory.Delete(data, true);
        }
    }
}
