/*
 * Counts item uses whose grenade type matches Target by adding each report's Amount, and
 * LaunchBombs sends one such report per throw.
 */
using UnityEngine;
using Ixlalio.Analytics;

[AddComponentMenu("Missions/Use Item")]
public class ItemUsedMission : Mission
{
    public struct ItemUsed
    {
        public GrenadeManager.GrenadeType Type;
        public int Amount;
    }

    public GrenadeManager.GrenadeType Target;

    public void OnItemUsed(ItemUsed data)
    {
        // BossNuke uses are counted as Nuke. data is a struct copy, so changing its Type does not
        // alter the sender's value.
        if(data.Type == GrenadeManager.GrenadeType.BossNuke)
        {
            data.Type = GrenadeManager.GrenadeType.Nuke;
        }

        if (Target == data.Type)
        {
            AddAmount(data.Amount);
        }
    }
   
    public override GrenadeManager.GrenadeType GetWeaponRequired() {
        return Target;
    }
}
