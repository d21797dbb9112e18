/*
 * Mission whose progress grows by the coin count passed to each OnCollected call.
 */
using UnityEngine;

[AddComponentMenu("Missions/Collection")]
public class CollectedMission : Mission
{
    public void OnCollected(int coins)
    {
        AddAmount(coins);
    }

}
