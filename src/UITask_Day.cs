/*
 * One day cell of the login grid; its setters update the label and icon at once. IsCurrDay is
 * applied only in OnEnable, so it must be set before the cell is activated.
 */
using UnityEngine;

public class UITask_Day : MonoBehaviour {
	
	public UILabel itemNums_label;
	public UISprite itemIcon;
	public GameObject TickObj;

	int itemNums;
	int myType;

	[HideInInspector]
	public int IsCurrDay = -1;

	public int ItemNums {
		get {
			return this.itemNums;
		}
		set {
			itemNums_label.text = value.ToString ();
			itemNums = value;
		}
	}

	public int ItemType {
		get {
			return myType;
		}
		set {
			myType = value;
			itemIcon.spriteName = SpriteNameHelper.GetSpriteName (value);
		}
	}

	/// <summary>
	/// A value of 0 hides the tick, 1 shows it at 0.78 scale, and 2 starts its TweenScale; -1
	/// changes nothing.
	/// </summary>
	void OnEnable()
	{
		if(IsCurrDay == 0)
		{
			TickObj.SetActive(false);
		}else if(IsCurrDay == 1)
		{
			TickObj.SetActive(true);
			TickObj.transform.localScale = new Vector3(0.78f,0.78f,1f);
		}else if(IsCurrDay == 2)
		{
			TickObj.SetActive(true);
			TickObj.GetComponent<TweenScale>().enabled = true;
		}
	}	
}
