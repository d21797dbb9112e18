using UnityEngine;
using System;

/// <summary>
/// Base of every store product. Prices are in the item's own currency; a running sale swaps the
/// regular price for the sale price. Items sort by current price, then product key.
/// </summary>
public class StoreItem : MonoBehaviour, IComparable
{
	public string productKey;
	public string productName;
	public string productDesc;
	public string lockedDesc;
	public string saleDesc;
	public string priceString;
	public string appleProductId;
	public string googleProductId;

	public int regularPrice;
	public int salePrice;
	public bool isOnSale;
	/// <summary>
	/// False for products paid with real money.
	/// </summary>
	public bool usesInGameCurrency = true;
	public InventoryManager.ComsumableType currencyUsed = InventoryManager.ComsumableType.Coins;

	public bool isConsumable;
	public bool isDefault;
	public bool isFeatured;
	public bool isVisible = true;

	/// <summary>
	/// 0 or below means no level unlock.
	/// </summary>
	public int unlockedAtLevel;
	public Achievement unlockWithAchievement;

	public virtual int GetCurrentPrice()
	{
		return isOnSale ? salePrice : regularPrice;
	}

	public int GetCurrentPrice(VersusStoreManager store)
	{
		return GetCurrentPrice();
	}

	public virtual InventoryManager.ComsumableType GetCurrencyUsed()
	{
		return currencyUsed;
	}

	/// <summary>
	/// Whether a player holding balance of this item's currency can buy it now; a negative balance
	/// skips the price check and asks only whether the item can still be bought.
	/// </summary>
	public virtual bool IsBuyable(int balance)
	{
		if (!isVisible || (StoreManager.instance != null && !StoreManager.instance.canPurchase(this)))
		{
			return false;
		}
		return balance < 0 || GetCurrentPrice() <= balance;
	}

	public int CompareTo(object other)
	{
		StoreItem item = other as StoreItem;
		if (item == null)
		{
			return 1;
		}
		int byPrice = GetCurrentPrice().CompareTo(item.GetCurrentPrice());
		return byPrice != 0 ? byPrice : string.CompareOrdinal(productKey, item.productKey);
	}
}
