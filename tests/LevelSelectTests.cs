/*
 * Checks level select through full game starts: the level and endless start buttons, the task
 * panel, the stamina counter and its refill timer, and the stamina shop. Seeded writes stamina
 * prefs at rest as of now, so each test changes only the keys it names. Shows splits the output
 * into what each show printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class LevelSelectTests
{
    /// <summary>
    /// Whole seconds since the epoch, with the epoch taken in local time; used as the saved
    /// LastTime.
    /// </summary>
    static int Now { get { return (int)(DateTime.Now - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds; } }

    /// <summary>Saved data before a start: the given keys, with stamina and its timer at rest unless given.</summary>
    static GameRun Seeded(params (string key, int value)[] values)
    {
        // The defaults are full stamina of 20, last seen now, and 600 s to the next point; given
        // keys override them.
        var prefs = new Dictionary<string, int> { ["Tili"] = 20, ["LastTime"] = Now, ["NextTime"] = 600 };
        foreach (var v in values) prefs[v.key] = v.value;
        return new GameRun().Seed(JsonSerializer.Serialize(prefs));
    }

    /// <summary>Starts the game into level select, runs the commands and returns what each show printed.</summary>
    static string[] Shows(GameRun game, params string[] commands)
    {
        string output = game.Play(GameRun.FromLevelSelect(commands));
        // Splitting at lines starting with scene drops the text before the first show, so index 0
        // is the first show.
        return Regex.Split(output, "(?m)^scene ").Skip(1).ToArray();
    }

    [Fact]
    public void LevelButtonOpensTaskAndStartSpendsStamina()
    {
        using (var game = new GameRun())
        {
            string[] shows = Shows(game, "click Level1-2", "show", "click Level1-1", "show", "click TaskStart", "wait 0.5", "show");
            Assert.DoesNotContain("TaskText", shows[0]);
            Assert.Contains("TaskText: 消灭10只骑车熊", shows[1]);
            Assert.Contains("DropCount: 100", shows[1]);
            Assert.Contains("DCLevels.begin level=1-1", shows[1]);
            Assert.StartsWith("ChaseScene", shows[2]);
            Assert.Contains("TaskInfo: 0/10", shows[2]);
            // A fresh game saves 19 after one start, so starting a level costs one stamina.
            Assert.Equal(19, game.Saved("Tili").GetInt32());
        }
    }

    [Fact]
    public void LevelTaskProgressShowsOnHud()
    {
        using (var game = Seeded(("LevelState_0_1", 1), ("tntAllOut", 1)))
        {
            string show = Shows(game, "click Level1-2", "click TaskStart", "wait 0.5", "click Play", "wait 3", "show")[0];
            Assert.Contains("TaskWord: 坚持秒数", show);
            Assert.Matches("TaskInfo: [1-9]/45", show);
        }
    }

    [Fact]
    public void DropShowsOnlyUntilClearedAndNoStaminaStays()
    {
        // Level 1-1 at state 2 hides its drop count; with no stamina, TaskStart shows a message,
        // begins no level and keeps 0 saved.
        using (var game = Seeded(("Tili", 0), ("LevelState_0_0", 2)))
        {
            string[] shows = Shows(game, "click Level1-1", "show", "click TaskStart", "show");
            Assert.Contains("TaskText: 消灭10只骑车熊", shows[0]);
            Assert.DoesNotContain("DropCount", shows[0]);
            Assert.Contains("MessageText: 体力不足", shows[1]);
            Assert.Contains("Tili: 0/20", shows[1]);
            Assert.DoesNotContain("DCLevels.begin", string.Join("", shows));
            Assert.Equal(0, game.Saved("Tili").GetInt32());
        }
    }

    [Fact]
    public void StaminaComesBackOfflineUpToMaxAndWhileOpen()
    {
        // 1300 s offline with 600 s to go gives points at 600 and 1200 s, taking 5 to 7, and runs
        // 100 s into the next, leaving a timer near 500.
        using (var game = Seeded(("Tili", 5), ("LastTime", Now - 1300)))
        {
            Assert.Contains("Tili: 7/20", Shows(game, "show")[0]);
            Assert.InRange(game.Saved("NextTime").GetInt32(), 497, 500);
        }
        // A long absence fills only to 20, and a full counter shows no timer.
        using (var game = Seeded(("Tili", 19), ("LastTime", Now - 100000)))
        {
            string show = Shows(game, "show")[0];
            Assert.Contains("Tili: 20/20", show);
            Assert.DoesNotContain("TiliTime", show);
        }
        // A timer of 1 s with 1 s gone grants one point at start and restarts the timer at 600.
        using (var game = Seeded(("Tili", 5), ("LastTime", Now - 1), ("NextTime", 1)))
        {
            string show = Shows(game, "show")[0];
            Assert.Contains("Tili: 6/20", show);
            Assert.Matches("TiliTime: (10:00|09:5)", show);
            Assert.InRange(game.Saved("NextTime").GetInt32(), 597, 600);
        }
        // With 300 s left and 1000 s gone, points come at 300 and 900 s, then 100 s run into the
        // next, leaving 500.
        using (var game = Seeded(("Tili", 5), ("LastTime", Now - 1000), ("NextTime", 300)))
        {
            Assert.Contains("Tili: 7/20", Shows(game, "show")[0]);
            Assert.InRange(game.Saved("NextTime").GetInt32(), 497, 500);
        }
    }

    [Fact]
    public void EndlessShowsBestScoreAndStartSpendsStamina()
    {
        using (var game = Seeded(("bestScore", 1234)))
        {
            string[] shows = Shows(game, "click BtnEndless", "show", "click EndlessStart", "wait 0.5", "show");
            Assert.Contains("BestScore: 1234", shows[0]);
            Assert.StartsWith("ChaseScene", shows[1]);
            Assert.DoesNotContain("TaskInfo", shows[1]);
            Assert.DoesNotContain("DCLevels.begin", shows[0]);
            Assert.Equal(19, game.Saved("Tili").GetInt32());
        }
    }

    [Fact]
    public void StaminaShopSellsForDiamondsAndDiamondPackStaysUnpaid()
    {
        using (var game = Seeded(("Tili", 10), ("Bucks", 25)))
        {
            // Stamina goes from 10 to 30, past the maximum of 20, and diamonds from 25 to 5; a
            // later BuyTili finds no active button, and the diamond pack reports a failed
            // purchase.
            string output = string.Join("", Shows(game, "click BtnTili", "click BuyTili", "show", "click BuyTili", "click BuyTili", "click BuyDiamonds", "wait 0.1", "show"));
            Assert.Contains("Tili: 30/20", output);
            Assert.Contains("Diamonds: 5", output);
            Assert.Contains("nothing active named BuyTili", output);
            Assert.Contains("MessageText: 购买失败!", output);
            Assert.Equal(5, game.Saved("Bucks").GetInt32());
            Assert.Equal(30, game.Saved("Tili").GetInt32());
        }
    }
}
