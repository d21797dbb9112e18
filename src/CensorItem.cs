/*
 * An EquipableItem whose equipType always reports StoreManager.EquipType.Censor.
 */
using UnityEngine;

public class CensorItem : EquipableItem
{
	public override StoreManager.EquipType equipType()
    {
        return StoreManager.EquipType.Censor;
    }
}
