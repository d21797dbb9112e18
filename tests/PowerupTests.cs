/*
 * Tests the endless round's power-up buttons, the power and weapon pickers, the repair button and
 * the coin and diamond shops through scripted runs. Player seeds the stock and the tutorial flag.
 * Round then enters endless mode and taps Play, and each test appends clicks, waits and shows. The
 * checks read counts and prices from the split screen dumps and the saved numbers that game.Number
 * returns after the run.
 */
using System.Linq;
using Xunit;

/// <summary>The power-up buttons, the power and weapon pickers, the repair button and the HUD's shops, in an endless round.</summary>
public class PowerupTests
{
    /// <summary>
    /// Leaves half a second after Play, so the first appended step acts on a running round.
    /// </summary>
    static readonly string[] Round = GameRun.FromLevelSelect("click BtnEndless", "click EndlessStart", "wait 1", "click Play", "wait 0.5");

    /// <summary>A player past the TNT tutorial with the given saved stock.</summary>
    static GameRun Player(string stock)
    {
        // Seed returns the same GameRun, so the seeded game can go straight into a using block.
        return new GameRun().Seed("\"tntAllOut\":1," + stock);
    }

    /// <summary>
    /// Parses the number after the 7-character "Score: " prefix on the first such line. It throws
    /// if the dump has no score line.
    /// </summary>
    static int Score(string screen) { return int.Parse(screen.Split('\n').First(l => l.StartsWith("Score: ")).Substring(7)); }

