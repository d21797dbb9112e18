/*
 * Mission that counts destructions made with one grenade type, adding one per matching
 * OnDestroyedWith call, and reports that Target as the weapon a player needs for it.
 */
using UnityEngine;

[AddComponentMenu("Missions/DestroyedWith")]
public class DestroyedWithMission : Mission
{
    public GrenadeManager.GrenadeType Target;
    public void OnDestroyedWith(GrenadeManager.GrenadeType type)
    {
        // A boss nuke is counted as a Nuke, so a Nuke mission also progresses on boss kills with
        // it.
        if (type == GrenadeManager.GrenadeType.BossNuke)
        {
            type = GrenadeManager.GrenadeType.Nuke;
        }
		
        if (type == Target)
        {
            AddAmount(1);
        }
		
        // allow bombs to fulfill cluster mission
        if(Target == GrenadeManager.GrenadeType.Bombs && type == GrenadeManager.GrenadeType.Cluster)
        {
            AddAmount(1);
        }
    }
    public override GrenadeManager.GrenadeType GetWeaponRequired()
    {
        return Target;
    }

}
