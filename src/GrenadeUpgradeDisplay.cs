using UnityEngine;

/// <summary>
/// Shows a weapon's upgrade level as stars, the kills towards the next level as a bar, and, when
/// showUpgradeButton is set and a level is left to buy, the upgrade button with its ruby price.
/// </summary>
public class GrenadeUpgradeDisplay : MonoBehaviour
{
	public UISprite[] levelStars = new UISprite[0];
	public UISprite progressBar;
	public UILabel priceLabel;
	public GameObject upgradeButton;
	public bool showUpgradeButton;

	private GrenadeUpgrade upgrade;

	public void SwitchGrenadeType(GrenadeManager.GrenadeType weaponType)
	{
		upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(weaponType);
		UpdateDisplay();
	}

	public GrenadeUpgrade GetUpgradeDetails()
	{
		return upgrade;
	}

	public int GetUpgradePriceRubies()
	{
		return upgrade != null ? upgrade.GetUpgradePrice() : 0;
	}

	public void HideUpgradeButton()
	{
		showUpgradeButton = false;
		if (upgradeButton != null)
		{
			upgradeButton.SetActive(false);
		}
	}

	public void UpdateDisplay()
	{
		int level = upgrade != null ? upgrade.GetCurrentLevel() : 0;
		for (int i = 0; i < levelStars.Length; i++)
		{
			levelStars[i].gameObject.SetActive(upgrade != null && i < level);
		}
		if (progressBar != null)
		{
			progressBar.fillAmount = upgrade != null ? upgrade.GetLevelProgress() : 0f;
		}
		bool canUpgrade = showUpgradeButton && upgrade != null && !upgrade.IsMaxLevel();
		if (priceLabel != null)
		{
			priceLabel.text = canUpgrade ? GetUpgradePriceRubies().ToString() : string.Empty;
		}
		if (upgradeButton != null)
		{
			upgradeButton.SetActive(canUpgrade);
		}
	}
}
