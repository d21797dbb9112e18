using UnityEngine;

/// <summary>
/// Base for UI that shows a consumable's count; InventoryManager calls UpdateInventory with the new
/// total of each type the listener registered for.
/// </summary>
public abstract class InventoryListener : MonoBehaviour
{
	public abstract void UpdateInventory(int count);
}
