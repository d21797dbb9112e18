using UnityEngine;
/**
 * A subclass of StoreManager, to handle Streaker's unique shopping logic
 */

public class VersusStoreManager : StoreManager {
    public override string STORE_ROOT_PATH () {
        return "Products";
    }

    public override string DLC_CLOUD_BUCKET () {
        return "BrinerexExplosios";
    }

    public override bool DLC_ENABLED () {
        return false;
    }

    public override string CURRENCY_NAME () {
        return "Rings";
    }

    // Use this for initialization
    void Start () {
        InitStoreManager();
    }

    #region implemented abstract members of StoreManager

    protected override void InitializePreview () {}

    #endregion

    override public void UpdateConsumableValues()
    {
    }


    /**
	 * Get current balance, typically amount of available gems and bucks
	 */
    override public int GetCurrentBalance() {
        return InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins);
    }

    /**
	 * Given a product, return whether or not the product is owned
	 */
    override public bool isOwned (StoreItem storeItem) {
        // Consumables and upgrades are never reported as owned, so they stay purchasable.
        if (storeItem is ConsumableItem || storeItem is UpgradeItem) {
            return false;
        }

        // Owned means the inventory holds at least one of this product key.
        return InventoryManager.instance.GetItemCount(storeItem.productKey) > 0;

    }

    /**
     * Given a product, return whether or not the product is capable of being purchased (taking ownership into account)
     * Ex: canPurchase(StreakerJerseyMensTank) //false
     * Ex: canPurchase(ConsumableCoin) //true
     */
    override public bool canPurchase (StoreItem storeItem) {

        //If item is consumable, user can ALWAYS purchase internal charges
        if (storeItem.isConsumable) {
            return true;
        }

        //At this point, if the player already owns the item, they CANNOT purchase (internal charge is the only exception)
        if (isOwned(storeItem)) {
            return false;
        }

        return true;
    }

    override public bool isEquipped(StoreItem storeItem)
    {
        return InventoryManager.instance.IsEquipped(storeItem);
    }

    /**
     * Overrided method to save effects when item is purchased.
     * */
    override public void purchaseItem(StoreItem storeItem, InventoryManager.PurchaseType purchaseType) {

        CheckStoreAchievements(storeItem, purchaseType);

        int amountSpent = 0;

        // Items paid outside in-game currency spend 0 and are only recorded.
        if (storeItem.usesInGameCurrency) {
	        amountSpent = storeItem.GetCurrentPrice(this);
	        InventoryManager.ComsumableType consumableType = storeItem.GetCurrencyUsed();

			string comment = string.Empty;
			ConsumableItem consumableItem = storeItem as ConsumableItem;
			var com = consumableItem != null ? ComsumableAttHelper.GetComsumabeAtt(consumableItem.consumableType) : null;
			if( com != null )
			{
				// The comment is built only for consumables with a known attribute entry;
				// otherwise it stays empty.
				comment = "购买" + com.ProName;
				
			}

	        // Currency is deducted as a negative amount before the item is granted.
	        InventoryManager.instance.AddItemCount(consumableType, -amountSpent, InventoryManager.TransactionType.Spent, 0, comment);

	        string itemId = storeItem.productKey;
	        if (storeItem is UpgradeItem) {
	            UpgradeItem uItem = (UpgradeItem)storeItem;
	            itemId = itemId + "_" + uItem.GetCurrentUpdateLevel();
	        }
		}
        // Runs for every purchase type, with amountSpent 0 when no in-game currency was used.
        InventoryManager.instance.PurchaseItem(storeItem, purchaseType, amountSpent);
    }

    override public void SaveEquippedItem(StoreItem storeItem)
    {
        // Non-equipable items are not saved as equipped.
        if (storeItem is EquipableItem)
        {
            InventoryManager.instance.EquipItem(storeItem, false);
        }
    }

    private void CheckStoreAchievements(StoreItem storeItem, InventoryManager.PurchaseType purchaseType)
	{
	}

}
