/*
 * Adds one progress per OnLianSha call whose number reaches lianShaNum.
 */
using UnityEngine;

[AddComponentMenu("Missions/Lian")]
public class LianShaMission : Mission
{
    public int lianShaNum;
    public void OnLianSha(int num) {
        if (num >= lianShaNum) {
            AddAmount(1);
        }
    }
}
