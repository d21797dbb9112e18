/*
 * Survives scene loads, then initializes transaction and consumable attribute data on wake.
 */
using UnityEngine;

public class GameInitManager : MonoBehaviour
{
    void Awake()
    {
        GameObject.DontDestroyOnLoad(this);
        TransactionAttHelper.InitData();
        ComsumableAttHelper.InitData();
    }
}
