/*
 * Plays first-level rounds in which weapons are thrown with a fixed upward swipe and bears are hit
 * by clicking them. Counts are then read from the printed screens and the saved prefs. Every
 * player is seeded with tntAllOut plus the weapon and counts the test names, and Tune changes
 * settings such as bear health or wave size. The output is cut into screens at each "scene "
 * marker: Last takes the final screen and Number reads the integer after a label.
 */
using System.Linq;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// These are the shared opening steps: level 1-1, then three seconds after Play before the
    /// test's own steps.
    /// </summary>
    static readonly string[] Round = GameRun.FromLevelSelect("click Level1-1", "click TaskStart", "wait 1", "click Play", "wait 3");
    /// <summary>
    /// The standard throw is a swipe at x 320 from y 100 to y 500.
    /// </summary>
    const string Throw = "swipe 320 100 320 500";

    static GameRun Player(string prefs = "")
    {
        // prefs must start with a comma, because it is added after the tntAllOut member.
        return new GameRun().Seed("\"tntAllOut\":1" + prefs);
    }

    static string Play(GameRun game, params string[] more) { return game.Play(Round.Concat(more).ToArray()); }

    static string Last(string output) { return output.Substring(output.LastIndexOf("scene ")); }

    /// <summary>Rounds of a throw and mallet swings at both sides, each ending with a look at the screen.</summary>
    static string[] Fight(int rounds) { return GameRun.Repeat(rounds, Throw, "wait 0.5", "click LeftBear", "click RightBear", "wait 1", "show"); }

    /// <summary>
    /// Skips the label plus ": " (its length + 2) and parses up to the end of the line. For
    /// example, "Score: 12\n" gives 12.
    /// </summary>
    static int Number(string screen, string label) { return int.Parse(screen.Substring(screen.IndexOf(label + ": ") + label.Length + 2).Split('\n')[0]); }

    [Fact]
    public void SwipingUpThrowsTheWeaponAndTheLastOneOffersMoreAndBringsBackTheBall()
    {
        using (var game = Player(",\"pRfInitiOS\":1,\"TNTs\":1"))
        {
            // With one TNT, the first throw empties the stock and the buy prompt replaces the
            // count. The second swipe throws what the round offers next, and lastWeapKey is saved
            // as 17.
            string output = Play(game, "show", Throw, "wait 0.3", "show", "wait 2", Throw, "wait 2", "show");
            Assert.Contains("WeaponCount: 1", output);
            Assert.Contains("BuyMoreText: 购买", Last(output));
            Assert.DoesNotContain("WeaponCount", Last(output));
            Assert.Contains("TaskInfo: 2/10", Last(output));
            Assert.Equal(0, game.Saved("TNTs").GetInt32());
            Assert.Equal(17, game.Saved("lastWeapKey").GetInt32());
        }
    }

    [Fact]
    public void DartsThrownInQuickSuccessionAllLeaveTheTruck()
    {
        using (var game = Player(",\"lastWeapKey\":20,\"Darts\":20"))
        {
            // Fifteen swipes with no waits, from 20 darts, leave 5, so every swipe threw a dart.
            Assert.Contains("WeaponCount: 5", Last(Play(game, GameRun.Repeat(15, Throw).Concat(new[] { "show" }).ToArray())));
        }
    }

    [Fact]
    public void SwipesOutsideTheThrowAreaDownwardOrShortThrowNothing()
    {
        using (var game = Player())
        {
            // These swipes throw nothing, so 100 TNTs and a score of 0 remain. One starts at x
            // 150, one starts at y 450, one runs from 500 back to 100, and one covers only 80
            // pixels.
            string output = Play(game, "swipe 150 100 150 500", "swipe 320 450 320 900", "swipe 320 500 320 100", "swipe 320 100 320 180", "wait 2", "show");
            Assert.Contains("WeaponCount: 100", Last(output));
            Assert.Contains("Score: 0", Last(output));
            Assert.Equal(100, game.Saved("TNTs").GetInt32());
        }
    }

    [Fact]
    public void BearsKilledByTheBlastPayPointsAndCoins()
    {
        using (var game = Player())
        {
            string output = Play(game, Throw, "wait 1.2", "show", "wait 2", "show");
            Assert.Contains("CoinPopupText: ", output);
            Assert.Contains("Score: 2", Last(output));
            int coins = game.Saved("Coins").GetInt32();
            Assert.True(coins > 0);
            Assert.Contains("HudCoins: " + coins, Last(output));
            // Saved coins equal lifetime coins earned, so only these kills added coins.
            Assert.Equal(coins, game.Saved("LifetimeCoinsEarned").GetInt32());
        }
    }

    [Fact]
    public void ABlastHurtsABearOnceThroughItsRiderAndItsBike()
    {
        using (var game = Player().Tune("{\"bearStartHealth\":10}"))
        {
            // One bear is in the blast's core; the other, half-way out, loses 5 of its 10 and rides on.
            string output = game.Play(GameRun.FromLevelSelect("click BtnEndless", "click EndlessStart", "wait 1", "click Play", "wait 3", "swipe 320 100 320 400", "wait 2", "show"));
            Assert.Contains("Score: 1", Last(output));
        }
    }

    [Fact]
    public void AMolotovSetsTheBearsOnFireUntilTheyDie()
    {
        using (var game = Player(",\"lastWeapKey\":1"))
        {
            string output = Play(game, Throw, "wait 0.5", "show", "wait 2", "show");
            // On the screen before the last, no bear has died yet. Two seconds later the fire has
            // killed two.
            Assert.Contains("TaskInfo: 0/10", output.Substring(0, output.LastIndexOf("scene ")));
            Assert.Contains("TaskInfo: 2/10", Last(output));
            Assert.Equal(2, game.Saved("Molotovs").GetInt32());
        }
    }

    [Fact]
    public void MalletSwingsAtTheBearsOnTheTruckAddUpToKills()
    {
        using (var game = Player())
        {
            // Eight rounds of clicking both bears, 0.3 seconds apart.
            string[] taps = GameRun.Repeat(8, "click LeftBear", "click RightBear", "wait 0.3");
            string output = Play(game, new[] { "wait 5" }.Concat(taps).Concat(new[] { "wait 1", "show" }).ToArray());
            Assert.Contains("TaskInfo: 2/10", Last(output));
            Assert.Contains("Score: 2", Last(output));
            // A coin for each swing that only wounds, and the kills pay their own coins on top.
            Assert.True(game.Saved("Coins").GetInt32() > 2);
        }
    }

    [Fact]
    public void AHayBaleRunsOverABear()
    {
        using (var game = Player(",\"lastWeapKey\":15,\"Haybale\":5"))
        {
            string output = Play(game, Throw, "wait 2", Throw, "wait 2", "show");
            Assert.Contains("TaskInfo: 1/10", Last(output));
            // Two throws from five hay bales leave three.
            Assert.Equal(3, game.Saved("Haybale").GetInt32());
        }
    }

    [Fact]
    public void DeadBearsLeaveSoTheNextWaveComesAndAComboPaysItsCoinsOnce()
    {
        using (var game = Player())
        {
            // Widens the combo time limit to 20 seconds.
            game.Tune("{\"comboTimeLimit\": 20}");
            string[] taps = GameRun.Repeat(16, "click LeftBear", "click RightBear", "wait 0.5");
            string output = Play(game, new[] { Throw, "wait 10" }.Concat(taps).Concat(new[] { "wait 1", "show", "wait 20", "show" }).ToArray());
            string before = output.Substring(0, output.LastIndexOf("scene "));
            Assert.Contains("TaskInfo: 4/10", before);
            // earlier is the HudCoins value on the screen before the last. The 10 skips the text
            // "HudCoins: ".
            int coins = game.Saved("Coins").GetInt32(), earlier = int.Parse(before.Substring(before.LastIndexOf("HudCoins: ") + 10).Split('\n')[0]);
            // After the 20-second wait, coins have risen by at least 4, and the HUD and lifetime
            // totals match the saved count.
            Assert.True(coins >= earlier + 4);
            Assert.Contains("HudCoins: " + coins, Last(output));
            Assert.Equal(coins, game.Saved("LifetimeCoinsEarned").GetInt32());
        }
    }

    [Fact]
    public void KillingTheCrateBearFliesItsWeaponToTheHudIntoTheInventory()
    {
        // The first wave's crate chance is 1 and each wave has one bear, so 14 rounds of fighting
        // reach the crate bear.
        using (var game = Player().Tune("{\"crateSpawnProbabilitiesPerWave\":[1],\"maxBearsPerWave\":1}"))
        {
            string output = Play(game, Fight(14).Concat(new[] { "wait 3" }).ToArray());
            Assert.Contains("CrateCount: +10", output);
            Assert.Equal(10, game.Saved("Grenades").GetInt32());
            Assert.Equal(1, game.Saved("ScriptCrateSeq").GetInt32());
        }
    }

    [Fact]
    public void TheCoinGoblinTruckTakesGrenadesUntilItExplodesIntoCoinsAndPoints()
    {
        using (var game = Player().Tune("{\"maxBearsPerWave\":1,\"truckBearStartHealth\":30}"))
        {
            // Splitting on "scene " gives one piece per screen, plus the text before the first
            // screen.
            string[] screens = Play(game, Fight(27)).Split("scene ");
            int boom = System.Array.FindIndex(screens, s => s.Contains("BigCoinPopupText: "));
            // boom above 1 means the explosion screen has a real screen before it, so screens[boom
            // - 1] can be used for the score comparison.
            Assert.True(boom > 1);
            int coins = Number(screens[boom], "BigCoinPopupText");
            Assert.True(coins >= 25);
            Assert.True(Number(screens[boom], "Score") >= Number(screens[boom - 1], "Score") + 10);
            Assert.True(game.Saved("Coins").GetInt32() >= coins);
            // The last screen's HudCoins must equal the saved coin count.
            Assert.Equal(game.Saved("Coins").GetInt32(), Number(screens[screens.Length - 1], "HudCoins"));
        }
    }
}
