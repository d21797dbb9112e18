/*
 * Plays boss rounds through separate game starts. Player seeds saved data past the TNT tutorial
 * with chosen levels open and tunes the boss's health. Fight builds rounds of mallet hits that run
 * until the boss comes on. Each test then reads the printed screens and saved numbers to check the
 * boss bar, its skills, the truck's hearts and the rewards.
 */
using System.Linq;
using Xunit;
using static GameRun;

public class BossTests
{
    static readonly string[] Nums = Enumerable.Range(1, 9).Select(i => "click Num" + i).ToArray();
    const string Throw = "swipe 320 100 320 500";

    /// <summary>A player past the TNT tutorial with the given levels open, and a boss of the given health.</summary>
    static GameRun Player(string prefs = "", int bossHealth = 30)
    {
        // Extra keys are appended inside the same object body after tntAllOut, so they must begin
        // with a comma.
        return new GameRun().Seed("\"tntAllOut\":1" + prefs).Tune("{\"bossBearHealth\":" + bossHealth + "}");
    }

    /// <summary>Mallets the bears on both sides until the boss comes on, each round doing the extra commands too.</summary>
    static string[] Fight(string[] start, int rounds, params string[] each)
    {
        // One round is two hits on both sides, the extras, two more hits and a show, so it lasts
        // 0.6 s of game time plus whatever the extras wait.
        var round = new[] { "click LeftBear", "click RightBear", "wait 0.3" }.Concat(each).Concat(new[] { "click LeftBear", "click RightBear", "wait 0.3", "show" });
        return start.Concat(Repeat(rounds, round.ToArray())).ToArray();
    }

    static string[] BossRound = FromLevelSelect("click BtnBoss", "wait 1", "click Play");

    /// <summary>The boss round with a grenade thrown every round from well before the boss can come on until well after it is down.</summary>
    static string[] KillBoss = Fight(Fight(BossRound, 60), 30, Throw).Concat(new[] { "wait 6", "show" }).ToArray();

    [Fact]
    public void TheBossComesOnWithItsBarAndGrenadesBringItDownToWinTheRoundAndDropItsItems()
    {
        using (var game = Player())
        {
            string paused = game.Play(BossRound.Concat(new[] { "wait 1", "click PauseButton", "wait 1", "show" }).ToArray());
            Assert.Contains("BossSkill: 在飞弹击中你之前使用手指快速划掉", paused);
            Assert.Equal(3, paused.Split('\n').Count(l => l.StartsWith("Text: ")));
            Assert.Contains("Text: 300", paused);

            string output = game.Play(KillBoss);
            // Every printed bar value is parsed after its 12-character prefix; the first must be
            // full and some later one strictly between 0 and 1.
            double[] bar = output.Split('\n').Where(l => l.StartsWith("BossHealth: ")).Select(l => double.Parse(l.Substring(12))).ToArray();
            Assert.Equal(1, bar.First());
            Assert.Contains(bar, h => h > 0 && h < 1);
            Assert.Equal("BossResult: BOSS掉落奖励：", Last(output, "BossResult"));
            Assert.Equal(1, (int)game.Number("numBossBearsKilled"));
            // Only text from the last BossResult line on is searched, so 300 must appear on the
            // result screen itself.
            Assert.Contains("Text: 300", output.Substring(output.LastIndexOf("BossResult")));
            Assert.Equal(1, (int)game.Number("Skin_2"));
            Assert.True((int)game.Number("Coins") >= 300);
        }
    }

    [Fact]
    public void TheNumberGameWonInOrderEndsTheSkillAndLostItDamagesTheTruck()
    {
        using (var game = Player(",\"LevelState_3_9\":1,\"LevelState_4_9\":1"))
        {
            string[] skeleton = FromLevelSelect("click Level4-10", "click TaskStart", "wait 1", "click Play");
            // 88 rounds of 0.6 s outlast the boss's arrival and its number game. This run taps
            // Num1 to Num9 every round and the next taps none, so only the second loses a heart.
            string won = game.Play(Fight(skeleton, 88, Nums));
            Assert.Contains("Target4: ", won);
            Assert.DoesNotContain("NumTime: 失败", won);
            Assert.Equal("Heart3: 1.00", Last(won, "Heart3"));

            string lost = game.Play(Fight(skeleton, 88));
            Assert.Contains("NumTime: 失败", lost);
            Assert.Equal("Heart3: 0.00", Last(lost, "Heart3"));
        }
    }

