/*
 * Base component for a UI list of store item buttons. Subclasses must implement loading all items,
 * loading by category and unloading. Loading by subcategory, resizing, cancelling a load and
 * resetting the loading state are optional hooks that do nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractItemsList : MonoBehaviour {
	
	public delegate void OnFinishedLoading();
	public OnFinishedLoading onFinishedLoading;
	public List<ItemButton> storeItemButtons;
	/// <summary>
	/// Maps each equip type to one button.
	/// </summary>
	public Dictionary<StoreManager.EquipType, ItemButton> typeToEquipped = new Dictionary<StoreManager.EquipType, ItemButton>();

	public void UpdateAffordability(){
		if(storeItemButtons != null){
			foreach (ItemButton buttonItem in storeItemButtons) {
			}
		}	
	}

	public abstract void LoadListItems(List<int> predefinedList=null);
	public abstract void LoadListItemsByCategory(params StoreManager.CategoryType[] categories);

	public virtual void LoadListItemsBySubCategory(string[] subCategory){}
	public virtual void ListItemResized(){}
    public virtual void CancelLoad() { }
    public virtual void ResetIsLoading() { }

    public abstract void UnloadListItems();
}
