/*
 * Loads every StoreItem and ProductBundle asset from Resources in Awake of the first instance, and
 * indexes them by product key and equip type. Cloud data from FetchPrices overwrites asset fields
 * as each item loads, and again whenever a bundle is fetched. The static instance is the single
 * access point, and any later StoreManager destroys its own GameObject. Subclasses supply
 * currency, ownership, purchase, saving and preview rules through the abstract members, and call
 * InitStoreManager to set up consumable values and the preview. Equipping keeps an in-memory map
 * per equip type, then hands persistence to SaveEquippedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class StoreManager : MonoBehaviour {
	
	/// <summary>
	/// Holds at most one item per equip type, because EquipAndSaveItem removes any old entry before
	/// adding the new one.
	/// </summary>
	private Dictionary<EquipType, EquipableItem> equippedItemByType = new Dictionary<EquipType, EquipableItem>();	//Maps an equipType to the equipped store item
	Dictionary<string, StoreItem> prodKeyToStoreItem = new Dictionary<string, StoreItem>();						//Maps a product key to a store item
	/// <summary>
	/// Only EquipableItem products are added, so a type with no equipable assets has no key here.
	/// </summary>
	Dictionary<EquipType,List<StoreItem>> equipToProds = new Dictionary<EquipType,List<StoreItem>>();			//Maps an equipType to a list of store items
	Dictionary<string, ProductBundle> bundleKeyToBundle = new Dictionary<string, ProductBundle>();				//Maps a bundle product key to its corresponding product bundle
	
	public enum CategoryType 
	{
        InAppCurrency,
        InGameCurrency,
        InAppSpins,
        None,
        InAppPremiumCurrency,
        SubCategories,
		Weapons
	};	
	
	public enum EquipType
	{
		/// <summary>
		/// The values are explicit, so casts between this enum and int stay tied to these numbers
		/// whatever the member order.
		/// </summary>
		Streaker = 0,			//0
		Mount = 1,				//1
		Upgradeable = 2,		//2
		Currency = 3,			//3
		Coins = 4,				//4
		GameMode = 5,			//5
		Fun = 6,				//6
		Censor = 7,				//7
		Board = 8,				//8
	};

	/// <summary>
	/// Refreshed from FetchPrices before each use. It may be null until prices are available.
	/// </summary>
	private Dictionary<String, FetchPrices.CloudProduct> priceList;
    public static StoreManager instance;

    public abstract string STORE_ROOT_PATH();

    public abstract string DLC_CLOUD_BUCKET();

    public abstract bool DLC_ENABLED();

    public abstract string CURRENCY_NAME();

    protected StoreManager()
    {
    }

    void Awake()
    {
        // A second manager removes its whole GameObject and returns before loading, so the
        // dictionaries are filled only once, by the first instance.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        instance = this;
		
		//Update Price list
		priceList = FetchPrices.GetProdNameToPrice;
		
		//Load StoreItems and ProductBundles
		LoadStoreItems();
		// Bundles load after store items. Lookups made before this Awake runs find empty
		// dictionaries.
		LoadBundles();
	}

	private void LoadStoreItems(){
		UnityEngine.Object[] storeItemResources = Resources.LoadAll
                ("Products", typeof(StoreItem));
		
		// The ProductBundles folder is searched for StoreItem assets as well, so bundles that are
		// StoreItems also become products.
		var bundleItemResources = Resources.LoadAll
			("ProductBundles", typeof(StoreItem));
		
		var combined = new List<UnityEngine.Object> (storeItemResources);
        combined.AddRange(bundleItemResources);
        // storeItemList is static, so it belongs to the class rather than this instance, and it is
        // rebuilt from scratch on each load.
        storeItemList = new List<StoreItem>();
		
		foreach (var storeItemObj in combined) {
			StoreItem storeItem = (StoreItem)storeItemObj;
			// A missing product name is only logged; the item is still indexed.
			if(string.IsNullOrEmpty(storeItem.productName)){
				UtilScript.LogError("Product is missing a Product Name: " + storeItem.name);
			}
			// Cloud values are applied before indexing, so every lookup sees the updated fields.
			UpdateCloudPrices(storeItem);
			storeItemList.Add(storeItem);
			// Dictionary.Add throws on a duplicate or null productKey, and that ends the loop for
			// the remaining assets.
			prodKeyToStoreItem.Add(storeItem.productKey, storeItem);
            if (storeItem is EquipableItem) {
                EquipableItem equip = (EquipableItem)storeItem;
				// The list for an equip type is created when the first item of that type appears.
				if(!equipToProds.ContainsKey(equip.equipType())){
					equipToProds.Add(equip.equipType(), new List<StoreItem>());
				}
				equipToProds[equip.equipType()].Add(equip);
			}
		}
        // Sorts with StoreItem's own default comparison, so GetStoreItems returns items in that
        // order.
        storeItemList.Sort();
	}

    static List<StoreItem> storeItemList = new List<StoreItem>();

	public List<StoreItem> GetStoreItems(){
		return storeItemList;
	}
	
	/// <summary>
	/// A linear scan that returns the first match. GetProduct gives the same answer through the
	/// dictionary.
	/// </summary>
	public StoreItem GetStoreItem(string productKey){
		foreach (StoreItem item in storeItemList)
        {
            if (item.productKey == productKey)
                return item;
        }
        return null;
	}

    public abstract void UpdateConsumableValues();
	
	
	private void LoadBundles(){
		UnityEngine.Object[] bundleResources = Resources.LoadAll
			("ProductBundles", typeof(ProductBundle));
		
		foreach (UnityEngine.Object bundleObj in bundleResources) {
			ProductBundle bundle = (ProductBundle)bundleObj;
			// A duplicate bundle key throws here, in the same way as duplicate product keys.
			bundleKeyToBundle.Add(bundle.productKey, bundle);
		}
	}
	
	public ProductBundle GetBundleForKey(string bundleKey){
		if(!bundleKeyToBundle.ContainsKey(bundleKey)){
			return null;
		}
		
		ProductBundle bundle = bundleKeyToBundle[bundleKey];
		// Cloud data is re-read on every call and written into the shared bundle asset, so every
		// holder of this bundle sees the new values.
		priceList = FetchPrices.GetProdNameToPrice;
		if(priceList != null){
			if(priceList.ContainsKey(bundle.productKey)){
				bundle.softCurrencyAmount = priceList[bundle.productKey].coins;
				bundle.premiumCurrencyAmount = priceList[bundle.productKey].bucks;
				int i=0;
				// Both arrays are replaced on each call and sized by the number of award keys.
				bundle.productAwards = new StoreItem[priceList[bundle.productKey].awardKey.Length];
				bundle.productCounts = new int[priceList[bundle.productKey].awardKey.Length];
				foreach(string awardKey in priceList[bundle.productKey].awardKey){
					StoreItem awardItem = GetProduct(awardKey);
					if(awardItem == null){
						// A missing award is only logged, so null is stored in that slot of
						// productAwards.
						Debug.LogError("Couldn't find bundle " + bundleKey + " product for product key: " + awardKey);
					}
					bundle.productAwards[i] = awardItem;
					// awardCount is read in parallel with awardKey, so it needs at least as many
					// entries or this index throws. For example, keys ["a","b"] and counts [3,1]
					// give awards [itemA,itemB] and counts [3,1].
					bundle.productCounts[i] = priceList[bundle.productKey].awardCount[i];
					i++;
				}
			}else{
				// Without cloud data the bundle is returned with its asset values unchanged.
				UtilScript.Log("GetBundleForKey(): price list doesn't contain bundle key: " + bundle.productKey);
			}			
		}else{
			UtilScript.Log("GetBundleForKey(): price list is still null");
		}
		return bundle;
	}
	
	public StoreItem GetProductAmbiguousKey(string prodIdentifier){
		foreach(KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem){
			// Matches the Apple id, the Google id or the product key. The first match in
			// dictionary enumeration order wins.
			if(pair.Value.appleProductId == prodIdentifier
				|| pair.Value.googleProductId == prodIdentifier
				|| pair.Value.productKey == prodIdentifier){
				return pair.Value;
			}
		}
		return null;
	}
	
	public StoreItem GetProduct(string prodKey){
		if(prodKeyToStoreItem.ContainsKey(prodKey)){
			return prodKeyToStoreItem[prodKey];
		}
		return null;
	}

    public StoreItem GetRandomProduct(StoreManager.EquipType equipType)
    {
        // The equip type must have at least one loaded equipable item, or the indexer throws. The
        // integer Random.Range excludes its upper bound, so a count of 3 yields index 0, 1 or 2.
        return equipToProds[equipType][UnityEngine.Random.Range(0, equipToProds[equipType].Count)];
    }
	
	/**
	 * This method uses the appleProdIdentifier, but the prodIdentifier should really just be IosProdIdentifier
	 **/
	public StoreItem GetInAppProduct(string productIdentifier){
		// Compares only appleProductId; GetAndroidInAppProduct is the googleProductId counterpart.
		foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem) {
			if(pair.Value.appleProductId == productIdentifier){
				return pair.Value;
			}
		}
		return null;
    }

	public StoreItem GetAndroidInAppProduct(string productIdentifier){
		foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem) {
			if(pair.Value.googleProductId == productIdentifier){
				return pair.Value;
			}
		}
		return null;
	}
	
	public List<string> GetInAppProductIdentifiers(){
		List<string> inAppProduct = new List<string>();
		foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem) {
			// Null or empty Apple ids are skipped. Duplicate ids are kept.
			if(!string.IsNullOrEmpty(pair.Value.appleProductId)){
				inAppProduct.Add(pair.Value.appleProductId);
			}
		}
		return inAppProduct;
	}
	
	public Dictionary<string,StoreItem> GetProductList(){
		// Returns the internal dictionary itself, so changes made by callers alter every later
		// lookup.
		return prodKeyToStoreItem;
	}

    /// <summary>
    /// Subclasses call this. Consumable values are updated before the preview is initialised.
    /// </summary>
    protected void InitStoreManager()
    {
        UpdateConsumableValues();

        InitializePreview();
    }
	
	public void CheckForLevelRewards(int level){
		string gotItems = "Yay! Level " + level;
		bool hasReward = false;

        foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem)
        {
            StoreItem item = pair.Value;
            // hasReward is recomputed for each item. Items with unlockedAtLevel at or below 0
            // never match, so level 5 matches only items whose unlockedAtLevel is 5.
            hasReward = item.unlockedAtLevel > 0 && item.unlockedAtLevel == level;
            if (hasReward)
            {

                // The message is only built in this local string; each match is also logged.
                gotItems += "\nYou've received: " + item.productName;
                UtilScript.Log("Awarding product " + item.productName + " at level " + level);
            }
        }
	}

    public StoreItem CheckForAchievementRewards(Achievement achievement)
    {
        foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem)
        {
            StoreItem item = pair.Value;
            // Items without an unlocking achievement are skipped. Only the first match is awarded
            // and returned, even if more items share the code.
            if (item.unlockWithAchievement != null && item.unlockWithAchievement.code == achievement.code)
            {
                UtilScript.Log("Awarding product " + item.productName + " for achievement " + achievement.code);
                // The purchase is recorded with the item's salePrice as the amount.
                InventoryManager.instance.PurchaseItem(item, InventoryManager.PurchaseType.Achievement, item.salePrice);
                return item;
            }
        }

        return null;
    }

    public void EquipAndSaveItem(StoreItem storeItem){
		if(storeItem is EquipableItem){
			EquipableItem item = (EquipableItem)storeItem;
			// Removing before Add avoids the duplicate-key exception when an item of the same type
			// is already equipped.
			if(equippedItemByType.ContainsKey(item.equipType())){
				equippedItemByType.Remove(item.equipType());
			}
			equippedItemByType.Add(item.equipType(), item);
		}
		// Called for non-equipable items too; the subclass decides what to save.
		SaveEquippedItem(storeItem);
	}
	
	public void purchaseAndEquipItem(StoreItem storeItem, InventoryManager.PurchaseType purchaseType){
		if(storeItem is EquipableItem){
			EquipAndSaveItem(storeItem);
		}
        // Consumable values are refreshed even when nothing was equipped.
        UpdateConsumableValues();
	}
	
	public StoreItem GetEquippedItemOfType(EquipType type){
		
		if(equippedItemByType.ContainsKey(type)){
			return equippedItemByType[type];
		}
		return null;
	}
	
	public void PreviewItem(StoreItem storeItem){
		// The Preview is looked up on this GameObject on each call. Without one, these preview
		// methods do nothing.
		Preview preview = this.GetComponent<Preview>();
		if(preview != null){
			preview.ItemSelected(storeItem);
		}
	}
	
	public void DestroyPreview(){
		Preview preview = this.GetComponent<Preview>();
		if(preview != null){
			preview.DestroyPreview();
		}
	}
	
	public void ResetPreviewItems(){
		// Re-runs the subclass's InitializePreview.
		InitializePreview();
    }
	

	public void ClearPreview(){
		Preview preview = this.GetComponent<Preview>();
		if(preview != null){
			preview.Clear();
		}
	}

    public void UpdateCloudPrices(StoreItem item)
    {
		priceList = FetchPrices.GetProdNameToPrice;
        // With no price list, or no entry for this key, the item keeps its asset values.
        if (priceList != null && priceList.ContainsKey(item.productKey))
        {
            item.isOnSale = priceList[item.productKey].isSaleActive;
            item.saleDesc = priceList[item.productKey].saleDesc;
            item.priceString = priceList[item.productKey].priceString;
            // Here and below, a null or negative cloud value means keep the asset's value rather
            // than overwrite it.
            if (priceList[item.productKey].productName != null)
            {
                item.productName = priceList[item.productKey].productName;
            }
            item.isFeatured = priceList[item.productKey].isFeatured;
            item.isVisible = priceList[item.productKey].isVisible;

            // Upgrade items take per-level data and skip the flat prices, descriptions and
            // currency set in the else branch.
            if (item is UpgradeItem) {
                UpgradeItem upgradeItem = (UpgradeItem)item;
                if (priceList[item.productKey].levelAmounts != null)
                {
                    upgradeItem.levelBoosts = priceList[item.productKey].levelAmounts;
                }
                upgradeItem.defaultBoost = priceList[item.productKey].defaultAmount;

                if (priceList[item.productKey].levelDescriptions != null)
                {
                    upgradeItem.levelDescriptions = priceList[item.productKey].levelDescriptions;
                }

                if (priceList[item.productKey].maxDescription != null)
                {
                    upgradeItem.maxUpgradeString = priceList[item.productKey].maxDescription;
                }

                // On sale, the costs come from the sale prices, otherwise from the regular prices.
                // If the matching array is null, levelCosts stays unchanged.
                if (item.isOnSale && priceList[item.productKey].levelSalePrices != null)
                {
                    upgradeItem.levelCosts = priceList[item.productKey].levelSalePrices;
                } else if (!item.isOnSale && priceList[item.productKey].levelPrices != null) {
                    upgradeItem.levelCosts = priceList[item.productKey].levelPrices;
                }

                if (priceList[item.productKey].levelCurrencies != null)
                {
                    upgradeItem.levelCurrency = priceList[item.productKey].levelCurrencies;
                }
            }
            else
            {

                // For example, a cloud regPrice of -1 keeps the asset's regularPrice, while 0
                // overwrites it with a free price.
                if (priceList[item.productKey].regPrice >= 0)
                {
                    item.regularPrice = priceList[item.productKey].regPrice;
                }
                if (priceList[item.productKey].salePrice >= 0)
                {
                    item.salePrice = priceList[item.productKey].salePrice;
                }
                if (priceList[item.productKey].description != null)
                {
                    item.productDesc = priceList[item.productKey].description;
                }
                if (priceList[item.productKey].lockedDescription != null)
                {
                    item.lockedDesc = priceList[item.productKey].lockedDescription;
                }
                // Currency is overwritten without any null or range check.
                item.currencyUsed = priceList[item.productKey].currency;
            }

            // Runs after either branch, so an item can be both an upgrade and a consumable.
            if (item is ConsumableItem)
            {
                if (priceList[item.productKey].totalAmount >= 0)
                {
                    ((ConsumableItem)item).numberOfConsumables = priceList[item.productKey].totalAmount;
                }
                if (priceList[item.productKey].totalAmount2 >= 0)
                {
                    ((ConsumableItem)item).numberOfConsumables2 = priceList[item.productKey].totalAmount2;
                }
            }
            
        }
    }

    bool isBuyable(StoreItem item)
    {
        // Requires in-game currency, and IsBuyable is passed the player's current count of that
        // item's currency.
        return item.usesInGameCurrency
            && item.IsBuyable(
                    InventoryManager.
                        GetConsumableCount(item.GetCurrencyUsed())
                );
    }

    /**
     * Get number of buyable items
     * */
    public int HowManyBuyable()
    {
        int balance = GetCurrentBalance();
        int buyableCount = 0;
        // Counts every product that passes isBuyable.
        foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem)
        {
            StoreItem item = pair.Value;
            if (isBuyable(item))
                ++buyableCount;
        }
        return buyableCount;
    }

    /**
     * Get number of on sale items that are still buyable
     * */
    public int HowManyOnSaleNotOwned()
    {
        int buyableCount = 0;
        foreach (KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem)
        {
            StoreItem item = pair.Value;
            // Counts products with an active sale whose IsBuyable returns true when given -1
            // instead of a currency count.
            if (
                item.isOnSale
                && item.IsBuyable(-1)
                )
                buyableCount += 1;
        }
        return buyableCount;
    }

    public StoreItem GetRandomBuyable( bool excludeConsumables = false, bool excludeBucks = false )
    {
        List<StoreItem> buyableStoreItems = new List<StoreItem>();
        foreach( KeyValuePair<string, StoreItem> pair in prodKeyToStoreItem )
        {
            StoreItem item = pair.Value;
            // Default items are never chosen. The two flags can further remove consumables and
            // items priced in Bucks.
            if ( isBuyable( item ) && !item.isDefault) {
            	if (item is ConsumableItem && excludeConsumables)
            		continue;
           		if (item.GetCurrencyUsed() == InventoryManager.ComsumableType.Bucks && excludeBucks)
           			continue;
           		buyableStoreItems.Add(item);
            }
        }

        // Returns null when nothing qualifies, so callers must handle null.
        if ( buyableStoreItems.Count == 0 ) {
            return null;
        }

        // Every qualifying item is picked with equal chance.
        int randIndex = UnityEngine.Random.Range(0, buyableStoreItems.Count);
        return buyableStoreItems[randIndex];
    }

    /**
	 * Get current balance, typically amount of available gems and bucks
	 */
    public abstract int GetCurrentBalance();
	
	/**
	 * Given a product, return whether or not the product is owned
	 */
	public abstract bool isOwned(StoreItem storeItem);
		
	/**
	 * Given a product, return whether or not the product is capable of being purchased (taking ownership into account)
	 * Ex: canPurchase(StreakerJerseyMensTank) //false
	 * Ex: canPurchase(ConsumableCoin) //true
	 */
	public abstract bool canPurchase(StoreItem storeItem);

	/// <summary>
	/// Subclasses decide how equipped state is stored and queried.
	/// </summary>
	public abstract bool isEquipped(StoreItem storeItem);	
	/// <summary>
	/// Subclasses perform the actual spending and recording of a purchase.
	/// </summary>
	public abstract void purchaseItem(StoreItem storeItem, InventoryManager.PurchaseType purchaseType);

	/// <summary>
	/// Called by both InitStoreManager and ResetPreviewItems.
	/// </summary>
	protected abstract void InitializePreview();

    /// <summary>
    /// Called by EquipAndSaveItem for every item, whether equipable or not.
    /// </summary>
    public abstract void SaveEquippedItem(StoreItem storeItem);
}
