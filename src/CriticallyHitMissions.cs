/*
 * Mission that adds one to its progress for each OnCriticallyHit call.
 */
using UnityEngine;

[AddComponentMenu("Missions/CriticalHits")]
public class CriticallyHitMissions : Mission
{
    public void OnCriticallyHit()
    {
        AddAmount(1);
    }

}
