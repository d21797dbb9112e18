/*
 * Runs the end-of-battle results screen. Awake binds both result buttons to a return to level
 * select and starts the panel hidden. Show pauses game time, hides the boss skill and spree-kill
 * overlays, and picks the title sprite from the win flag. It then opens one of three sub-panels by
 * battle type. For a normal level it grants the level's drop items, records the level as cleared
 * and opens the next one before filling the task reward panel. TweenPositionFinish hides the panel
 * and raises OnPauseExit.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour {

	public GameObject objNormalTask;
	public UILabel lblTaskContent;
	public UISprite lbTitle_sprite;
	public UIGameOver_BossPanel objBossSelectPanel;
	public GameObject btnBossStart;
	
	public GameObject objEndlessPanel;
	public UILabel lblMaxScore;
	public GameObject btnEndlessStart;
	
	public UIGameTaskRewardPanel GameOver_taskPanel;
	
	bool bePanelOpen = false;

	public delegate void OnPauseExitDelegate();
	public OnPauseExitDelegate OnPauseExit;
	
	void Awake()
	{
		// Only the boss and endless sections have a button here; both share the same handler.
		UIEventListener.Get (btnBossStart).onClick = OnContinue;
		UIEventListener.Get (btnEndlessStart).onClick = OnContinue;

		NGUITools.SetActive (objNormalTask, false);
		objBossSelectPanel.gameObject.SetActive (false);

		NGUITools.SetActive (objEndlessPanel, false);
		
		// The panel stays inactive until Show is called.
		this.gameObject.SetActive (false);
	}


	/// <summary>
	/// Every result button leads back to level select, with game time restored; no retry is offered from here.
	/// </summary>
	void OnContinue (GameObject go)
	{
		GameController.ResetTimeScale();
		Singleton<SceneManager>.GetInstance.LoadToScene (SceneType.SceneType_LevelSelect);
	}

	public void Show(bool beWin)
	{
		this.gameObject.SetActive (true);
        // Stops game time while the results screen is up; its buttons restore it on leaving.
        GameController.PauseTimeScale();  //8.12添加，时间停住

		//小BOSS面板隐藏
		BossBlackSkill.GetInstance ().HideThis ();
		UISpreeKillManager.Instance.HideSpreekillObj ();

		if (beWin) {
			lbTitle_sprite.spriteName = "win_title";
		} else {
			lbTitle_sprite.spriteName = "shibaibiao";
		}

		NGUITools.SetActive (this.gameObject, true);
		
		// All three sections are hidden first so that only the one matching the current battle
		// type is left showing.
		NGUITools.SetActive (objNormalTask, false);
		objBossSelectPanel.gameObject.SetActive (false);;
		NGUITools.SetActive (objEndlessPanel, false);

		if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Boss) {
			objBossSelectPanel.ShowThisPanel(beWin);
		} else if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Endless) {
			NGUITools.SetActive(objEndlessPanel, true);
		}
		else
		{
			NGUITools.SetActive (objNormalTask, true);

			int gateId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
			int levelId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;

			int[] idArray = new int[2]{gateId,levelId};

			LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId);

			bool isNewOpenedLevel = false;

			if (beWin)
			{
				if (Singleton<LevelTaskHolder>.GetInstance.GetLevelState(idArray[0], idArray[1]) == LevelState.Open 
				    && task != null)
				{
					isNewOpenedLevel = true;
					InventoryManager.instance.AddItemCount(task.DropItemType, 
					                                       task.DropItemNums, 
					                                       InventoryManager.TransactionType.EarnedLevel);
				}

				// The log label is 1-based. For example, gateId 0 and levelId 2 give "1-3".
				if (DataLogSDK.Instance != null)
					DataLogSDK.Instance.ChapterLevelLogFuncForSDK((idArray[0] + 1) + "-" + (idArray[1] + 1),ChapterLevelStatus.Complete,string.Empty);

				//保存游戏关卡的完成状态
				Singleton<LevelTaskHolder>.GetInstance.SetLevelState (idArray [0], idArray [1], LevelState.Success);

				// A -1 in either slot means there is no next level, and then nothing is opened.
				int[] nextIDS = LevelSelectPanel.Instance.GetNextGateIdAndLevelId ();
				if (nextIDS [0] != -1 && nextIDS [1] != -1) {
					Singleton<LevelTaskHolder>.GetInstance.SetLevelState (nextIDS [0], nextIDS [1], LevelState.Open);
				}
			}
							
			//显示是否获奖信息
			if (task != null)
			{
				lblTaskContent.text = task.levelTaskDes;
				
				if (beWin)
				{
					GameOver_taskPanel.ShowTaskPanelOnSucess((int)task.DropItemType, task.DropItemNums,isNewOpenedLevel);
				}
				else
				{
					GameOver_taskPanel.ShowTaskPanelOnFail((int)task.DropItemType, task.DropItemNums,isNewOpenedLevel);
				}
			}
		}		

		//设置排行榜数据
		int maxScore = KeychainPrefs.GetInt("bestScore",0);
		lblMaxScore.text = maxScore.ToString();
	}

	
	//退出面板显示动画
	void TweenPositionFinish(UITweener tween)
	{
		// The finished tween is passed in but not used; the panel is hidden before any subscriber
		// is notified.
		NGUITools.SetActive(this.gameObject, false);
		if (OnPauseExit != null)
		{
			OnPauseExit();
		}
	}

}
