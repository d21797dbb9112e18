/*
 * Drives the in-battle pause menu. Show(true) activates it, starts the show tween and fills the
 * section for the current battle type. Show(false) only starts the hide tween. TweenPositionFinish
 * later deactivates the panel and raises OnPauseExit. The exit button restores time, saves mission
 * progress and preferences, logs the level as failed and loads level select.
 */
using UnityEngine;

public class GamePauseInfo : MonoBehaviour {
	public GameObject objpanels;	
	
	public GameObject objNormalTask;
	public UILabel lblTaskContent;
	public GameObject btnNormalStart;

	public GameObject objboss1;
	public GameObject btnBossStart;

	public GameObject objEndlessPanel;
	public UILabel lblMaxScore;
	public GameObject btnEndlessStart;

	public GameObject btnSetting;
	public GameObject btnExit;
	
	public UIGamePause_BossPanel objBossSelectPanel;
	public UIGameTaskRewardPanel taskRewardPanel;

	public UIPlayTween ShowThisPlayTween;
	public UIPlayTween HideThisPlayTween;
	
	bool bePanelOpen = false;
	public delegate void OnPauseExitDelegate();
	public OnPauseExitDelegate OnPauseExit;
		
	void Awake()
	{
		// All three continue buttons share one handler that closes the pause menu.
		UIEventListener.Get (btnNormalStart).onClick = OnContinue;
		UIEventListener.Get (btnBossStart).onClick = OnContinue;
		UIEventListener.Get (btnEndlessStart).onClick = OnContinue;
		UIEventListener.Get (btnSetting).onClick = OnSettingClick;
		UIEventListener.Get (btnExit).onClick = OnExitClick;

		objNormalTask.SetActive (false);
		objEndlessPanel.SetActive (false);
		objBossSelectPanel.gameObject.SetActive (false);

		this.gameObject.SetActive (false);
	}
	
	void OnExitClick (GameObject go)
	{
        // Game time is restored before the scene is left.
        GameController.ResetTimeScale();

		//退出游戏时保存mission的进度
		MissionManager.Singleton.SaveActiveMissionsProgress ();

		//退出Batch模式
		KeychainPrefs.ExitBatchMode ();
		KeychainPrefs.Save ();


		// This uses the same 1-based gate-level label as the game-over log, with status Fail.
		if (DataLogSDK.Instance != null)
			DataLogSDK.Instance.ChapterLevelLogFuncForSDK((Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId + 1) + "-" + (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId + 1),ChapterLevelStatus.Fail, "手动退出");
		//不显示对话框，直接跳转到关卡选择
		Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_LevelSelect);
	}	

	public void Quit()
	{
		//关掉设置UI，同时应该退出该场景		
		Singleton<SceneManager>.GetInstance.GameExit ();
	}



	//open setting panel
	void OnSettingClick (GameObject go)
	{
		SettingPanel.GetInstance ().Show ();

	}

	
	//Continue game
	void OnContinue (GameObject go)
	{
		// Closing only starts the hide tween. Deactivation and OnPauseExit wait for
		// TweenPositionFinish.
		Show(false);
	}
	
	/// <summary>
	/// Show or Hide the specified beShow.
	/// </summary>
	/// <param name="beShow">
	/// If set to <c>true</c> be show.
	/// </param>
	public void Show(bool beShow)
	{
		if (beShow)
		{
			this.gameObject.SetActive (true);

			// The container is placed 1000 units below centre before the show tween plays, so
			// every opening starts from the same position.
			objpanels.transform.localPosition = new Vector3(0f,-1000f,0f);

			//出现UI
			ShowThisPlayTween.Play (true);
			
			objNormalTask.SetActive (false);
			objBossSelectPanel.gameObject.SetActive (false);
			objEndlessPanel.SetActive (false);

			if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Boss) {
				objBossSelectPanel.ShowThisPanel();
			} else if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Endless) {
				objEndlessPanel.SetActive(true);
			}
			else
			{
				objNormalTask.SetActive (true);

				int gateId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
				int levelId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;
				LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId);			
				// The state lookup below clamps both ids into 0..9, so gateId 12 reads gate 9's
				// state, while the task lookup uses the raw ids.
				lblTaskContent.text = task.levelTaskDes;

				// 显示是否获奖信息
				taskRewardPanel.ShowDropItems((int)task.DropItemType, task.DropItemNums, Singleton<LevelTaskHolder>.GetInstance.GetLevelState(Mathf.Clamp (gateId,0,9), Mathf.Clamp (levelId, 0, 9)));
			}
		}
		else
		{
			//退出UI
			HideThisPlayTween.Play (true);
		}
		
	}
	
	//退出面板显示动画
	public void TweenPositionFinish()
	{
		this.gameObject.SetActive (false);
		// OnPauseExit is held back while OpeningAnimation.showing is true.
		if (OnPauseExit != null && !OpeningAnimation.showing)
		{
			OnPauseExit();
		}
	}

	
}
