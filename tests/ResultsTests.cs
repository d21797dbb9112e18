/*
 * Tests the end-of-round views: the first-win reward, the fail view with retry, skip and back, and
 * the no-money and stamina messages. Set merges the given values onto whatever the previous Play
 * saved, so one GameRun can continue across runs with adjusted stock. Run flattens step arrays and
 * single steps into one list. Each test then reads the screens that GameRun.Screens splits out and
 * the saved numbers for coins, stamina ("Tili"), Bucks and level states.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

public class ResultsTests
{
    /// <summary>
    /// Unlike the other classes, no wait separates Level1-1 from TaskStart here.
    /// </summary>
    static readonly string[] Level1 = GameRun.FromLevelSelect("click Level1-1", "click TaskStart", "wait 1", "click Play");

    /// <summary>A player past the TNT tutorial, with the given saved values on top of what the last start saved.</summary>
    static GameRun Set(GameRun game, string json)
    {
        // Before the first start there is no prefs file, so the base is only the tutorial flag.
        // Later calls keep everything the last run saved.
        JsonObject saved = File.Exists(game.PrefsFile) ? game.Prefs() : new JsonObject { ["tntAllOut"] = 1 };
        // Each value is cloned because a JsonNode that already belongs to the parsed object cannot
        // be added to another one.
        foreach (var kv in JsonNode.Parse(json).AsObject().ToList()) saved[kv.Key] = kv.Value.DeepClone();
        return game.Seed(saved.ToJsonString());
    }

    /// <summary>
    /// Expands string arrays in place and casts every other part to a single string. Any other kind
    /// of argument throws.
    /// </summary>
    static string[] Run(params object[] parts) { return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray(); }

    /// <summary>Mallets the bears on both sides for well past the time the tenth of them takes to go down.</summary>
    static string[] WinRound() { return Run(Level1, GameRun.Repeat(160, "click LeftBear", "click RightBear", "wait 0.3")); }

    [Fact]
    public void TheFirstWinPaysTheDropOpensTheNextLevelAndNextStartsItForStamina()
    {
        using (var game = Set(new GameRun(), "{}"))
        {
            // The wave is tuned down to 10 bears, all visible at once, so the tapping can knock
            // out all ten.
            game.Tune("{\"numBearsPerWaveScript\":[10],\"maxVisibleBearsList\":[10]}");
            string[] s = GameRun.Screens(game.Play(Run(WinRound(), "show", "click NextInfo", "show", "click NextLevel", "wait 1", "show")));
            Assert.Contains("NextInfoText: 下一关", s[0]);
            Assert.Contains("OverRewardCount: 100", s[0]);
            Assert.DoesNotContain("NextLevelText", s[0]);
            Assert.Contains("NextTaskText: 坚持45秒", s[1]);
            Assert.Contains("OverRewardCount: 2", s[1]);
            Assert.Contains("TaskInfo: 0/45", s[2]);
            Assert.DoesNotContain("OverTaskText", s[2]);
            // The first win credits the 100-coin drop on top of the lifetime earnings, marks level
            // 0_0 Success and opens 0_1. NextLevel then starts the next level, and Tili reads 18.
            Assert.Equal((int)game.Number("LifetimeCoinsEarned") + 100, (int)game.Number("Coins"));
            Assert.Equal((int)LevelState.Success, (int)game.Number("LevelState_0_0"));
            Assert.Equal((int)LevelState.Open, (int)game.Number("LevelState_0_1"));
            Assert.Equal(18, (int)game.Number("Tili"));

            int coins = (int)game.Number("Coins"), earned = (int)game.Number("LifetimeCoinsEarned");
            s = GameRun.Screens(game.Play(Run(WinRound(), "show", "click BackToLevels", "wait 1", "show")));
            Assert.Contains("NextInfoText: 下一关", s[0]);
            // Winning again shows no drop reward. The coins rise only by what the lifetime total
            // rose.
            Assert.DoesNotContain("OverRewardCount", s[0]);
            Assert.StartsWith("LevelSelect", s[1]);
            Assert.Equal(coins + (int)game.Number("LifetimeCoinsEarned") - earned, (int)game.Number("Coins"));
        }
    }

    [Fact]
    public void ALostRoundShowsTheFailViewWhoseRetryReplaysForStaminaAndBackLeaves()
    {
        using (var game = Set(new GameRun(), "{}"))
        {
            // With no taps, 18 seconds is enough to lose. Retry returns to the Play view, and a
            // second loss shows the fail view again before Back.
            string[] s = GameRun.Screens(game.Play(Run(Level1, "wait 18", "show", "click Retry", "wait 1", "show", "click Play", "wait 24", "show", "click BackToLevels", "wait 1", "show")));
            Assert.Contains("OverTaskText: 消灭10只骑车熊", s[0]);
            Assert.Contains("RetryText: 重新挑战", s[0]);
            Assert.Contains("SkipLevelText: 跳过本关", s[0]);
            Assert.DoesNotContain("NextInfoText", s[0]);
            Assert.Contains("PlayText: 开始游戏", s[1]);
            Assert.DoesNotContain("RetryText", s[1]);
            Assert.Contains("RetryText: 重新挑战", s[2]);
            Assert.StartsWith("LevelSelect", s[3]);
            // Two starts have been made by this point, and Tili reads 18, the same as in the
            // first-win test.
            Assert.Equal(18, (int)game.Number("Tili"));
            Assert.NotEqual((int)LevelState.Success, (int)game.Number("LevelState_0_0"));
        }
    }

    [Fact]
    public void SkippingALostLevelCostsHundredDiamondsElseNoMoneyShowsAndRetryNeedsStamina()
    {
        using (var game = Set(new GameRun(), "{\"Tili\":1,\"Bucks\":99}"))
        {
            // With 1 stamina, the retry after losing shows the stamina message. Skipping with 99
            // Bucks opens the no-money panel, and its Buy leads to the 100-diamond offer.
            string[] s = GameRun.Screens(game.Play(Run(Level1, "wait 18", "click Retry", "wait 1", "show", "click SkipLevel", "show", "click NoMoneyClose", "show", "click SkipLevel", "click NoMoneyBuy", "show")));
            Assert.Contains("MessageText: 体力不足", s[0]);
            Assert.Contains("RetryText: 重新挑战", s[0]);
            Assert.Contains("NoMoneyBuyText: 购买", s[1]);
            Assert.DoesNotContain("NoMoneyBuyText", s[2]);
            Assert.DoesNotContain("BuyDiamondsText", s[2]);
            Assert.Contains("BuyDiamondsText: 100钻石", s[3]);
            Assert.DoesNotContain("NoMoneyBuyText", s[3]);
            // The failed attempts spent the last stamina and no Bucks, and the level stays
            // unfinished.
            Assert.Equal(0, (int)game.Number("Tili"));
            Assert.Equal(99, (int)game.Number("Bucks"));
            Assert.NotEqual((int)LevelState.Success, (int)game.Number("LevelState_0_0"));

            // 150 Bucks covers the 100 skip price, leaving 50. The skip pays the first-win coins
            // and marks the level just like a win.
            Set(game, "{\"Tili\":5,\"Bucks\":150}");
            s = GameRun.Screens(game.Play(Run(Level1, "wait 18", "click SkipLevel", "show")));
            Assert.Contains("MessageText: 挑战成功！奖励已发放", s[0]);
            Assert.Contains("NextInfoText: 下一关", s[0]);
            Assert.DoesNotContain("NoMoneyBuyText", s[0]);
            Assert.Equal(50, (int)game.Number("Bucks"));
            Assert.Equal((int)game.Number("LifetimeCoinsEarned") + 100, (int)game.Number("Coins"));
            Assert.Equal((int)LevelState.Success, (int)game.Number("LevelState_0_0"));
            Assert.Equal((int)LevelState.Open, (int)game.Number("LevelState_0_1"));
        }
    }
}
