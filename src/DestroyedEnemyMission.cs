/*
 * Mission that adds one to its progress whenever the reported enemy kind equals its Target.
 */
using UnityEngine;

[AddComponentMenu("Missions/DestroyedEnemy")]
public class DestroyedEnemyMission : Mission
{
    public EnemyKindType Target;
    public void DestroyedEnemy(EnemyKindType type)
    {
        if (type == Target)
        {
            AddAmount(1);
        }
    }

    
}
