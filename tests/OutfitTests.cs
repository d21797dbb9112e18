/*
 * Covers the level-select outfit teaser and the one-time "which level had you reached" dialog
 * through scripted runs. OutfitEngineTests runs in-process on the title scene instead. There it
 * calls the gift shop, skin selection and treasure draws directly and checks the inventory,
 * selection events and draw frequencies. The level-jump tests depend on the saved lvlsChkEd flag:
 * answering the dialog with an accepted level, or cancelling it, removes the flag so the dialog
 * does not return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Item = InventoryManager.ComsumableType;

public class OutfitTests
{
    /// <summary>
    /// Enters Level1-1, starts its task and waits two seconds, so every step given here runs on the
    /// chase scene.
    /// </summary>
    static string[] Run(params string[] then) { return GameRun.FromLevelSelect(new[] { "click Level1-1", "wait 0.2", "click TaskStart", "wait 2" }.Concat(then).ToArray()); }

    [Fact]
    public void TeaserShowsNextOutfitBoughtOutfitsAreWornAndTheLevelJumpSetsTheLevel()
    {
        using (var game = new GameRun())
        {
            // RoadWarrior is owned, and the flag and 12000 lifetime coins make the level dialog
            // appear.
            game.Seed("\"tntAllOut\":1,\"RoadWarriorBought\":1,\"lvlsChkEd\":1,\"LifetimeCoinsEarned\":12000");
            // Clicking outfit parts by name checks which ones exist as active objects. Owned ones
            // do, and the unowned LumberJack reports "nothing active". Typing 7 answers the
            // dialog.
            string run = game.Play(Run("show", "click Mohawk", "click LeftShoulder/RoadWarriorShoulderL", "click LumberJack", "click InputLevel", "type 7", "click InputDialogYes", "show"));
            // Splitting on the scene line puts the first show in shows[1] and the one after the
            // dialog in shows[2].
            string[] shows = run.Split("\nscene ");
            Assert.Contains("NextUnlockText: NEXT UNLOCK\nLEVEL 2", shows[1]);
            Assert.Contains("InputDialogText: Which level had you reached?", shows[1]);
            Assert.DoesNotContain("nothing active named Mohawk", run);
            Assert.DoesNotContain("nothing active named LeftShoulder", run);
            Assert.Contains("nothing active named LumberJack", run);
            Assert.DoesNotContain("InputDialogText", shows[2]);
            JsonObject prefs = game.Prefs();
            // The typed level is saved one lower, so 7 becomes Mission_Level 6 and is shown as
            // "Level 7" on the next visit. The dialog flag is removed.
            Assert.Equal(6, (int)prefs["Mission_Level"]);
            Assert.False(prefs.ContainsKey("lvlsChkEd"));

            string again = game.Play(Run("show"));
            Assert.Contains("PlayerLevel: Level 7", again);
            Assert.DoesNotContain("InputDialogText", again);
        }
    }

    [Fact]
    public void LevelJumpRefusesOutOfRangeAsksUntilCancelledAndOnlyOldLowRichPlayers()
    {
        using (var game = new GameRun())
        {
            game.Seed("\"tntAllOut\":1,\"lvlsChkEd\":1,\"LifetimeCoinsEarned\":12000");
            // A typed 400 is refused. The flag stays, the level stays 0, and the dialog therefore
            // returns on the next visit.
            game.Play(Run("click InputLevel", "type 400", "click InputDialogYes"));
            Assert.True(game.Prefs().ContainsKey("lvlsChkEd"));
            Assert.Equal(0, (int)game.Prefs()["Mission_Level"]);
            // Cancelling with No also removes the flag, so the third visit shows no dialog.
            string again = game.Play(Run("show", "click InputDialogNo"));
            Assert.Contains("InputDialogText", again);
            Assert.False(game.Prefs().ContainsKey("lvlsChkEd"));
            Assert.DoesNotContain("InputDialogText", game.Play(Run("show")));
        }
        using (var game = new GameRun())
        {
            // Marks every value of the OutfitName enum as bought, so the teaser has nothing left
            // to offer.
            string owned = string.Concat(Enum.GetNames(typeof(BearOutfits.OutfitName)).Select(n => ",\"" + n + "Bought\":1"));
            // With 10000 lifetime coins the dialog does not appear, while 12000 with the same flag
            // made it appear in the tests above.
            game.Seed("\"tntAllOut\":1,\"lvlsChkEd\":1,\"LifetimeCoinsEarned\":10000" + owned);
            string poor = game.Play(Run("show"));
            Assert.DoesNotContain("InputDialogText", poor);
            Assert.Contains("NextUnlockText: MORE COMING SOON", poor);
            // Seed here replaces the saved fields. A saved level of 25 keeps the dialog away even
            // with 12000 coins.
            game.Seed("\"tntAllOut\":1,\"lvlsChkEd\":1,\"LifetimeCoinsEarned\":12000,\"Mission_Level\":25");
            Assert.DoesNotContain("InputDialogText", game.Play(Run("show")));
        }
    }
}

/// <summary>Skins, the gift shop and the treasure table, reached through their own calls on the title scene built in-process.</summary>
[Collection("Engine")]
public class OutfitEngineTests
{
    /// <summary>
    /// Reads the live inventory singleton on each access.
    /// </summary>
    static InventoryManager Inv { get { return InventoryManager.instance; } }

    [Fact]
    public void GiftsFillTheInventorySkinsNeedTheirFragmentsAndTreasureFollowsItsOdds()
    {
        using var game = new GameRun().StartHere();
        List<GiftShopData> gifts = GiftShopDataManager.Instance.GiftShopList;
        int bucks = Inv.GetItemCount(Item.Bucks), nukes = Inv.GetItemCount(Item.Nukes);
        // Gift index 1 adds 50 Bucks and 2 Nukes. Both are compared against the counts read just
        // before.
        GiftShopDataManager.Instance.SendItemToPlayer(gifts[1]);
        Assert.Equal(bucks + 50, Inv.GetItemCount(Item.Bucks));
        Assert.Equal(nukes + 2, Inv.GetItemCount(Item.Nukes));

        SkinDataManager skins = SkinDataManager.Instance;
        // Skin_1 is selected at the start of this in-process run.
        Assert.Equal((int)GrenadeManager.GrenadeType.Skin_1, skins.CurrSelectSkin);
        int changes = 0;
        SkinDataManager.OnChangeDataItem counted = () => changes++;
        // The handler is attached to a static event, so it is removed in the finally block.
        // Otherwise it would keep counting in later tests of the Engine collection.
        SkinDataManager.OnChangeSelectItemEvent += counted;
        try
        {
            // Skin_3 already holds 5 fragments, enough for the price of 5 passed in. Skin_4 starts
            // short, fails again at 4 after adding 4, and succeeds at 5 after adding 1.
            // Reselecting the skin already chosen returns false.
            Assert.Equal(5, skins.GetSkinData(GrenadeManager.GrenadeType.Skin_3));
            Assert.False(skins.SetPlayerSelectSkin(GrenadeManager.GrenadeType.Skin_4, 5));
            Assert.True(skins.SetPlayerSelectSkin(GrenadeManager.GrenadeType.Skin_3, 5));
            Assert.False(skins.SetPlayerSelectSkin(GrenadeManager.GrenadeType.Skin_3, 5));
            skins.AddSkinData(GrenadeManager.GrenadeType.Skin_4, 4, 0);
            Assert.False(skins.SetPlayerSelectSkin(GrenadeManager.GrenadeType.Skin_4, 5));
            skins.AddSkinData(GrenadeManager.GrenadeType.Skin_4, 1, 0);
            Assert.True(skins.SetPlayerSelectSkin(GrenadeManager.GrenadeType.Skin_4, 5));
            // Only the two successful selections raised the event.
            Assert.Equal(2, changes);
            Assert.Equal(404, KeychainPrefs.GetInt("Player_SkinNumbers"));
        }
        finally
        {
            SkinDataManager.OnChangeSelectItemEvent -= counted;
        }

        var drawn = new Dictionary<int, int>();
        // 2000 draws are tallied by item id. Exactly six ids must appear.
        for (int i = 0; i < 2000; i++)
        {
            TreasureData t = TreasureDataManager.Instance.GetRandomItem();
            drawn[t.ItemId] = drawn.GetValueOrDefault(t.ItemId) + 1;
        }
        Assert.Equal(new[] { 1, 3, 5, 101, 102, 404 }, drawn.Keys.OrderBy(k => k));
        // The ranges bracket shares of the 2000 draws: 35 to 45 percent for 101, 15 to 25 percent
        // for 1, and 3 to 7 percent for 5.
        Assert.InRange(drawn[101], 700, 900);
        Assert.InRange(drawn[1], 300, 500);
        Assert.InRange(drawn[5], 60, 140);
    }
}
