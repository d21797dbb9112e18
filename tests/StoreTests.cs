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
    public void FirstStartGrantsAreSavedUnderEnumNamesOnce()
    {
        using (var game = new GameRun())
        {
            string first = game.Play("wait 0.3");
            Assert.Contains("DCItem.get item=获得TNT炸弹 type=金币 count=100 reason=第一次登录", first);
            Assert.DoesNotContain("price", first);
            Assert.Equal(100, (int)game.Number("TNTs"));
            Assert.Equal(20, (int)game.Number("Tili"));

            game.Seed(File.ReadAllText(game.PrefsFile).Replace("\"TNTs\":100", "\"TNTs\":7").Replace("\"Tili\":20", "\"Tili\":3"));
            string second = game.Play("wait 1.1", "click TapToStart", "wait 0.5", "show", "click Level1-1", "wait 0.2", "click TaskStart", "wait 0.5", "show");
            Assert.DoesNotContain("第一次登录", second);
            Assert.DoesNotContain("StoreManager", second);
            Assert.Contains("Tili: 3/20", second);
            Assert.Contains("WeaponCount: 7", second);
        }
    }

    [Fact]
    public void ACachedPriceListIsReadBeforeTheShippedOne()
    {
        using (var game = new GameRun())
        {
            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), "[]");
            Assert.Contains("Error: Possible error parsing cloud prices file", game.Play("wait 0.1"));
        }
    }

    [Fact]
    public void SaleBadgesShowTheSectionsOnSaleAndTheStarterBundleOnOffer()
    {
        using (var game = new GameRun())
        {
            string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "JSON", "prices.txt"));
            string[] toRound = GameRun.FromLevelSelect("show", "click Level1-1", "click TaskStart", "wait 1", "show");
            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), shipped.Replace("\"Bundles\":1,\"Weapons\":0", "\"Bundles\":0,\"Weapons\":1"));
            string[] sale = GameRun.Screens(game.Play(toRound));
            Assert.Contains("sprite SaleBundles: sale", sale[0]);
            Assert.Contains("sprite SaleWeapons: sale", sale[1]);

            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), shipped.Replace("\"Bundles\":1,\"Weapons\":0", "\"Bundles\":0,\"Weapons\":0"));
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

    static void StartGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
        Scenes.Register();
        Engine.LoadFirstScene(Scenes.Title);
        Engine.Step();
    }

    static void SetCount(Item type, int count)
    {
        Inv.AddItemCount(type, count - Inv.GetItemCount(type), InventoryManager.TransactionType.Gift);
    }

    [Fact]
    public void CatalogueSellsThreePacksOfEachPickerWeaponForCoinsOrDiamonds()
    {
        StartGame();
        List<StoreItem> items = Store.GetStoreItems();
        foreach (GrenadeManager.GrenadeType weapon in Enum.GetValues(typeof(GrenadeManager.GrenadeType)))
        {
            if (weapon == GrenadeManager.GrenadeType.Basketball || GrenadeUpgradeManager.instance.GetGrenadeUpgrade(weapon) == null) continue;
            Item type = InventoryManager.ReturnComType(weapon);
            List<ConsumableItem> packs = items.OfType<ConsumableItem>().Where(i => i.consumableType == type).ToList();
            Assert.Equal(3, packs.Count);
            Assert.All(packs, p => Assert.True(p.numberOfConsumables > 0 && p.GetCurrentPrice() > 0 && p.currencyUsed == packs[0].currencyUsed, p.productKey));
        }
        Assert.All(items, i => Assert.True(i.usesInGameCurrency && (i.GetCurrencyUsed() == Item.Coins || i.GetCurrencyUsed() == Item.Bucks), i.productKey));
        Assert.IsType<ConsumableItem>(Store.GetProduct("Repair"));
        Assert.NotNull(Store.GetProduct("ResetCoinsDEBUG"));
        ProductBundle starter = Store.GetBundleForKey("StarterBundle");
        Assert.Same(starter, Store.GetProduct("StarterBundle"));
        Assert.Equal(new[] { "TNTs_2", "Molotovs_2", "RepairKits_2" }, starter.productAwards.Select(a => a.productKey));
    }

    [Fact]
    public void PacksCostTheirPriceInTheirOwnCurrencyAndShortBalancesAreRefused()
    {
        StartGame();
        GameObject missions = new GameObject("Missions");
        missions.SetActive(false);
        MissionManager.Singleton = missions.AddComponent<MissionManager>();
        GameObject root = new GameObject("BuyPanel");
        BuyWeaponPanelNew panel = Build.Add<BuyWeaponPanelNew>(root, p =>
        {
            p.buyQtyLabel1 = Build.Label("Qty1", root); p.buyQtyLabel2 = Build.Label("Qty2", root); p.buyQtyLabel3 = Build.Label("Qty3", root);
            p.buyCostLabel1 = Build.Label("Cost1", root); p.buyCostLabel2 = Build.Label("Cost2", root); p.buyCostLabel3 = Build.Label("Cost3", root);
            p.coinSprite1 = Build.Sprite("Coin1", root); p.coinSprite2 = Build.Sprite("Coin2", root); p.coinSprite3 = Build.Sprite("Coin3", root);
        });
        InventoryLabel tntLabel = Build.Add<InventoryLabel>(Build.Label("TNTCount", root).gameObject, l => l.consumableType = Item.TNTs);
        RepairButton repair = Build.Add<RepairButton>(Build.Button("Repair", root));
        try
        {
            SetCount(Item.Coins, 0);
            SetCount(Item.Bucks, 0);
            bool bought = false;
            panel.UpdateWeapon(GrenadeManager.GrenadeType.TNTs, Item.TNTs, () => bought = true);
            Engine.Step();
            ConsumableItem small = (ConsumableItem)Store.GetProduct("TNTs_1");
            Assert.Equal(small.GetCurrentPrice().ToString(), panel.buyCostLabel1.text);
            Assert.Equal(small.numberOfConsumables.ToString(), panel.buyQtyLabel1.text);
            Assert.Equal(Color.red, panel.buyCostLabel1.color);

            Inv.AddItemCount(Item.Coins, small.GetCurrentPrice(), InventoryManager.TransactionType.EarnedLevel);
            Assert.Equal(Color.white, panel.buyCostLabel1.color);
            Assert.Equal(Color.red, panel.buyCostLabel2.color);
            int tnts = Inv.GetItemCount(Item.TNTs);
            root.SendMessage("BuySlot1");
            Assert.True(bought);
            Assert.Equal(0, Inv.GetItemCount(Item.Coins));
            Assert.Equal(tnts + small.numberOfConsumables, Inv.GetItemCount(Item.TNTs));
            Assert.Equal((tnts + small.numberOfConsumables).ToString(), tntLabel.text);
            Assert.Equal(Color.red, panel.buyCostLabel1.color);

            UICamera.Click(repair.gameObject);
            Assert.Equal(0, Inv.GetItemCount(Item.Coins));

            StoreItem mallets = Store.GetProduct("Mallets_1");
            SetCount(Item.Bucks, mallets.GetCurrentPrice());
            int owned = Inv.GetItemCount(Item.Mallets);
            Store.purchaseItem(mallets, InventoryManager.PurchaseType.InGameCurrency);
            Assert.Equal(0, Inv.GetItemCount(Item.Bucks));
            Assert.Equal(owned + ((ConsumableItem)mallets).numberOfConsumables, Inv.GetItemCount(Item.Mallets));
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
            Assert.Contains("\"Mallets\":" + Inv.GetItemCount(Item.Mallets), saved);
        }
        finally
        {
            MissionManager.Singleton = null;
            UnityEngine.Object.Destroy(root);
            UnityEngine.Object.Destroy(missions);
            Engine.Step();
        }
    }

    [Fact]
    public void PriceListSetsPricesAndSales()
    {
        StartGame();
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

        SetCount(Item.Bucks, starter.GetCurrentPrice());
        Store.purchaseItem(starter, InventoryManager.PurchaseType.InGameCurrency);
        Assert.Equal(0, Inv.GetItemCount(Item.Bucks));
        Assert.False(starter.IsBuyable(-1));
    }
}
