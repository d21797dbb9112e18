using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class ResultsTests
{
    static readonly string[] Level1 = { "wait 1.1", "click TapToStart", "wait 0.5", "click Level1-1", "click TaskStart", "wait 1", "click Play" };

    static string Prefs(GameRun game) { return Path.Combine(game.DataDir, "playerprefs.json"); }

    /// <summary>A player past the TNT tutorial, with the given saved values on top of what the last start saved.</summary>
    static GameRun Set(GameRun game, string json)
    {
        JsonObject saved = File.Exists(Prefs(game)) ? JsonNode.Parse(File.ReadAllText(Prefs(game))).AsObject() : new JsonObject { ["tntAllOut"] = 1 };
        foreach (var kv in JsonNode.Parse(json).AsObject().ToList()) saved[kv.Key] = kv.Value.DeepClone();
        File.WriteAllText(Prefs(game), saved.ToJsonString());
        return game;
    }

    static int Saved(GameRun game, string key)
    {
        JsonNode v = JsonNode.Parse(File.ReadAllText(Prefs(game)))[key];
        return v == null ? 0 : (int)v;
    }

    static string[] Run(params object[] parts) { return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray(); }

    /// <summary>Mallets the bears on both sides for well past the time the tenth of them takes to go down.</summary>
    static string[] WinRound() { return Run(Level1, Enumerable.Repeat(new[] { "click LeftBear", "click RightBear", "wait 0.3" }, 160).SelectMany(c => c).ToArray()); }

    static string[] Screens(string output) { return output.Split("\nscene ").Skip(1).ToArray(); }

    [Fact]
    public void TheFirstWinPaysTheDropOpensTheNextLevelAndNextStartsItForStamina()
    {
        using (var game = Set(new GameRun(), "{}"))
        {
            File.WriteAllText(Path.Combine(game.DataDir, "settings.txt"), "{\"numBearsPerWaveScript\":[10],\"maxVisibleBearsList\":[10]}");
            string[] s = Screens(game.Play(Run(WinRound(), "show", "click NextInfo", "show", "click NextLevel", "wait 1", "show")));
            Assert.Contains("NextInfoText: 下一关", s[0]);
            Assert.Contains("OverRewardCount: 100", s[0]);
            Assert.DoesNotContain("NextLevelText", s[0]);
            Assert.Contains("NextTaskText: 坚持45秒", s[1]);
            Assert.Contains("OverRewardCount: 2", s[1]);
            Assert.Contains("TaskInfo: 0/45", s[2]);
            Assert.DoesNotContain("OverTaskText", s[2]);
            Assert.Equal(Saved(game, "LifetimeCoinsEarned") + 100, Saved(game, "Coins"));
            Assert.Equal((int)LevelState.Success, Saved(game, "LevelState_0_0"));
            Assert.Equal((int)LevelState.Open, Saved(game, "LevelState_0_1"));
            Assert.Equal(18, Saved(game, "Tili"));

            int coins = Saved(game, "Coins"), earned = Saved(game, "LifetimeCoinsEarned");
            s = Screens(game.Play(Run(WinRound(), "show", "click BackToLevels", "wait 1", "show")));
            Assert.Contains("NextInfoText: 下一关", s[0]);
            Assert.DoesNotContain("OverRewardCount", s[0]);
            Assert.StartsWith("LevelSelect", s[1]);
            Assert.Equal(coins + Saved(game, "LifetimeCoinsEarned") - earned, Saved(game, "Coins"));
        }
    }

    [Fact]
    public void ALostRoundShowsTheFailViewWhoseRetryReplaysForStaminaAndBackLeaves()
    {
        using (var game = Set(new GameRun(), "{}"))
        {
            string[] s = Screens(game.Play(Run(Level1, "wait 18", "show", "click Retry", "wait 1", "show", "click Play", "wait 24", "show", "click BackToLevels", "wait 1", "show")));
            Assert.Contains("OverTaskText: 消灭10只骑车熊", s[0]);
            Assert.Contains("RetryText: 重新挑战", s[0]);
            Assert.Contains("SkipLevelText: 跳过本关", s[0]);
            Assert.DoesNotContain("NextInfoText", s[0]);
            Assert.Contains("PlayText: 开始游戏", s[1]);
            Assert.DoesNotContain("RetryText", s[1]);
            Assert.Contains("RetryText: 重新挑战", s[2]);
            Assert.StartsWith("LevelSelect", s[3]);
            Assert.Equal(18, Saved(game, "Tili"));
            Assert.NotEqual((int)LevelState.Success, Saved(game, "LevelState_0_0"));
        }
    }

    [Fact]
    public void SkippingALostLevelCostsHundredDiamondsElseNoMoneyShowsAndRetryNeedsStamina()
    {
        using (var game = Set(new GameRun(), "{\"Tili\":1,\"Bucks\":99}"))
        {
            string[] s = Screens(game.Play(Run(Level1, "wait 18", "click Retry", "wait 1", "show", "click SkipLevel", "show", "click NoMoneyClose", "show", "click SkipLevel", "click NoMoneyBuy", "show")));
            Assert.Contains("MessageText: 体力不足", s[0]);
            Assert.Contains("RetryText: 重新挑战", s[0]);
            Assert.Contains("NoMoneyBuyText: 购买", s[1]);
            Assert.DoesNotContain("NoMoneyBuyText", s[2]);
            Assert.DoesNotContain("BuyDiamondsText", s[2]);
            Assert.Contains("BuyDiamondsText: 100钻石", s[3]);
            Assert.DoesNotContain("NoMoneyBuyText", s[3]);
            Assert.Equal(0, Saved(game, "Tili"));
            Assert.Equal(99, Saved(game, "Bucks"));
            Assert.NotEqual((int)LevelState.Success, Saved(game, "LevelState_0_0"));

            Set(game, "{\"Tili\":5,\"Bucks\":150}");
            s = Screens(game.Play(Run(Level1, "wait 18", "click SkipLevel", "show")));
            Assert.Contains("MessageText: 挑战成功！奖励已发放", s[0]);
            Assert.Contains("NextInfoText: 下一关", s[0]);
            Assert.DoesNotContain("NoMoneyBuyText", s[0]);
            Assert.Equal(50, Saved(game, "Bucks"));
            Assert.Equal(Saved(game, "LifetimeCoinsEarned") + 100, Saved(game, "Coins"));
            Assert.Equal((int)LevelState.Success, Saved(game, "LevelState_0_0"));
            Assert.Equal((int)LevelState.Open, Saved(game, "LevelState_0_1"));
        }
    }
}
