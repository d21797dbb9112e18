/*
 * Checks weapon rules by seeding the chosen weapon and its count, throwing once with a single
 * swipe, and reading the kill counter on the last screen. Kills returns the GameRun through an out
 * parameter, so a test can read the remaining weapon count before disposing of it.
 */
using System.Linq;
using Xunit;

public class WeaponRulesTests
{
    static readonly string[] Round = GameRun.FromLevelSelect("click Level1-1", "click TaskStart", "wait 1", "click Play");

    /// <summary>Kills counted on the last screen after one swipe, with the weapon and its upgrade seeded.</summary>
    static string Kills(string prefs, string wait, string swipe, out GameRun game)
    {
        // The seeded text follows the tntAllOut member, so prefs supplies further "key":value
        // members separated by commas.
        game = new GameRun().Seed("\"tntAllOut\":1," + prefs);
        string[] screens = GameRun.Screens(game.Play(Round.Concat(new[] { wait, "swipe " + swipe, "wait 4", "show" }).ToArray()));
        string last = screens[screens.Length - 1];
        // Returns only the TaskInfo line of the last screen, for example "TaskInfo: 1/10".
        return last.Substring(last.IndexOf("TaskInfo: ")).Split('\n')[0];
    }

    [Fact]
    public void APlungerOnTheFaceKillsAtOnceWhileOnTheBodyItDoesNot()
    {
        GameRun game;
        // The same plunger throw ending at y 800 kills a bear, and one of the five plungers is
        // used up. Ending at y 600 kills none.
        Assert.Equal("TaskInfo: 1/10", Kills("\"lastWeapKey\":21,\"Plunger\":5", "wait 6.5", "320 100 320 800", out game));
        using (game) Assert.Equal(4, game.Number("Plunger"));
        Assert.Equal("TaskInfo: 0/10", Kills("\"lastWeapKey\":21,\"Plunger\":5", "wait 6.5", "320 100 320 600", out game));
        game.Dispose();
    }

    [Fact]
    public void ALevelledUpBlastReachesMoreBearsAndABombSplitsIntoKillingBomblets()
    {
        GameRun game;
        Assert.Equal("TaskInfo: 0/10", Kills("\"lastWeapKey\":3,\"TNTs\":5", "wait 4", "320 100 320 400", out game));
        game.Dispose();
        // With UpgradeKillsTNTs at 650, the same TNT throw now kills one bear.
        Assert.Equal("TaskInfo: 1/10", Kills("\"lastWeapKey\":3,\"TNTs\":5,\"UpgradeKillsTNTs\":650", "wait 4", "320 100 320 400", out game));
        using (game) Assert.Equal(104, game.Number("TNTs"));
        Assert.Equal("TaskInfo: 1/10", Kills("\"lastWeapKey\":2,\"Bombs\":5", "wait 3", "320 100 320 500", out game));
        using (game) Assert.Equal(4, game.Number("Bombs"));
    }
}
