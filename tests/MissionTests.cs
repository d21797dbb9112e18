/*
 * Tests the mission system by scripting whole runs from the level-select screen and then reading
 * the screen dumps and the saved values. Each test seeds saved JSON fields with Seed and plays a
 * list of steps. It then checks the text captured at each "show" and the values that Saved returns
 * afterwards. The steps for entering Level1-1 are shared, so every run reaches the chase scene the
 * same way before its own steps begin. A second Play on the same GameRun starts again from the
 * values the first run saved, which is how persistence is checked.
 */
using System.Linq;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Opens Level1-1 and starts its task. Every scripted run in this class begins with these
    /// steps.
    /// </summary>
    static readonly string[] Enter = GameRun.FromLevelSelect("click Level1-1", "wait 0.2", "click TaskStart");

    /// <summary>
    /// Puts the shared entry steps first and the test's own steps after them, in the order given.
    /// </summary>
    static string[] Run(params string[] then) { return Enter.Concat(then).ToArray(); }

    /// <summary>
    /// The ten easy missions, each with the amount that finishes it. EasyDone uses these pairs to
    /// build "finished" flags and progress amounts.
    /// </summary>
    static readonly (string key, int goal)[] Easy = { ("Score25SingleEasy", 25), ("HitBear10EasySingle", 10), ("FinishedGames1EasySingle", 1), ("DestroyTruck1EasySingle", 1),
        ("HitCrate1EasyLifetime", 1), ("UseTNT", 3), ("CollectCoins100EasySingle", 100), ("CriticalHit1EasySingle", 1), ("Travel500EasySingle", 500), ("Live30EasySingle", 30) };

    /// <summary>Saved data with the given slots, the starters handed out and every easy mission but the one named finished in earlier games.</summary>
    static string EasyDone(string unfinished, string slots)
    {
        // Builds JSON fields without braces, as Seed receives them. Every key gets a
        // Hardcoded_Complete flag. Every key except the unfinished one also gets a CurAmt equal to
        // its goal, so null leaves all ten at their goals. For example, EasyDone("UseTNT", s)
        // writes ten flags and nine amounts, such as Mission_Travel500EasySingle_CurAmt 500, and
        // none for UseTNT. The slots text must not be empty, because the comma before it is fixed
        // and an empty value would leave two commas in a row.
        return "\"tntAllOut\":1,\"Hardcoded_Complete_UseNuke\":1," + slots + string.Concat(Easy.Select(m => ",\"Hardcoded_Complete_" + m.key + "\":1"))
            + string.Concat(Easy.Where(m => m.key != unfinished).Select(m => ",\"Mission_" + m.key + "_CurAmt\":" + m.goal));
    }

    [Fact]
    public void StarterSlotsProgressFromBroadcastsAndAFinishedOneIsReplacedThoughPlayIsTappedAtOnce()
    {
        using (var game = new GameRun())
        {
            // Seeding only the tutorial flag leaves no mission fields, so the starter missions
            // fill the three slots.
            game.Seed("\"tntAllOut\":1");
            // Play is tapped one second after returning to the chase scene, which is why the later
            // check looks for the coroutine error.
            string first = game.Play(Run("wait 2", "show", "click Play", "wait 30", "show", "click BackToLevels", "wait 1",
                "click Level1-1", "wait 0.2", "click TaskStart", "wait 1", "click Play", "wait 3"));
            // Each show writes a scene line, so shows[1] and shows[2] hold the first and second
            // dumps. The 30-second wait between them lets the first game end.
            string[] shows = first.Split("scene ChaseScene");
            Assert.Contains("Mission1Text: Score 25 points in one game", shows[1]);
            Assert.Contains("Mission2Text: Knock out 10 bears in one game", shows[1]);
            Assert.Contains("Mission3Text: Finish a game", shows[1]);
            Assert.Contains("BannerText: Finish a game", shows[2]);
            Assert.DoesNotContain("Coroutine couldn't be started", first);
            // Finishing the one-game starter yields one XP and replaces slot 3 with the truck
            // mission, which the next run then displays.
            Assert.Equal(1, game.Saved("Mission_XP").GetInt32());
            Assert.Equal("DestroyTruck1EasySingle", game.Saved("Mission_Slot3").GetString());

            string second = game.Play(Run("wait 1", "show"));
            Assert.Contains("Mission2Text: Knock out 10 bears in one game", second);
            Assert.Contains("Mission3Text: Wreck an enemy truck in one game", second);
        }
    }

    [Fact]
    public void LevelUpShowsRewardAndOutfitAndTheNextMissionAndUnlockAreUpdatedAfterOk()
    {
        using (var game = new GameRun())
        {
            // Slots 1 and 2 are already at their goals (25/25 and 500/500) and XP is 14. Those two
            // completions push the player over a level, with BikerBought already owned.
            game.Seed("\"tntAllOut\":1,\"BikerBought\":1,\"Mission_Level\":1,\"Mission_XP\":14,\"Mission_Slot1\":\"Score25SingleEasy\",\"Mission_Score25SingleEasy_CurAmt\":25," +
                "\"Mission_Slot2\":\"Travel500EasySingle\",\"Mission_Travel500EasySingle_CurAmt\":500,\"Mission_Slot3\":\"HitBear10EasySingle\"," +
                "\"Hardcoded_Complete_Score25SingleEasy\":1,\"Hardcoded_Complete_HitBear10EasySingle\":1,\"Hardcoded_Complete_FinishedGames1EasySingle\":1");
            // The dump before LevelUpOk shows the reward panel. The dump after it shows the
            // updated level, missions and unlock text.
            string[] shows = game.Play(Run("wait 4", "show", "click LevelUpOk", "wait 3", "show")).Split("scene ChaseScene");
            Assert.Contains("LevelUpText: You have reached level 3!", shows[1]);
            Assert.Contains("LevelUpCoins: 100", shows[1]);
            Assert.Contains("LevelUpUnlocked: +", shows[1]);
            Assert.DoesNotContain("LevelUpText", shows[2]);
            Assert.Contains("PlayerLevel: Level 3", shows[2]);
            Assert.Contains("Mission2Text: Fire a missile", shows[2]);
            Assert.Contains("NextUnlockText: NEXT UNLOCK\nLEVEL 4", shows[2]);
            // The displayed level is one more than the saved Mission_Level: saved 2 shows "Level
            // 3". The same offset explains "Level 9" from saved 8, and "Level 1" from saved 0 in
            // the reset test.
            Assert.Equal(2, game.Saved("Mission_Level").GetInt32());
            Assert.Equal(1, game.Saved("Mission_XP").GetInt32());
            Assert.Equal(1, game.Saved("PirateBought").GetInt32());

            // A fresh Play confirms that the new level was saved and not only shown.
            Assert.Contains("PlayerLevel: Level 3", game.Play(Run("wait 1", "show")));
        }
    }

    [Fact]
    public void AnEmptiedPoolIsRecycledWithoutResettingAnotherSlotOrLeavingTheMissionThatHeldTheSlotRunning()
    {
        using (var game = new GameRun())
        {
            // All easy missions are flagged done and at their goals, and slots 1 and 2 hold two of
            // them. The saved XP of 2 after the run shows that each of the two slot missions
            // counted once.
            game.Seed(EasyDone(null, "\"Mission_Slot1\":\"Travel500EasySingle\",\"Mission_Slot2\":\"Live30EasySingle\",\"Mission_Slot3\":\"Score300MediumSingle\""));
            game.Play(Run("wait 8"));
            Assert.Equal(2, game.Saved("Mission_XP").GetInt32());
        }
        using (var game = new GameRun())
        {
            // FinishedGames1EasySingle is left without an amount, yet no slot holds it. The banner
            // check confirms that a failed game does not complete it.
            game.Seed(EasyDone("FinishedGames1EasySingle", "\"Mission_Level\":7,\"Mission_Slot1\":\"Travel500EasySingle\"," +
                "\"Mission_Slot2\":\"Score300MediumSingle\",\"Mission_Slot3\":\"FinishedGames10HardLifetime\""));
            string output = game.Play(Run("wait 5", "click Play", "wait 30", "show"));
            Assert.Contains("sprite GameOverText: fail", output);
            Assert.DoesNotContain("BannerText: Finish a game", output);
        }
    }

    [Fact]
    public void PerGameMissionsRestartAtPlayLifetimeOnesKeepTheirAmount()
    {
        using (var game = new GameRun())
        {
            // Two per-game missions sit at 300 and 100, and one lifetime mission sits at 200.
            game.Seed("\"tntAllOut\":1,\"Mission_Slot1\":\"Travel500EasySingle\",\"Mission_Travel500EasySingle_CurAmt\":300," +
                "\"Mission_Slot2\":\"CollectCoins500MediumLifetime\",\"Mission_CollectCoins500MediumLifetime_CurAmt\":200," +
                "\"Mission_Slot3\":\"Score300MediumSingle\",\"Mission_Score300MediumSingle_CurAmt\":100");
            // The round is left through the pause panel after about two seconds of driving.
            string first = game.Play(Run("wait 1", "click Play", "wait 2", "show", "click PauseButton", "wait 0.3", "click Exit", "wait 1"));
            Assert.Contains("TaskInfo: 0/10", first);
            int travelled = game.Saved("Mission_Travel500EasySingle_CurAmt").GetInt32();
            // The per-game travel amount restarted at Play, so it holds only this round's
            // distance: between 25 and 100, not 300 plus that. The lifetime coins stay at 200, and
            // the per-game score drops to 0.
            Assert.InRange(travelled, 25, 100);
            Assert.Equal(200, game.Saved("Mission_CollectCoins500MediumLifetime_CurAmt").GetInt32());
            Assert.Equal(0, game.Saved("Mission_Score300MediumSingle_CurAmt").GetInt32());

            string second = game.Play(Run("wait 1", "show"));
            // The next visit shows exactly the saved amounts over each mission's goal.
            Assert.Contains("Mission1Progress: " + travelled + "/500", second);
            Assert.Contains("Mission2Progress: 200/500", second);
            Assert.Contains("Mission3Progress: 0/300", second);
        }
    }

    [Fact]
    public void ResetAndNewMissionButtons()
    {
        using (var game = new GameRun())
        {
            // The player is at saved level 8 with progress in slots 1 and 2. Two starters are
            // flagged complete.
            game.Seed("\"tntAllOut\":1,\"Mission_Level\":8,\"Mission_XP\":4,\"Mission_Slot1\":\"Travel500EasySingle\",\"Mission_Travel500EasySingle_CurAmt\":300," +
                "\"Mission_Slot2\":\"CollectCoins500MediumLifetime\",\"Mission_CollectCoins500MediumLifetime_CurAmt\":200," +
                "\"Mission_Slot3\":\"HitBear10EasySingle\",\"Hardcoded_Complete_Score25SingleEasy\":1,\"Hardcoded_Complete_HitBear10EasySingle\":1");
            // Five shows split into shows[1] to shows[5]. They come after: reset current, new
            // missions, the reset-all dialog, answering No, and confirming Yes.
            string[] shows = game.Play(Run("wait 3", "click ResetCurrentMissions", "wait 0.1", "show",
                "click NewMissions", "wait 0.1", "show", "click ResetAllMissions", "wait 0.1", "show", "click DialogNo", "wait 0.1", "show",
                "click ResetAllMissions", "click DialogYes", "wait 0.1", "show")).Split("scene ChaseScene");
            Assert.Contains("Mission1Progress: 0/500", shows[1]);
            Assert.Contains("Mission2Progress: 0/500", shows[1]);
            string[] hard = { "Score 1000 points in one game", "Wreck 3 enemy trucks", "Get 3 kill streaks of 5 in one game", "Drive 3000 m in one game",
                "Survive 2 minutes in one game", "Finish 10 games", "Knock out 10 bears with missiles" };
            // Takes the slot 3 description by cutting the 14-character "Mission3Text: " prefix,
            // then requires it to be one of the listed hard missions.
            Assert.Contains(shows[2].Split('\n').First(l => l.StartsWith("Mission3Text: ")).Substring(14), hard);
            Assert.Contains("DialogTitle: Reset everything?", shows[3]);
            Assert.Contains("PlayerLevel: Level 9", shows[4]);
            Assert.DoesNotContain("DialogTitle", shows[4]);
            Assert.Contains("Mission1Text: Score 25 points in one game", shows[5]);
            Assert.Contains("Mission3Text: Finish a game", shows[5]);
            Assert.Contains("PlayerLevel: Level 1", shows[5]);
            // Confirming reset-all brings the starter missions back and zeroes both the saved
            // level and XP.
            Assert.Equal(0, game.Saved("Mission_Level").GetInt32());
            Assert.Equal(0, game.Saved("Mission_XP").GetInt32());
        }
    }

    [Fact]
    public void AKillStreakOfThreeOrMoreCountsForTheSpreeMission()
    {
        using (var game = new GameRun())
        {
            // The combo time limit is tuned up to 20 seconds, and slot 1 holds the spree mission
            // with goal 2.
            game.Seed("\"tntAllOut\":1,\"Mission_Slot1\":\"Spree3MediumSingle\"").Tune("{\"comboTimeLimit\": 20}");
            // Sixteen rounds of tapping a bear on each side, half a second apart, build one kill
            // streak.
            string[] taps = GameRun.Repeat(16, "click LeftBear", "click RightBear", "wait 0.5");
            // The 21-second wait outlasts the 20-second combo limit before the round is left and
            // re-entered.
            string output = game.Play(Run(new[] { "wait 1", "click Play", "wait 3", "swipe 320 100 320 500", "wait 10" }.Concat(taps)
                .Concat(new[] { "wait 21", "click PauseButton", "wait 0.3", "click Exit", "wait 1", "click Level1-1", "wait 0.2", "click TaskStart", "wait 1", "show" }).ToArray()));
            Assert.Equal(1, game.Saved("Mission_Spree3MediumSingle_CurAmt").GetInt32());
            // Only the last dump, taken after re-entering, is checked. It shows one streak counted
            // toward the goal of 2.
            Assert.Contains("Mission1Progress: 1/2", GameRun.Screens(output).Last());
        }
    }
}
