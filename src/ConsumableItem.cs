/*
 * Store item that grants up to two consumable types with counts, defaulting to None and 0, and
 * flags itself consumable in Awake.
 */
using UnityEngine;

public class ConsumableItem : StoreItem
{
	public InventoryManager.ComsumableType consumableType = InventoryManager.ComsumableType.None;
	public InventoryManager.ComsumableType consumableType2 = InventoryManager.ComsumableType.None;
	public int numberOfConsumables = 0;
	public int numberOfConsumables2 = 0;
	
	void Awake()
	{
		isConsumable = true;
	}
}
