/*
 * Covers smaller features through full game starts: the daily login reward after the opening
 * comic, the music and sound toggles, buying Egypt with diamonds, the TNT tutorial on the first
 * game, and the debug reset buttons. Most tests play, edit the saved data with Prefs and Seed, and
 * play again to see the change carried into the next start.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static GameRun;

public class ExtrasTests
{
    [Fact]
    public void LoginRewardOncePerDayAfterTheComic()
    {
        using (var game = new GameRun())
        {
            string first = game.Play(FromLevelSelect("show", "click SigeAnimation", "click SigeAnimation", "click SigeAnimation", "click SigeAnimation", "wait 0.2", "show"));
            // Text before the first show sits at index 0, so shows[1] is the screen before the
            // four SigeAnimation clicks and shows[2] the one after them.
            string[] shows = first.Split("scene LevelSelect");
            Assert.DoesNotContain("Day1Count", shows[1]);
            Assert.Contains("Coins: 0", shows[1]);
            Assert.Contains("Day1Tick: ✓", shows[2]);
            Assert.DoesNotContain("Day2Tick", shows[2]);
            Assert.Contains("Day7Count: 20", shows[2]);

            // A second start on the same day offers no reward panel.
            string again = game.Play(FromLevelSelect("wait 8.5", "show"));
            Assert.DoesNotContain("Day1Count", again);

            JsonObject prefs = game.Prefs();
            Assert.Equal(3, (int)prefs["Molotovs"]);
            Assert.Equal(2, (int)prefs["lastGetLoginRewardDay"]);
            // The claim is moved a day back and the day set to 7, so the next start pays day 7 and
            // wraps: the saved day becomes 1 and the loop count 2.
            prefs["lastGetLoginRewardTime"] = DateTime.Now.AddDays(-1).Ticks.ToString();
            prefs["lastGetLoginRewardDay"] = 7;
            game.Seed(prefs.ToJsonString());
            string seventh = game.Play(FromLevelSelect("wait 8.5", "show", "click LoginTaskClose", "show"));
            Assert.Contains("Diamonds: 20", seventh);
            Assert.Contains("Day6Tick: ✓", seventh);
            Assert.Contains("Day7Tick: ✓", seventh);
            Assert.DoesNotContain("Day1Count", seventh.Substring(seventh.LastIndexOf("\nscene ")));
            prefs = game.Prefs();
            Assert.Equal(1, (int)prefs["lastGetLoginRewardDay"]);
            Assert.Equal(2, (int)prefs["lastGetLoginRewardDayLoop"]);
        }
    }

    static string[] Chase(params string[] more) { return FromLevelSelect(new[] { "click Level1-1", "click TaskStart", "wait 2" }.Concat(more).ToArray()); }

    [Fact]
    public void MusicToggleTurnsMusicOffAndRemembersIt()
    {
        using (var game = new GameRun())
        {
            // The same commands run twice flip both toggles off and then on again; both are saved
            // as 0 after the first start, and music as 1 after the second.
            string[] toSettings = Chase("click Play", "wait 1", "click PauseButton", "wait 1", "click Settings", "wait 0.5", "click MusicToggle", "wait 0.2", "click SoundToggle");
            string first = game.Play(toSettings);
            Assert.Contains("Turn music off!", first);
            Assert.Contains("Turn sound off!", first);
            Assert.Equal(0, (int)game.Prefs()["MusicOnPref"]);
            Assert.Equal(0, (int)game.Prefs()["SoundOnPref"]);
            string second = game.Play(toSettings);
            Assert.Contains("Turn music back on!", second);
            Assert.Contains("Turn sound back on!", second);
            Assert.Equal(1, (int)game.Prefs()["MusicOnPref"]);
        }
    }

    [Fact]
    public void EgyptIsBoughtWithDiamondsAfterYesAndEntered()
    {
        using (var game = new GameRun())
        {
            string poor = game.Play(Chase("click WorldEgypt", "show", "click DialogYes", "show"));
            Assert.Contains("DialogText: Unlock Egypt Scene now for 99 rubies?", poor);
            Assert.Contains("EgyptPrice: 99", poor.Substring(poor.LastIndexOf("\nscene ")));
            // Without enough diamonds, Yes buys nothing and leaves no BGHT_EGYPT key.
            Assert.False(game.Prefs().ContainsKey("BGHT_EGYPT"));

            JsonObject prefs = game.Prefs();
            // Bucks is the saved diamond count: 120 less the price of 99 leaves the 21 shown after
            // buying.
            prefs["Bucks"] = 120;
            game.Seed(prefs.ToJsonString());
            string rich = game.Play(Chase("click WorldEgypt", "click DialogNo", "click WorldEgypt", "click DialogYes", "show", "click WorldEgypt", "wait 1", "show"));
            // No on the first dialog buys nothing and Yes on the second buys; the next WorldEgypt
            // click with a 1 s wait then shows a LevelSelect screen.
            string[] shows = rich.Split("\nscene ");
            Assert.DoesNotContain("EgyptPrice", shows[1]);
            Assert.StartsWith("LevelSelect", shows[2]);
            Assert.Contains("Diamonds: 21", shows[2]);
            Assert.Equal(1, (int)game.Prefs()["BGHT_EGYPT"]);
        }
    }

    [Fact]
    public void TntTutorialRunsOnTheFirstGameOnly()
    {
        using (var game = new GameRun())
        {
            // There is one show per tutorial step: step 0 appears only after the second 4 s wait,
            // and the weapon name shows with step 2 and is gone at step 3. The swipe after step 3
            // leaves 99 of the weapon and Heart3 no longer full.
            string first = game.Play(Chase("click Play", "wait 4", "show", "wait 4", "show", "click TutorialStep0Next", "show", "click TutorialStep1Next", "wait 1", "show",
                "click TutorialStep2Next", "wait 1", "show", "click TutorialStep3Next", "swipe 320 100 320 500", "wait 2", "show"));
            string[] shows = first.Split("\nscene ");
            Assert.DoesNotContain("TutorialStep0Text", shows[1]);
            Assert.Contains("TutorialStep0Text", shows[2]);
            Assert.Contains("TutorialStep1Text", shows[3]);
            Assert.DoesNotContain("TutorialStep0Text", shows[3]);
            Assert.Contains("WeaponName: TNT炸弹", shows[4]);
            Assert.Contains("TutorialStep2Text", shows[4]);
            Assert.Contains("Heart3: 1.00", shows[4]);
            Assert.Contains("TutorialStep3Text", shows[5]);
            Assert.DoesNotContain("WeaponName", shows[5]);
            Assert.DoesNotContain("TutorialStep", shows[6]);
            Assert.Contains("WeaponCount: 99", shows[6]);
            Assert.DoesNotContain("Heart3: 1.00", shows[6]);
            Assert.Equal(1, (int)game.Prefs()["tntAllOut"]);

            // With tntAllOut now saved, a later game shows no step even after 8 s.
            string second = game.Play(Chase("click Play", "wait 8", "show"));
            Assert.DoesNotContain("TutorialStep", second);
        }
    }

    [Fact]
    public void DebugButtonsResetCountsAndUpgradesOnlyAfterYes()
    {
        using (var game = new GameRun())
        {
            // One start writes the prefs file so it can be read and edited before seeding.
            game.Play(ToLevelSelect);
            JsonObject prefs = game.Prefs();
            prefs["Bucks"] = 30;
            prefs["Coins"] = 700;
            prefs["UpgradeKillsWrench"] = 12;
            game.Seed(prefs.ToJsonString());
            // Both resets are tried first with No, which keeps 700 coins on the HUD, then with
            // Yes; OK closes the options panel.
            string run = game.Play(Chase("click Options", "show", "click ResetCoins", "click DialogNo", "click ResetUpgrades", "click DialogNo", "show",
                "click ResetCoins", "click DialogYes", "click ResetUpgrades", "click DialogYes", "click OptionsPanelOk", "show"));
            string[] shows = run.Split("\nscene ");
            Assert.Contains("OptionsPanelTitle: Options", shows[1]);
            Assert.Contains("HudCoins: 700", shows[2]);
            Assert.Contains("HudCoins: 0", shows[3]);
            Assert.DoesNotContain("OptionsPanelTitle", shows[3]);
            prefs = game.Prefs();
            Assert.Equal(0, (int)prefs["Coins"]);
            Assert.Equal(0, (int)prefs["Bucks"]);
            Assert.Equal(0, (int)prefs["TNTs"]);
            // Resetting upgrades removes the upgrade key instead of writing 0.
            Assert.False(prefs.ContainsKey("UpgradeKillsWrench"));
        }
    }
}
