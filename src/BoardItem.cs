/*
 * Board item that can be sold alone or inside a ProductBundle; its ownership and equip checks
 * consult the bundle whenever one is set.
 */
using UnityEngine;

public class BoardItem : Store3DItem
{
	public string boardName;
	
	public ProductBundle belongsToBundle;
	
	
	public override StoreManager.EquipType equipType()
    {
        return StoreManager.EquipType.Board;
    }
	  
    /// <summary>
    /// When a bundle is set only the bundle's ownership counts, so owning the board entry alone
    /// returns false then.
    /// </summary>
    public bool isBoardOwned()
    {
		if (belongsToBundle != null){
			return StoreManager.instance.isOwned(belongsToBundle);
		}
		else{
			return StoreManager.instance.isOwned(this);           
        }
    }
	
	/// <summary>
	/// Equippable when default or owned and also an EquipableItem, or when the bundle reports
	/// itself owned; the bundle test calls the bundle's own isOwned rather than StoreManager.
	/// </summary>
	public override bool isEquippable()
    {
		if ((isDefault || StoreManager.instance.isOwned(this)) && this is EquipableItem)
		{
			return true;
		}
		
		if (belongsToBundle != null && belongsToBundle.isOwned()){
			return true;
		}
			
		return false;
        
    }
	 
}
