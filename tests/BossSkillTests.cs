using System.Linq;
using Xunit;
using static GameRun;

public class BossSkillTests
{
    /// <summary>Gate g's boss round for a player past the TNT tutorial, the mallet swung on both sides for the given rounds
    /// of 0.6 s (the boss comes on after about 65), then the extra commands.</summary>
    static string[] BossLevel(GameRun game, int gate, int rounds, params string[] then)
    {
        game.Seed("\"tntAllOut\":1,\"LevelState_" + (gate - 1) + "_9\":1");
        return FromLevelSelect("click Level" + gate + "-10", "click TaskStart", "wait 1", "click Play")
            .Concat(Repeat(rounds, "click LeftBear", "click RightBear", "wait 0.3", "click LeftBear", "click RightBear", "wait 0.3")).Concat(then).ToArray();
    }

    /// <summary>The Ghost names its skill and throws a barrel every 10 s, which flies down the middle of the screen and reaches the
    /// truck 5 s later. Swiping on through it, each long swipe (more than 100 px from where the finger went down) counts, and eight
    /// dismiss it: the truck keeps its hearts. Swipes above it leave it to reach the truck and cost a heart.</summary>
    [Fact]
    public void TheGhostsBarrelSwipedAwaySparesTheTruckAndOtherwiseHitsIt()
    {
        using (var game = new GameRun())
        {
            string[] Swiping(string swipe) => BossLevel(game, 1, 66, Repeat(60, swipe, "click LeftBear", "click RightBear", "show"));
            string dismissed = game.Play(Swiping("swipe 320 560 320 160"));
            Assert.Contains("sprite SkillName: bossskill_102", dismissed);
            Assert.Contains("BossHealth: 1.00", dismissed);
            Assert.Equal("Heart3: 1.00", Last(dismissed, "Heart3"));
            string hit = game.Play(Swiping("swipe 120 800 520 800"));
            Assert.Equal("Heart3: 0.00", Last(hit, "Heart3"));
            Assert.Equal("Heart2: 1.00", Last(hit, "Heart2"));
        }
    }

    /// <summary>Bear waves stop while a boss is on. The Mummy names its skill and summons bears of its own 8 s in, which reach a truck
    /// left unguarded.</summary>
    [Fact]
    public void TheMummySummonsBearsThatReachAnUnguardedTruckAndItsSkillShowsItsName()
    {
        using (var game = new GameRun())
        {
            string[] shows = Screens(game.Play(BossLevel(game, 3, 80, new[] { "show" }.Concat(Repeat(14, "wait 1", "show")).ToArray())));
            Assert.Contains("BossHealth: 1.00", shows[0]);
            Assert.Contains("Heart3: 1.00", shows[0]);
            Assert.DoesNotContain("sprite SkillName", shows[0]);
            Assert.Contains(shows, s => s.Contains("sprite SkillName: bossskill_103"));
            Assert.Contains("Heart3: 0.00", shows.Last());
            Assert.DoesNotContain("sprite SkillName", shows.Last());
        }
    }
}
