/*
 * Shows the stored bestScore on this object's UILabel each time it is enabled.
 */
using UnityEngine;

public class UIShowScoreTextcs : MonoBehaviour {

	UILabel  thisScoreTextt;

	void Awake () {
		thisScoreTextt = transform.GetComponent<UILabel>();
	}

	void OnEnable()
	{
		thisScoreTextt.text = KeychainPrefs.GetInt("bestScore").ToString();
	}
}
