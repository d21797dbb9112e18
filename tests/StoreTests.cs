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
            File.WriteAllText(Path.Combine(game.DataDir, "prices.txt"), "[]");
            Assert.Contains("Error: Possible error parsing cloud prices file", game.Play("wait 0.1"));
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
        Inv.AddItemCount(type, count - Inv.GetItemCount(type), InventoryManager.TransactionType.Gift);
    }

    [Fact]
    public void APaidDiamondPackGrantsItsDiamondsThroughThePaymentHelper()
    {
        using (new GameRun().StartHere())
        {
            Application.LoadLevel(SceneManager.LevelSelectScene);
            Engine.Step();
            int bucks = Inv.GetItemCount(Item.Bucks);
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
            Assert.Equal(bucks + 100, Inv.GetItemCount(Item.Bucks));
        }
    }

    static UISprite Badge(string section, bool starter)
    {
        GameObject go = new GameObject("Sale" + section);
        go.SetActive(false);
        UISprite sprite = go.AddComponent<UISprite>();
        SaleIcon icon = go.AddComponent<SaleIcon>();
        icon.saleSectionName = section;
        icon.showOnStarterBundleAvailable = starter;
        go.SetActive(true);
        return sprite;
    }

    [Fact]
    public void PriceListSetsPricesSalesAndSaleBadges()
    {
        using var game = new GameRun().StartHere();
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

        Assert.True(Badge("Bundles", false).enabled);
        Assert.False(Badge("Weapons", false).enabled);
        Assert.True(Badge("Weapons", true).enabled);
        SetCount(Item.Bucks, starter.GetCurrentPrice());
        Store.purchaseItem(starter, InventoryManager.PurchaseType.InGameCurrency);
        Assert.Equal(0, Inv.GetItemCount(Item.Bucks));
        Assert.False(starter.IsBuyable(-1));
        Assert.False(Badge("Weapons", true).enabled);
    }
}