    /// <summary>The swipe that matches an arrow turned by the index times 90 degrees: unturned it points down.</summary>
    static readonly string[] SwipeFor = { "swipe 320 400 320 200", "swipe 220 300 420 300", "swipe 320 200 320 400", "swipe 420 300 220 300" };

    static string[] Arrows(string screen) { return screen.Split('\n').Where(l => l.StartsWith("sprite Arrow")).ToArray(); }

    [Fact]
    public void TheSwipeGameLostDamagesTheTruckAndWonInTheArrowsDirectionsEndsTheSkill()
    {
        string[] zombie = FromLevelSelect("click Level5-10", "click TaskStart", "wait 1", "click Play");
        using (var game = Player(",\"LevelState_4_9\":1"))
        using (var again = Player(",\"LevelState_4_9\":1"))
        {
            string lost = game.Play(Fight(zombie, 88));
            Assert.Contains("ArrowTime: 0秒", lost);
            Assert.Equal("Heart3: 0.00", Last(lost, "Heart3"));

            string[] screens = Screens(lost);
            // The count of screens before the first one showing ArrowTime, plus one, is the round
            // count that stops the second game just as the arrows are up; the arrows there must
            // match the first game's.
            int round = screens.TakeWhile(s => !s.Contains("ArrowTime: ")).Count() + 1;
            string shown = screens[round - 1];
            // Each ArrowN sprite line's last field is read as degrees and divided by 90 to index
            // SwipeFor, so 180 picks SwipeFor[2]; an arrow with no line takes index 0.
            var swipes = Enumerable.Range(1, 4).Select(i => Arrows(shown).FirstOrDefault(l => l.StartsWith("sprite Arrow" + i + ": ")))
                .Select(l => SwipeFor[l == null ? 0 : int.Parse(l.Split(' ').Last()) / 90]);
            string won = again.Play(Fight(zombie, round).Concat(new[] { "wait 1" }).Concat(swipes).Concat(new[] { "wait 3", "show" }).ToArray());
            Assert.Equal(Arrows(shown), Arrows(Screens(won)[round - 1]));
            Assert.DoesNotContain("ArrowTime: 0秒", won);
            Assert.DoesNotContain("ArrowTime", Screens(won).Last());
            Assert.Equal("Heart3: 1.00", Last(won, "Heart3"));
        }
    }

    [Fact]
    public void ALevelTenBossComesBackWithTheHealthItKeptAndItsDeathResetsIt()
    {
        // A saved BossHlthParam of 0.01 brings the boss on with that fraction of its bar, so the
        // three throws below can end it; its death sets the saved value back to 1.
        using (var game = Player(",\"LevelState_0_9\":1,\"BossHlthParam\":0.01"))
        {
            string[] level = FromLevelSelect("click Level1-10", "click TaskStart", "wait 1", "click Play");
            string output = game.Play(Fight(level, 75).Concat(new[] { Throw, "wait 1", Throw, "wait 1", Throw, "wait 6", "show" }).ToArray());
            Assert.Contains("BossHealth: 0.01", output);
            Assert.DoesNotContain("BossHealth: 1.00", output);
            Assert.Equal("OverTaskText: 击败幽灵熊", Last(output, "OverTaskText"));
            Assert.Equal(1, game.Number("BossHlthParam"));
            Assert.Equal(1, (int)game.Number("numBossBearsSeen"));
        }
    }

    [Fact]
    public void TheDragonHealsItselfWhileItHovers()
    {
        using (var game = Player(",\"LevelState_5_9\":1,\"BossHlthParam\":0.5"))
        {
            string[] level = FromLevelSelect("click Level6-10", "click TaskStart", "wait 1", "click Play");
            // With the boss on at half health, 10 s more with no throws must leave the last
            // reading at 0.54 or above.
            string output = game.Play(Fight(level, 75).Concat(new[] { "wait 10", "show" }).ToArray());
            Assert.Contains("BossHealth: 0.50", output);
            Assert.True(double.Parse(Last(output, "BossHealth").Substring(12)) >= 0.54);
        }
    }
}
