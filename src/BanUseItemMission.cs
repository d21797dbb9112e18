/*
 * Mission component that holds a grenade type as its Target and adds no handler of its own.
 */
using UnityEngine;

[AddComponentMenu("Missions/BanUseItem")]
public class BanUseItemMission : Mission
{
    public GrenadeManager.GrenadeType Target;
}
