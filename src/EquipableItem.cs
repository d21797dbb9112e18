/*
 * Abstract base for equipable store items: three bonus values defaulting to 0 and the equip slot
 * each subclass reports.
 */
using UnityEngine;

public abstract class EquipableItem : StoreItem
{
    public float coinMultiplier = 0.0f;
    public float chanceForDollar = 0.0f;
    public float chanceForTrophy = 0.0f;
	
    public abstract StoreManager.EquipType equipType();
}
