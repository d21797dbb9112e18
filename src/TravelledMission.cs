/*
 * Adds each distance reported through OnTravelled straight onto the progress.
 */
using UnityEngine;

[AddComponentMenu("Missions/Distance Travelled")]
public class TravelledMission : Mission
{
    public void OnTravelled(int distance)
    {
        AddAmount(distance);
    }
}
