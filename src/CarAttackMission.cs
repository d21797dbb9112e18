/*
 * Mission that adds one to its progress for each OnCarAttack call.
 */
using UnityEngine;

[AddComponentMenu("Missions/CarAttack")]
public class CarAttackMission : Mission
{
    public void OnCarAttack()
    {
        AddAmount(1);
    }

}
