/*
 * Mission fed by item pickups: in CollectType_Item mode it adds the picked-up amount, in any other
 * mode one per pickup, so collecting 3 items adds 3 or 1; Target is used only as the required
 * weapon.
 */
using UnityEngine;

public class ItemCollectMission : Mission
{
    public struct ItemCollect
    {
        public GrenadeManager.GrenadeType Type;
        public int Amount;
    }
    public GrenadeManager.GrenadeType Target = GrenadeManager.GrenadeType.None;
    public CollectType type = CollectType.CollectType_Item;
    public void OnItemCollect(ItemCollect data)
    {
        if(type == CollectType.CollectType_Item)
            AddAmount(data.Amount);
        else
            AddAmount(1);
    }
    public override GrenadeManager.GrenadeType GetWeaponRequired()
    {
        return Target;
    }
}
