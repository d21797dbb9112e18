/*
 * Tests the store in two ways. StoreTests writes a prices.txt into the run's data directory and
 * reads the printed screens. StoreEngineTests starts the engine in-process with StartHere and
 * calls StoreManager and InventoryManager directly. The in-process tests share the Engine
 * collection, so xUnit never runs them in parallel with each other. Before buying, they set
 * inventory counts through gift transactions, so the effect of a purchase can be checked as an
 * exact difference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Item = InventoryManager.ComsumableType;

public class StoreTests
{
    [Fact]
    public void ACachedPriceListIsReadBeforeTheShippedOne()
    {
        using (var game = new GameRun())
        {
            // An empty JSON array in the data directory is read instead of the shipped list and is
            // logged as a possible parse error.
            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), "[]");
            Assert.Contains("Error: Possible error parsing cloud prices file", game.Play("wait 0.1"));
        }
    }

    [Fact]
    public void SaleBadgesShowTheSectionsOnSaleAndTheStarterBundleOnOffer()
    {
        using (var game = new GameRun())
        {
            // Loads the shipped price list from the build output. The sale flags are flipped by
            // text replacement, so the exact substring must appear in this file.
            string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "JSON", "prices.txt"));
            // The script gives two screens: level select, then the battle one second after the
            // task starts.
            string[] toRound = GameRun.FromLevelSelect("show", "click Level1-1", "click TaskStart", "wait 1", "show");
            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), shipped.Replace("\"Bundles\":1,\"Weapons\":0", "\"Bundles\":0,\"Weapons\":1"));
            string[] sale = GameRun.Screens(game.Play(toRound));
            // The Bundles sale flag is off here, so the bundle badge on level select comes from
            // the starter bundle still on offer. The weapons badge shows on the battle screen.
            Assert.Contains("sprite SaleBundles: sale", sale[0]);
            Assert.Contains("sprite SaleWeapons: sale", sale[1]);

            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), shipped.Replace("\"Bundles\":1,\"Weapons\":0", "\"Bundles\":0,\"Weapons\":0"));
            // Prefs reads the current prefs as a JSON object. The changed object is written back
            // with Seed, which marks the starter bundle as taken.
            var prefs = game.Prefs();
            prefs["StarterBundle"] = 1;
            game.Seed(prefs.ToJsonString());
            string[] none = GameRun.Screens(game.Play(toRound));
            Assert.DoesNotContain("SaleBundles", none[0]);
            Assert.DoesNotContain("SaleWeapons", none[1]);
        }
    }
}

/// <summary>The catalogue, buying and the price list, on the title scene built in-process.</summary>
[Collection("Engine")]
public class StoreEngineTests
{
    static StoreManager Store { get { return StoreManager.instance; } }
    static InventoryManager Inv { get { return InventoryManager.instance; } }

    static void SetCount(Item type, int count)
    {
        // Adds the difference from the current count, which may be negative, so the count ends at
        // exactly the given value. For example, a current 30 and a target 10 add -20.
        Inv.AddItemCount(type, count - Inv.GetItemCount(type), InventoryManager.TransactionType.Gift);
    }

    [Fact]
    public void APaidDiamondPackGrantsItsDiamondsThroughThePaymentHelper()
    {
        using (new GameRun().StartHere())
        {
            // Loads level select and steps one frame so that its buttons exist before
            // GameObject.Find looks for them.
            Application.LoadLevel(SceneManager.LevelSelectScene);
            Engine.Step();
            int bucks = Inv.GetItemCount(Item.Bucks);
            // Billing answers "ok" only around these two clicks. The finally block sets it back to
            // "fail" even if a click throws.
            Billing.Answer = "ok";
            try
            {
                UICamera.Click(GameObject.Find("BtnDiamonds"));
                UICamera.Click(GameObject.Find("BuyDiamonds"));
            }
            finally
            {
                Billing.Answer = "fail";
            }
            // The diamond pack adds exactly 100 to the Bucks count.
            Assert.Equal(bucks + 100, Inv.GetItemCount(Item.Bucks));
        }
    }

    [Fact]
    public void TheAmmoPanelSlidesOutWhenClosedAndBackInForTheSameWeaponOrTheNextOne()
    {
        using var game = new GameRun().StartHere();
        Engine.LoadFirstScene(SceneManager.ChaseScene);
        Engine.RunSeconds(1f);
        BuyWeaponPanel panel = Hud.instance.leftBuyWeaponPanel;
        panel.Show(GrenadeManager.GrenadeType.TNTs, Item.TNTs, 0f, null);
        // After each Show or close, one second of engine time lets the slide finish before the
        // position or active state is read.
        Engine.RunSeconds(1f);
        UICamera.Click(Program.FindActive("LeftBuyPanelClose"));
        Engine.RunSeconds(1f);
        // Closing the panel leaves it inactive once it has slid out.
        Assert.False(panel.gameObject.activeSelf);

        panel.Show(GrenadeManager.GrenadeType.TNTs, Item.TNTs, 0f, null);
        Engine.RunSeconds(1f);
        Assert.Equal(panel.shownLocalPosition, panel.transform.localPosition);
        panel.Show(GrenadeManager.GrenadeType.Bombs, Item.Bombs, 0f, null);
        Engine.RunSeconds(1f);
        // Switching to bombs while the panel is shown puts the Bombs_1 price in the label and
        // leaves the panel in its shown position.
        Assert.Equal(Store.GetProduct("Bombs_1").GetCurrentPrice().ToString(), panel.buyCostLabel1.text);
        Assert.Equal(panel.shownLocalPosition, panel.transform.localPosition);
    }

    [Fact]
    public void AConsumableWithASecondItemTypeStoresBoth()
    {
        using var game = new GameRun().StartHere();
        Engine.LoadFirstScene(SceneManager.ChaseScene);
        Engine.Step();
        ConsumableItem tnt = (ConsumableItem)Store.GetProduct("TNTs_1");
        // Gives the TNT product a second item type, 2 Molotovs per purchase.
        tnt.consumableType2 = Item.Molotovs;
        tnt.numberOfConsumables2 = 2;
        int tnts = Inv.GetItemCount(Item.TNTs), molotovs = Inv.GetItemCount(Item.Molotovs);
        // Coins are set to exactly the price, so the purchase cannot fail for lack of coins.
        SetCount(Item.Coins, tnt.GetCurrentPrice());
        Store.purchaseItem(tnt, InventoryManager.PurchaseType.InGameCurrency);
        Assert.Equal(tnts + tnt.numberOfConsumables, Inv.GetItemCount(Item.TNTs));
        Assert.Equal(molotovs + 2, Inv.GetItemCount(Item.Molotovs));
    }

    [Fact]
    public void PriceListSetsPricesAndSales()
    {
        using var game = new GameRun().StartHere();
        // Every product in the fetched price list must exist in the catalogue with the same
        // regular price and currency. The product key serves as the failure message.
        foreach (KeyValuePair<string, FetchPrices.CloudProduct> price in FetchPrices.GetProdNameToPrice)
        {
            StoreItem item = Store.GetProduct(price.Key);
            Assert.True(item != null && item.regularPrice == price.Value.regPrice && item.currencyUsed == price.Value.currency, price.Key);
        }
        StoreItem starter = Store.GetProduct("StarterBundle");
        Assert.True(starter.isOnSale);
        Assert.Equal(starter.salePrice, starter.GetCurrentPrice());
        Assert.False(Store.GetProduct("WeaponBundle").isOnSale);
        Assert.False(Store.GetProduct("ResetCoinsDEBUG").isVisible);

        // Bucks are set to the sale price. Buying leaves 0, which shows the sale price was
        // charged, and afterwards the bundle can no longer be bought.
        SetCount(Item.Bucks, starter.GetCurrentPrice());
        Store.purchaseItem(starter, InventoryManager.PurchaseType.InGameCurrency);
        Assert.Equal(0, Inv.GetItemCount(Item.Bucks));
        Assert.False(starter.IsBuyable(-1));
    }
}
