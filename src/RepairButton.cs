/*
 * Buys the store's "Repair" item with in-game currency when the player can afford it, then heals
 * the truck to full and hides every HUD toolbox.
 */
using UnityEngine;

public class RepairButton : MonoBehaviour {

    private int REPAIR_VALUE = 40;

    public void OnClick() {
        ConsumableItem item = this.GetProduct();
        if (this.CanBuy(item)) {
            StoreManager.instance.purchaseItem(item, InventoryManager.PurchaseType.InGameCurrency);
            Truck.instance.HealToMax();
            Hud.instance.HideAllToolboxes();
        }
    }

    /// <summary>
    /// Returns the first store item with productKey "Repair", cast with as, so the result is null
    /// when nothing matches or the item is not a ConsumableItem.
    /// </summary>
    private ConsumableItem GetProduct() {
        //get item kit
        System.Collections.Generic.List<StoreItem> items = StoreManager.instance.GetStoreItems();
        foreach (StoreItem item in items) {
            if (item .productKey == "Repair")
            {
                return item as ConsumableItem;
            }
        }
    
        return null;
    }

    /// <summary>
    /// Items not priced in in-game currency always pass. Otherwise the stock of the item's currency
    /// must reach the current price; for example, 100 coins against a price of 100 passes.
    /// </summary>
    private bool CanBuy(ConsumableItem item) {
        if (!item.usesInGameCurrency) {
            return true;
        }

        InventoryManager.ComsumableType coinType = item.currencyUsed;
        int value = InventoryManager.instance.GetItemCount(coinType);
        return value >= item.GetCurrentPrice();
    }
}
