using UnityEngine;

/// <summary>
/// A product bought level by level: the saved level (under the product key) picks the cost,
/// currency and description of the next step; past the last cost it is maxed out.
/// </summary>
public class UpgradeItem : StoreItem
{
	public float defaultBoost;
	public float[] levelBoosts;
	public int[] levelCosts;
	public InventoryManager.ComsumableType[] levelCurrency;
	public string[] levelDescriptions;
	public string maxUpgradeString;

	public int GetCurrentUpdateLevel()
	{
		return KeychainPrefs.GetInt(productKey, 0);
	}

	bool IsMaxed()
	{
		return levelCosts == null || GetCurrentUpdateLevel() >= levelCosts.Length;
	}

	public override int GetCurrentPrice()
	{
		return IsMaxed() ? 0 : levelCosts[GetCurrentUpdateLevel()];
	}

	public override InventoryManager.ComsumableType GetCurrencyUsed()
	{
		int level = GetCurrentUpdateLevel();
		if (levelCurrency != null && level < levelCurrency.Length)
		{
			return levelCurrency[level];
		}
		return currencyUsed;
	}

	public override bool IsBuyable(int balance)
	{
		return !IsMaxed() && base.IsBuyable(balance);
	}
}
