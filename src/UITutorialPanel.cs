/*
 * Steps a tutorial through four overlays. Step0Func pauses the time scale and shows step 0. Each
 * later step function swaps which overlays are visible, and StepOver hides the shared
 * OtherTutorialPanel. IsTutorial is true while the stored tntAllOut value is 0, including when it
 * was never set.
 */
using UnityEngine;

public class UITutorialPanel : MonoBehaviour {
	public static UITutorialPanel Instance;

	public GameObject OtherTutorialPanel;
	public GameObject Step0Obj;
	public GameObject Step1Obj;
	public GameObject Step2Obj;
	public GameObject Step3Obj;

	public bool IsTutorial
	{
		get
		{
			return KeychainPrefs.GetInt("tntAllOut", 0) == 0 ? true : false;
		}
		private set
		{
			KeychainPrefs.SetInt("tntAllOut", value ? 1 : 0);
		}
	}

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Makes Step2Func run once per panel instance; later calls return before TutorialDrag can fire
	/// again.
	/// </summary>
	bool StepShow;

	public void Step0Func () {
		GameController.PauseTimeScale();
		Step0Obj.gameObject.SetActive(true);
	}

	public void Step1Func () {
		Step0Obj.gameObject.SetActive(false);
		
		OtherTutorialPanel.gameObject.SetActive(true);
		Step1Obj.gameObject.SetActive(true);
		// Step 1 shows the Sprite child and hides Background; Step2Func reverses both.
		Step1Obj.transform.FindChild("Sprite").gameObject.SetActive(true);
		
		Step1Obj.transform.FindChild("Background").gameObject.SetActive(false);
		
		Step2Obj.gameObject.SetActive(false);
		Step3Obj.gameObject.SetActive(false);
	}

	public void Step2Func () {
		//转到炸弹那里
		if(StepShow)
		{
			return;
		}
		StepShow = true;
		WeaponSelectDialog.Instance.TutorialDrag();
		OtherTutorialPanel.gameObject.SetActive(true);
		Step1Obj.transform.FindChild("Sprite").gameObject.SetActive(false);
		
		Step1Obj.transform.FindChild("Background").gameObject.SetActive(true);
		Step2Obj.gameObject.SetActive(true);
		
		Step3Obj.gameObject.SetActive(false);
	}

	public void Step3Func () {
		OtherTutorialPanel.gameObject.SetActive(true);
		Step2Obj.gameObject.SetActive(false);
		Step3Obj.gameObject.SetActive(true);
	}

	public void StepOver(){
		OtherTutorialPanel.gameObject.SetActive(false);
	}
}
