/*
 * Checks what the game reports to analytics across two starts on one data folder: the SDK start,
 * item grants and spends, level begin and fail, coins, and the saved lifetime counters. It also
 * checks, in-process, the rule that turns numbers into range labels.
 */
using System.Linq;
using Xunit;

public class AnalyticsTests
{
    /// <summary>
    /// Level 1-1 is started from level select and left for 30 s with no taps, which the first test
    /// expects to end in a fail.
    /// </summary>
    static readonly string[] LostRound = GameRun.FromLevelSelect("click Level1-1", "click TaskStart", "wait 1", "click Play", "wait 30");

    [Fact]
    public void GainsSpendsLevelsAndRoundStatsReachTheAnalytics()
    {
        using (var game = new GameRun())
        {
            game.Seed("{\"tntAllOut\":1}");
            string first = game.Play(LostRound.Concat(new[] { "click Retry", "wait 0.1" }).ToArray());
            Assert.Contains("DCAgent.initWithAppIdAndChannelId", first);
            Assert.Contains("DCItem.get item=获得TNT炸弹 type=金币 count=100 reason=第一次登录", first);
            Assert.Contains("DCItem.get item=获得体力 type=钻石 count=20 reason=第一次登录", first);
            Assert.Contains("DCItem.consume item=消耗体力 type=钻石 count=1 reason=普通关卡", first);
            Assert.Contains("DCLevels.begin level=1-1", first);
            Assert.Contains("Event: CoinsCollected Coins=0", first);
            // Carriage returns are removed so the newline after the point field matches on either
            // line ending.
            Assert.Contains("DCLevels.fail level=1-1 point=失败\n", first.Replace("\r", ""));
            Assert.Equal(1, game.Saved("LifetimeGamesPlayed").GetInt32());
            int meters = game.Saved("LifetimeMetersPlayed").GetInt32();
            Assert.True(meters > 0);

            string second = game.Play(LostRound);
            // The second start on the same folder repeats no first-start grant and raises both
            // lifetime counters.
            Assert.DoesNotContain("第一次登录", second);
            Assert.Equal(2, game.Saved("LifetimeGamesPlayed").GetInt32());
            Assert.True(game.Saved("LifetimeMetersPlayed").GetInt32() > meters);
        }
    }
}

/// <summary>The bucket rule every analytics number is sent by, in-process.</summary>
public class StatsRulesTests
{
    [Fact]
    public void NumbersAreSentAsBuckets()
    {
        Assert.Equal("<0", StatsTracking.ToRange(-1, StatsTracking.gamesPlayedBuckets));
        Assert.Equal("0", StatsTracking.ToRange(0.5, StatsTracking.ratioBuckets));
        // 4 and 5 fall into different buckets, so both ends of a label are inclusive.
        Assert.Equal("3-4", StatsTracking.ToRange(4, StatsTracking.gamesPlayedBuckets));
        Assert.Equal("5-9", StatsTracking.ToRange(5, StatsTracking.gamesPlayedBuckets));
        Assert.Equal("1000-4999", StatsTracking.ToRange(4999, StatsTracking.metersPlayedBuckets));
        Assert.Equal("1000+", StatsTracking.ToRange(1000, StatsTracking.gamesPlayedBuckets));
    }
}
