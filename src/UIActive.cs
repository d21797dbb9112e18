/*
 * A click sets activeObj active when IsState is true, and inactive otherwise.
 */
using UnityEngine;

public class UIActive : MonoBehaviour {

	public GameObject activeObj;
	public bool IsState;
	void OnClick(){
		activeObj.SetActive(IsState);
	}	
}
