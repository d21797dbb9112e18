/*
 * Links a weapon-select dialog and a weapon grid to a scroll control; a click writes a log line.
 */
using UnityEngine;

public class WeaponScrollController : MonoBehaviour 
{
	public WeaponSelectDialog weaponSelectDialog;
	public UIGrid weaponGrid;
	private void OnClick()
	{
		Debug.Log("Handle click");
	}
	
	private int GetCurrentIdx()
	{ 
		return 9;
	}

	void LeftArrow()
	{
		int idx = GetCurrentIdx();
		if(idx == 0)
		{
			return;
		}
	}
	
	void RightArrow()
	{
		
	}
}
