/*
 * Fills a fixed three-bundle buy panel for one weapon's consumable, keeps its price colours and
 * currency icons in step with the player's Coins and Bucks, and buys a bundle when a slot is
 * clicked. UpdateWeapon loads the matching ConsumableItems into storeItems in sorted order and
 * writes the labels. As an InventoryListener, the panel recolours itself whenever either currency
 * changes. A slot click buys through the store and calls onBuy when funds suffice; otherwise it
 * opens the top layer's handler for the missing currency.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyWeaponPanelNew : InventoryListener
{
    /// <summary>
    /// The tutorial pair is optional, and UpdateWeapon fills it only when the tutorial cost label
    /// is assigned.
    /// </summary>
    public UILabel buyQtyLabel1, buyQtyLabel1_tutorial, buyQtyLabel2, buyQtyLabel3;
    public UILabel buyCostLabel1, buyCostLabel1_tutorial, buyCostLabel2, buyCostLabel3;
    public UISprite coinSprite1, coinSprite2, coinSprite3;

    private bool usesRubies;

    private GrenadeManager.GrenadeType? currentWeapon;
    private List<ConsumableItem> storeItems;
    private System.Action onBuy;
    public WeaponSelectDialog weaponSelect;

    private int weaponTierBought = 0;

    // Use this for initialization
    private void Start ()
    {
        // Both currencies are watched because items may be priced in either. OnDestroy removes the
        // same two registrations.
        InventoryManager.instance.RegisterInventoryListener (InventoryManager.ComsumableType.Coins, this);
        InventoryManager.instance.RegisterInventoryListener (InventoryManager.ComsumableType.Bucks, this);
    }

    private void OnDestroy()
    {
        InventoryManager.instance.UnregisterInventoryListener (InventoryManager.ComsumableType.Coins, this);
        InventoryManager.instance.UnregisterInventoryListener (InventoryManager.ComsumableType.Bucks, this);
    }

    /// <summary>
    /// A change in either watched currency recolours the labels. The count passed in is not used,
    /// since each item's own currency is read again.
    /// </summary>
    public override void UpdateInventory(int count)
    {
        UpdatePriceLabelColors();
    }

    public void UpdateWeapon(GrenadeManager.GrenadeType weapon, InventoryManager.ComsumableType consumableType, System.Action onBuyCallback) {
        // Asking for the same weapon again does nothing, so the labels are rebuilt only on a
        // switch.
        if (this.currentWeapon.HasValue) {
            // ignore if weapon is same
            if(this.currentWeapon.Value == weapon) return;
        }

        this.storeItems = this.GetStoreItems(consumableType);
        this.currentWeapon = weapon;
        this.onBuy = onBuyCallback;
        
        if(this.storeItems.Count != 3) {
            Debug.LogError("Attempted to open BuyWeaponPanel with ConsumableType '" + consumableType.ToString() + "' for which 3 ConsumableItems could NOT be found");
            return;
        }

        buyCostLabel1.text = storeItems[0].GetCurrentPrice().ToString();
        buyQtyLabel1.text = storeItems[0].numberOfConsumables.ToString();

        // Only the cost label is tested; the tutorial quantity label is expected to be set
        // whenever the cost label is.
        if (buyCostLabel1_tutorial != null)
        {
            buyCostLabel1_tutorial.text = storeItems[0].GetCurrentPrice().ToString();
            buyQtyLabel1_tutorial.text = storeItems[0].numberOfConsumables.ToString(); 
        }

        buyCostLabel2.text = storeItems[1].GetCurrentPrice().ToString();
        buyQtyLabel2.text = storeItems[1].numberOfConsumables.ToString();

        buyCostLabel3.text = storeItems[2].GetCurrentPrice().ToString();
        buyQtyLabel3.text = storeItems[2].numberOfConsumables.ToString();

        this.UpdatePriceLabelColors();
    }

    /// <summary>
    /// Returns the quantity of the first bundle after sorting, so UpdateWeapon must have filled
    /// storeItems first.
    /// </summary>
    public int GetBundle1Qty()
    {
        return this.storeItems [0].numberOfConsumables;
    }

    /// <summary>
    /// Each price is compared with the count of that item's own currency, so a price equal to the
    /// count stays white; e.g. a price of 20 with 20 Bucks is white.
    /// </summary>
    public void UpdatePriceLabelColors() {
        if( null == this.storeItems || null == this.storeItems[0]) {
            return;
        }

        if (this.storeItems[0].GetCurrentPrice() > InventoryManager.GetConsumableCount (this.storeItems [0].currencyUsed)) {
            buyCostLabel1.color = Color.red;
        } else {
            buyCostLabel1.color = Color.white;
        }

        if (this.storeItems[1].GetCurrentPrice() > InventoryManager.GetConsumableCount (this.storeItems [1].currencyUsed)) {
            buyCostLabel2.color = Color.red;
        } else {
            buyCostLabel2.color = Color.white;
        }

        if (this.storeItems[2].GetCurrentPrice() > InventoryManager.GetConsumableCount (this.storeItems [2].currencyUsed)) {
            buyCostLabel3.color = Color.red;
        } else {
            buyCostLabel3.color = Color.white;
        }

        // All three icons follow the first item's currency.
        if (storeItems [0].currencyUsed == InventoryManager.ComsumableType.Bucks) {
            coinSprite1.spriteName = "diamond1";
            coinSprite2.spriteName = "diamond1";
            coinSprite3.spriteName = "diamond1";
        } else {
            coinSprite1.spriteName = "gold_1";
            coinSprite2.spriteName = "gold_1";
            coinSprite3.spriteName = "gold_1";
        }
    }

    private void BuySlot1()
    {
        // Records the 1-based slot before buying.
        weaponTierBought = 1;
        this.BuyItem(this.storeItems[0]);
    }

    private void BuySlot2()
    {
        weaponTierBought = 2;
        this.BuyItem(this.storeItems[1]);
    }

    private void BuySlot3()
    {
        weaponTierBought = 3;
        this.BuyItem(this.storeItems[2]);
    }

    /// <summary>
    /// Keeps the matching ConsumableItems, sorts them and trims the list to at most three.
    /// </summary>
    private List<ConsumableItem> GetStoreItems(InventoryManager.ComsumableType consumableType)
    {
        List<StoreItem> allItems = StoreManager.instance.GetStoreItems();

        List<ConsumableItem> consItems = new List<ConsumableItem>(3);

        // find all that match
        foreach(StoreItem item in allItems) {
            ConsumableItem cItem = item as ConsumableItem;

            if(null == cItem) continue; // skip non-ConsumableItems

            if(cItem.consumableType == consumableType) {
                consItems.Add(cItem);
            }
        }

        // sort but force 3 (should already only be 3 but no assumptions)
        consItems.Sort();
        while(consItems.Count > 3) {
            consItems.RemoveAt(consItems.Count-1);
        }

        return consItems;
    }

    private bool CanBuyItem(ConsumableItem item)
    {
        // Items not bought with in-game currency skip the funds check.
        if(!item.usesInGameCurrency) return true;

        InventoryManager.ComsumableType consumableType = item.currencyUsed;
        int inventoryCount = InventoryManager.instance.GetItemCount(consumableType);

        return inventoryCount >= item.GetCurrentPrice();
    }

    private void BuyItem(ConsumableItem item) {
        // perform standard logic
        if (this.CanBuyItem(item)) {
            // Unlike the funds-short branch, a purchase leaves the panel as it is and only
            // notifies onBuy.
            StoreManager.instance.purchaseItem(item, InventoryManager.PurchaseType.InGameCurrency);
            LifetimeStatsTracker.instance.IncrementGoodsPurchased ();

            // CUSTOM share audio with AoE store
            if(item.consumableType == InventoryManager.ComsumableType.Mallets) {
                SoundManager.instance.PlaySoundFromResources ("Sounds/Game/SndGame_thor_on_off", false, 1, true);
            }

            // send off callback
            if(null != this.onBuy) {
                this.onBuy();
            }
        } else {
            // When funds are short, the item is not bought; instead the top layer handler picked
            // by the item's currency is opened.
            if (item.currencyUsed == InventoryManager.ComsumableType.Bucks) {
                TopLayer.instance.OnClickZuanshi ();
            } else {
                TopLayer.instance.OnClickJinBi ();
            }
        }
    }
}
