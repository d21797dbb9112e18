/*
 * Mission that counts destroyed objects of one kind, taken from its own nested enum, adding one
 * whenever the reported kind equals Target.
 */
using UnityEngine;

[AddComponentMenu("Missions/Destroy")]
public class DestroyedMission : Mission
{
    public enum EnemyType
    {
        Bear,
        Rhino,
        Crate,
        Boss,
    }
    public EnemyType Target;
    public void OnDestroyed(EnemyType type)
    {
        if (type == Target)
        {
            AddAmount(1);
        }
    }

    
}
