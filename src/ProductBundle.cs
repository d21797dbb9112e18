using UnityEngine;

/// <summary>
/// A product that grants other products (productAwards, productCounts[i] of each) and amounts of
/// the soft and premium currencies.
/// </summary>
public class ProductBundle : StoreItem
{
	public StoreItem[] productAwards;
	public int[] productCounts;
	public int softCurrencyAmount;
	public int premiumCurrencyAmount;

	public bool isOwned()
	{
		return StoreManager.instance.isOwned(this);
	}
}
