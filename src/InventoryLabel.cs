/*
 * Shows one consumable's count in a UILabel on the same GameObject. Awake caches the label before
 * Start registers with InventoryManager, which can then push counts through UpdateInventory(int);
 * the parameterless overload fetches the count itself. A type of None registers nothing.
 */
using UnityEngine;

public class InventoryLabel : InventoryListener
{	
	public InventoryManager.ComsumableType consumableType;
	
	private UILabel lbl;
	
	public string text {
		get { return lbl.text; }
		set { lbl.text = value; }
	}
	
	void Awake()
	{
		lbl = GetComponent<UILabel>();
	}
	 
	
	void Start()
	{
		if (consumableType != InventoryManager.ComsumableType.None){
			InventoryManager.instance.RegisterInventoryListener(consumableType, this);
		}
	}
	
	public override void UpdateInventory(int count)
	{
		// Unity's object test skips the update when the label is missing or destroyed.
		if (lbl) {
			lbl.text = count.ToString();
		}
	}
	
	public void UpdateInventory()
	{
		if (lbl) {
			int count = InventoryManager.GetConsumableCount(consumableType);
			lbl.text = count.ToString();
		}
	}
}
