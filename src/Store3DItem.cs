using UnityEngine;

/// <summary>
/// An equipable product shown as a 3D model in the store; it can be equipped once owned, or when it
/// is a default item.
/// </summary>
public abstract class Store3DItem : EquipableItem
{
	public virtual bool isEquippable()
	{
		return isDefault || StoreManager.instance.isOwned(this);
	}
}
