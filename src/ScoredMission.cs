/*
 * Adds each score reported through OnScored straight onto the progress.
 */
using UnityEngine;

[AddComponentMenu("Missions/Score Earned")]
public class ScoredMission : Mission
{
    public void OnScored(int score)
    {
        AddAmount(score);
    }
}
