/*
 * Mission that counts purchases of one consumable type, adding the bought amount only when the
 * type matches, and turns that consumable into a grenade type for its weapon requirement.
 */
using UnityEngine;

[AddComponentMenu("Missions/Item Bought")]
public class ItemBoughtMission : Mission
{
    public struct ItemBought
    {
        public InventoryManager.ComsumableType Type;
        public int Amount;
    }
    public InventoryManager.ComsumableType Target;
    public void OnItemBought(ItemBought data)
    {
        if (data.Type == Target)
        {
            AddAmount(data.Amount);
        }
    }
    public override GrenadeManager.GrenadeType GetWeaponRequired()
    {
        return GrenadeManager.ConsumableToGrenade(Target);
    }
}
