/*
 * Asks for confirmation, then takes all of the player's coins by buying a store item priced at the
 * current coin count, and resets every consumable type in the inventory.
 */
using UnityEngine;

public class ResetCoinsButton : MonoBehaviour {
    /// <summary>
    /// The productKey that GetProduct matches exactly in the store list.
    /// </summary>
    private const string RESET_COINS_PRODUCT_KEY = "ResetCoinsDEBUG";

    void OnClick() {
        Dialog.Instance.ShowYesNo("Reset Coins?", "Do you wish to reset your coins and inventory?", "Yes", "No", ResetCoins, delegate(){}, true);

    }

    void ResetCoins() {
        int coins = InventoryManager.instance.GetItemCount(InventoryManager.CurrencyType.Coins);

        StoreItem resetProduct = GetProduct();

        // The price is set to the coin balance so the purchase charges exactly that, for example
        // 350 coins. It is then restored so the item keeps its usual price.
        int origPrice = resetProduct.regularPrice;
        resetProduct.regularPrice = coins;
        StoreManager.instance.purchaseItem(resetProduct, InventoryManager.PurchaseType.InGameCurrency);
        resetProduct.regularPrice = origPrice;

        //clear out all consumables
        System.Array values = System.Enum.GetValues(typeof(InventoryManager.ComsumableType));
        // Enum.GetValues returns every member of ComsumableType, None included, so each one is
        // reset.
        foreach (InventoryManager.ComsumableType cType in values) {
            InventoryManager.instance.ResetInventory(cType);
            Debug.Log("Resetting consumable: " + cType);
        }
    }

    private StoreItem GetProduct() {
        //get item kit
        System.Collections.Generic.List<StoreItem> items = StoreManager.instance.GetStoreItems();
        foreach (StoreItem item in items) {
            if (item.productKey == RESET_COINS_PRODUCT_KEY)
            {
                return item;
            }
        }
        return null;

    }
}