    [Fact]
    public void TheNukeBlastsTheBearsAndTheRepairKitHealsTheTruckOncePerCooldown()
    {
        using (var game = Player("\"Nukes\":1,\"RepairKits\":2"))
        {
            // The first repair tap comes at full health. s[0] still shows two kits, and the later
            // heals show that only one kit was used in the whole run.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "click RepairKitPowerup", "wait 6", "show", "click NukePowerup", "wait 3", "show",
                "click RepairKitPowerup", "wait 0.6", "show", "click RepairKitPowerup", "wait 0.1", "show" }).ToArray()));
            Assert.Contains("RepairKitCount: 2", s[0]);
            Assert.Contains("NukeCount: 1", s[0]);
            Assert.Equal(0, Score(s[0]));
            Assert.True(Score(s[1]) > 0);
            // The newline keeps the check to a line that begins with NukeCount. After the only
            // nuke is spent, that line is gone while the blast has scored points.
            Assert.DoesNotContain("\nNukeCount", s[1]);
            Assert.Contains("Heart3: 0.", s[1]);
            // The truck was damaged after the nuke (Heart3 below 1), and the repair tap 0.6
            // seconds later brings Heart3 back to 1.00.
            Assert.Contains("Heart3: 1.00", s[2]);
            // The immediate second tap is what leaves RepairKitCount at 1.
            Assert.Contains("RepairKitCount: 1", s[3]);
            Assert.Equal(0, (int)game.Number("Nukes"));
            Assert.Equal(1, (int)game.Number("RepairKits"));
        }
    }

    [Fact]
    public void TheLastNukeStillStartsTheCooldownSoNukesBoughtRightAfterWaitForIt()
    {
        using (var game = Player("\"Nukes\":1,\"Coins\":500"))
        {
            // The last nuke is used, then a pack is bought through the power picker, bringing the
            // count to 3.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "click NukePowerup", "wait 1", "click RightToolbox", "wait 1", "click Power_Nuke",
                "click PowerBuy1", "click PowerClose", "wait 1", "show", "click NukePowerup", "wait 1", "show" }).ToArray()));
            Assert.Contains("NukeCount: 3", s[0]);
            // The count still reads 3 after tapping the button a second after closing the picker,
            // because the cooldown from the last nuke is still running.
            Assert.Contains("NukeCount: 3", s[1]);
            Assert.Equal(3, (int)game.Number("Nukes"));
        }
    }

    [Fact]
    public void ThePowerPickerBuysAmmoAndTurnsOnTheFenceAndTheSpecialMallet()
    {
        using (var game = Player("\"Bucks\":50,\"ElecFence\":1,\"Mallets\":2"))
        {
            // The picker opens on the repair kit. Buy1 spends 5 of the 50 Bucks (TopDiamondCount
            // 45). The fence and then the mallet are selected, filling the two indicators.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "click RightToolbox", "wait 1", "show", "click PowerBuy1", "wait 0.1", "show",
                "click Power_ElectFence", "click PowerSelect", "wait 1", "click RightToolbox", "wait 1", "click Power_Mallet", "click PowerSelect", "wait 1", "show",
                "wait 10", "show", "click LeftBear", "click RightBear", "wait 1", "show" }).ToArray()));
            Assert.Contains("PowerName: 医疗箱", s[0]);
            Assert.Contains("Power_ElectFenceCount: 1", s[0]);
            Assert.DoesNotContain("PowerSelectText", s[0]);
            Assert.Contains("Power_RepairKitCount: 1", s[1]);
            Assert.Contains("PowerSelectText: 选择", s[1]);
            Assert.Contains("TopDiamondCount: 45", s[1]);
            Assert.Contains("Indicator1Count: 1", s[2]);
            Assert.Contains("Indicator2Count: 2", s[2]);
            Assert.Contains("RepairKitCount: 1", s[2]);
            Assert.DoesNotContain("PowerName", s[2]);
            Assert.True(Score(s[3]) > 0);
            // Ten seconds later the fence's single charge has been spent, since saved ElecFence is
            // 0. The mallets move to the first indicator, and one bear tap takes them from 2 to 1.
            Assert.Contains("Indicator1Count: 2", s[3]);
            Assert.DoesNotContain("Indicator2Count", s[3]);
            Assert.Contains("Indicator1Count: 1", s[4]);
            Assert.Equal(1, (int)game.Number("malFen"));
            Assert.Equal(1, (int)game.Number("malEqu"));
            Assert.Equal(0, (int)game.Number("ElecFence"));
            Assert.Equal(1, (int)game.Number("Mallets"));
        }
    }

    [Fact]
    public void TheWeaponPickerSelectsBuysAndUpgradesAndTheLevelIsKept()
    {
        using (var game = Player("\"Coins\":1000,\"Bucks\":15"))
        {
            // Molotov costs 200 of 1000 coins (HudCoins 800) and gives 13. The first upgrade costs
            // 10 of 15 diamonds and raises the next price to 20. With only 5 diamonds left, the
            // second upgrade tap opens the diamond shop.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "click LeftToolbox", "wait 1", "show", "click Weapon_Molotov", "click WeaponBuy1", "wait 0.1", "show",
                "click UpgradeButton", "wait 2", "show", "click UpgradeButton", "wait 0.1", "show", "click DiamondClose", "click WeaponSelect", "wait 1", "show" }).ToArray()));
            Assert.Contains("WeaponName: TNT炸弹", s[0]);
            Assert.Contains("UpgradePrice: 10", s[0]);
            Assert.Contains("WeaponName: BBQ燃烧瓶", s[1]);
            Assert.Contains("HudCoins: 800", s[1]);
            Assert.Contains("Weapon_MolotovCount: 13", s[1]);
            Assert.Contains("UpgradePrice: 20", s[2]);
            Assert.Contains("TopDiamondCount: 5", s[2]);
            Assert.Contains("DiamondCloseText", s[3]);
            Assert.Contains("WeaponCount: 13", s[4]);
            Assert.DoesNotContain("WeaponName", s[4]);
            // Selecting the molotov saves lastWeapKey 1. The next round's picker opens on it,
            // still at the raised upgrade price.
            Assert.Equal(1, (int)game.Number("lastWeapKey"));

            string again = game.Play(Round.Concat(new[] { "click LeftToolbox", "wait 1", "show" }).ToArray());
            Assert.Contains("WeaponName: BBQ燃烧瓶", again);
            Assert.Contains("UpgradePrice: 20", again);
        }
    }

    [Fact]
    public void TheRepairButtonBuysARepairWithCoinsAndHeals()
    {
        using (var game = Player("\"Coins\":500"))
        {
            // Ten seconds of driving damage the truck. The first repair heals it and takes 300 of
            // 500 coins. A second tap three seconds later leaves coins at 200.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "wait 10", "show", "click RepairTruck", "wait 0.1", "show", "wait 3", "click RepairTruck", "wait 0.1", "show" }).ToArray()));
            Assert.Contains("Heart3: 0.", s[0]);
            Assert.Contains("Heart3: 1.00", s[1]);
            Assert.Contains("HudCoins: 200", s[1]);
            Assert.Contains("HudCoins: 200", s[2]);
        }
    }

    [Fact]
    public void TopLevelLockedAndEmptyWeaponsOneShopAtATimeAndIndicatorsSwitchOff()
    {
        using (var game = Player("\"Bucks\":60,\"UpgradeKillsTNTs\":600,\"ElecFence\":3"))
        {
            // The TNT upgrade at price 50 leaves 10 of 60 diamonds and saves UpgradeKillsTNTs as
            // 650 instead of 600. After it, no Upgrade text shows at all.
            string[] s = GameRun.Screens(game.Play(Round.Concat(new[] { "click LeftToolbox", "wait 1", "show", "click UpgradeButton", "wait 2", "show",
                "click Weapon_Darts", "show", "click Weapon_Wrench", "click WeaponBuy1", "show", "click BuyCoins10", "click BuyCoins10", "show", "click DiamondClose", "click WeaponClose", "wait 1",
                "click RightToolbox", "wait 1", "click Power_ElectFence", "click PowerSelect", "wait 1", "show", "click Indicator1Powerup", "wait 0.1", "show" }).ToArray()));
            Assert.Contains("UpgradePrice: 50", s[0]);
            Assert.DoesNotContain("Upgrade", s[1]);
            Assert.Contains("TopDiamondCount: 10", s[1]);
            Assert.Equal(650, (int)game.Number("UpgradeKillsTNTs"));
            Assert.Contains("WeaponName: 美梦针头", s[2]);
            // Darts show no buy cost. Buying the 100-coin wrench without coins opens the coin
            // shop, and the select button stays hidden.
            Assert.DoesNotContain("WeaponBuy1Cost", s[2]);
            Assert.Contains("WeaponBuy1Cost: 100", s[3]);
            Assert.DoesNotContain("WeaponSelectText", s[3]);
            Assert.Contains("CoinCloseText", s[3]);
            // The first BuyCoins10 spends the last 10 diamonds, bringing coins to 1000. The
            // second, with none left, opens the diamond shop and closes the coin shop, so only one
            // shop is open.
            Assert.Contains("DiamondCloseText", s[4]);
            Assert.DoesNotContain("CoinCloseText", s[4]);
            Assert.Contains("HudCoins: 1000", s[4]);
            Assert.Contains("TopDiamondCount: 0", s[4]);
            Assert.Contains("Indicator1Count: 3", s[5]);
            // Tapping the fence indicator switches it off: the indicator disappears and malFen is
            // saved as 0. The three saved fences remain.
            Assert.DoesNotContain("Indicator1Count", s[6]);
            Assert.Equal(0, (int)game.Number("malFen"));
            Assert.Equal(3, (int)game.Number("ElecFence"));
        }
    }
}
