using UnityEngine;

/// <summary>
/// A weapon in the weapon and power carousels. Calls onInventoryUpdate whenever the count of its
/// consumable changes, and shows its "new" badge until the weapon has been seen in the store.
/// </summary>
public class WeaponButtonNew : InventoryListener
{
	public GrenadeManager.GrenadeType grenadeType;
	public InventoryManager.ComsumableType consumableType;
	public UISprite newSprite;
	public System.Action onInventoryUpdate;

	void Start()
	{
		UpdateNewBanner();
		InventoryManager.instance.RegisterInventoryListener(consumableType, this);
	}

	void OnDestroy()
	{
		if (InventoryManager.instance != null)
		{
			InventoryManager.instance.UnregisterInventoryListener(consumableType, this);
		}
	}

	public override void UpdateInventory(int count)
	{
		if (onInventoryUpdate != null)
		{
			onInventoryUpdate();
		}
	}

	public void UpdateNewBanner()
	{
		if (newSprite != null)
		{
			newSprite.gameObject.SetActive(!KeychainPrefs.HasKey("SeenInStore" + grenadeType));
		}
	}
}
