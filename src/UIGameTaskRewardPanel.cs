/*
 * Runs the end-of-level task panel, switching between win and fail layouts and offering
 * next-level, retry, skip and return actions. Every action shares SceneManager's
 * CurrentBattleInfo. ShowTaskPanelOnSucess moves it to the next level, ShowNextLevelDropInfo
 * describes whatever level it points at, and LoadScenes loads that level. As a result, the
 * next-level button loads the following level after a win and the same level again after a fail.
 * LevelTaskHolder's Open state decides whether a drop is still claimable.
 */
using UnityEngine;

public class UIGameTaskRewardPanel : MonoBehaviour {

	public GameObject DropObject;
	public UISprite iconSprite;
	public UILabel numsLabel;
	public UILabel lblTaskContent;

	public GameObject WinObj;
	public UIButton showNextInfoButton;
	public UIButton nextLevelButton;
	
	public GameObject FailObj;
	public UIButton RefarshLevelButton;
	public UIButton skipThisLevelButton;
	public UISprite TitleSprite;

	void Awake()
	{
		// All four handlers are registered only when nextLevelButton is assigned, and the other
		// three buttons are then dereferenced, so they must be assigned together.
		if (nextLevelButton != null)
		{
			EventDelegate.Add(nextLevelButton.onClick, LoadScenes);
			EventDelegate.Add(showNextInfoButton.onClick, ShowNextLevelDropInfo);
			EventDelegate.Add(skipThisLevelButton.onClick, SkipThisLevel);
			EventDelegate.Add(RefarshLevelButton.onClick, ReLoadScenes);
		}
	}


	/// <summary>
	/// The drop is shown only while the level is Open; any other state hides DropObject.
	/// </summary>
	public void ShowDropItems(int ItemId , int ItemNums ,LevelState thatLevelState)
	{
		if(thatLevelState==LevelState.Open){
			iconSprite.spriteName = SpriteNameHelper.GetSpriteName(ItemId);
			numsLabel.text = ItemNums.ToString();
			DropObject.SetActive(true);
		}else{
			DropObject.SetActive(false);
		}
	}

	public void ShowTaskPanelOnSucess(int ItemId , int ItemNums,bool showDropItem)
	{
        if (showDropItem)
        {
            iconSprite.spriteName = SpriteNameHelper.GetSpriteName(ItemId);
            numsLabel.text = ItemNums.ToString();
            DropObject.SetActive(true);
        }
        else
        {
            DropObject.SetActive(false);
        }
		TitleSprite.spriteName = "win_title";
		skipThisLevelButton.gameObject.SetActive (false);
		// A result of {-1, -1} means there is no next level, so neither next-level button is
		// offered.
		int[] nextGateId_LevelId = LevelSelectPanel.Instance.GetNextGateIdAndLevelId ();
        if (nextGateId_LevelId[0] == -1 && nextGateId_LevelId[1] == -1)
        {
            nextLevelButton.gameObject.SetActive(false);
			showNextInfoButton.gameObject.SetActive(false);
        }
        else
        {
            // The next-level button stays hidden until ShowNextLevelDropInfo turns it on. From
            // here on, CurrentBattleInfo points at the next level, so the info view and the next
            // load act on it.
            nextLevelButton.gameObject.SetActive(false);
			showNextInfoButton.gameObject.SetActive(true);
            Singleton<SceneManager>.GetInstance.CurrentBattleInfo= new BattleSceneInfo(Singleton<SceneManager>.GetInstance.GetSceneTypeByMapIndex(nextGateId_LevelId[0]), nextGateId_LevelId[0], nextGateId_LevelId[1]);
        }
        WinObj.SetActive(true);
        FailObj.SetActive(false);
	}

	public void ShowTaskPanelOnFail (int ItemId , int ItemNums,bool showDropItem)
	{
        if (showDropItem)
        {
            iconSprite.spriteName = SpriteNameHelper.GetSpriteName(ItemId);
            numsLabel.text = ItemNums.ToString();
            DropObject.SetActive(true);
        }
        else
        {
            DropObject.SetActive(false);
        }
		TitleSprite.spriteName = "shibaibiao";
		// On a fail, nextLevelButton is shown directly and CurrentBattleInfo is left unchanged, so
		// pressing it replays the failed level through LoadScenes.
		nextLevelButton.gameObject.SetActive (true);
		showNextInfoButton.gameObject.SetActive(false);
		skipThisLevelButton.gameObject.SetActive (true);
        WinObj.SetActive(false);
        FailObj.SetActive(true);
	}

	/// <summary>
	/// With a balance of at least 100 Bucks, this deducts 100 and grants the task drop if it is
	/// still unclaimed. It then marks the level Success, opens the next level and shows the win
	/// layout. With less than 100, it opens UINoMoneyPanel and changes nothing.
	/// </summary>
	public void SkipThisLevel()
	{
        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks) >= 100)//钻石判断
        {   
			//扣除钻石
			InventoryManager.instance.AddItemCount((InventoryManager.ComsumableType)InventoryManager.CurrencyType.Bucks, -100, InventoryManager.TransactionType.SkipLevel,100,string.Empty);
			BattleSceneInfo m_battleinfo = Singleton<SceneManager>.GetInstance.CurrentBattleInfo;
			int m_gateId = m_battleinfo.gateId;
			int m_levelId = m_battleinfo.levelId;
			LevelTask taskTemp = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel (m_gateId, m_levelId);
			bool ifDropRewards = false;
			// The state is read before SetLevelState marks the level Success below; read
			// afterwards, it would never be Open and the drop would be withheld.
			LevelState temp_State = Singleton<LevelTaskHolder>.GetInstance.GetLevelState(m_gateId, m_levelId);
			if(temp_State == LevelState.Open && taskTemp != null){//如果奖励没领取
				ifDropRewards = true;
				InventoryManager.instance.AddItemCount(taskTemp.DropItemType,taskTemp.DropItemNums,InventoryManager.TransactionType.Task, 0);
			}
            if (DataLogSDK.Instance != null)
            {
                // The log key is a 1-based "gate-level", e.g. gateId 0 and levelId 4 give "1-5".
                // CurrentBattleInfo still holds the skipped level here, because
                // ShowTaskPanelOnSucess has not yet moved it.
                DataLogSDK.Instance.ChapterLevelLogFuncForSDK((Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId+1)+"-"+(Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId+1), ChapterLevelStatus.Complete,string.Empty);
            }
			Singleton<LevelTaskHolder>.GetInstance.SetLevelState(m_gateId,m_levelId,LevelState.Success);
			int[] nextGateId_LevelId = LevelSelectPanel.Instance.GetNextGateIdAndLevelId ();
			if (nextGateId_LevelId[0] != -1 && nextGateId_LevelId[1] != -1) {
				Singleton<LevelTaskHolder>.GetInstance.SetLevelState(nextGateId_LevelId[0],nextGateId_LevelId[1],LevelState.Open);
			}
			
			// A level with no task entry has no drop to show.
			ShowTaskPanelOnSucess(taskTemp != null ? (int)taskTemp.DropItemType : 0, taskTemp != null ? taskTemp.DropItemNums : 0, ifDropRewards);
			// Must come after ShowTaskPanelOnSucess, which sets "win_title", so that the skip
			// result keeps this title.
			TitleSprite.spriteName = "renwu";
			CommonMessage.ShowMessage("挑战成功！奖励已发放");
		}
		else{
			UINoMoneyPanel.Instance.Show(true);
		}
	}
	/// <summary>
	/// Logs the current level as failed, then reloads whatever level CurrentBattleInfo points at.
	/// </summary>
	public void ReLoadScenes()
	{
        if (DataLogSDK.Instance != null)
        {
            DataLogSDK.Instance.ChapterLevelLogFuncForSDK((Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId + 1) + "-" + (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId + 1), ChapterLevelStatus.Fail, "失败");
        }
        LoadScenes();
	}

	/// <summary>
	/// Does nothing unless SceneManager.XiaoHaoTili returns true. Otherwise it resets the time
	/// scale and saves mission progress. It then exits KeychainPrefs batch mode before saving, and
	/// logs and loads the level in CurrentBattleInfo.
	/// </summary>
	void LoadScenes () {
        if (Singleton<SceneManager>.GetInstance.XiaoHaoTili())
        {//消耗体力
			GameController.ResetTimeScale();
			Singleton<LevelTaskHolder>.GetInstance.CurrChoseMapChapterIndex = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
            MissionManager.Singleton.SaveActiveMissionsProgress();
			KeychainPrefs.ExitBatchMode();
            KeychainPrefs.Save();
            // For levelId 9, bossType comes from the Target of the DestroyedEnemyMission on
            // tasks[0] of the level task, so that level needs such a task.
            if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId == 9)
            {
                int gateId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
                int levelId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;

                LevelTask taskTemp = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId);
                Singleton<SceneManager>.GetInstance.CurrentBattleInfo.bossType = (BossType)taskTemp.tasks[0].GetComponent<DestroyedEnemyMission>().Target;
            }

            if (DataLogSDK.Instance != null)
            {
                DataLogSDK.Instance.ChapterLevelLogFuncForSDK((Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId + 1) + "-" + (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId + 1), ChapterLevelStatus.Begin, string.Empty);
            }
            Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_NormalLevel);
        }
	}

	/// <summary>
	/// After a win, CurrentBattleInfo already refers to the next level, so this shows the next
	/// level's task and drop, not the finished level's.
	/// </summary>
	public void ShowNextLevelDropInfo () {
		BattleSceneInfo m_battleinfo = Singleton<SceneManager>.GetInstance.CurrentBattleInfo;
		LevelSelect (m_battleinfo.gateId,m_battleinfo.levelId,Singleton<SceneManager>.GetInstance.GetSceneTypeByMapIndex(m_battleinfo.gateId));
	}


	/// <summary>
	/// Swaps showNextInfoButton for nextLevelButton and changes the parent's Background sprite, so
	/// the parent needs a child named Background. A missing task clears the description and hides
	/// the drop.
	/// </summary>
	void LevelSelect (int gateId , int levelId, LevelSceneType sceneType) {
		transform.parent.FindChild("Background").GetComponent<UISprite> ().spriteName = "renwu";
		lblTaskContent.gameObject.SetActive (true);
		nextLevelButton.gameObject.SetActive (true);
		showNextInfoButton.gameObject.SetActive (false);
		LevelTask taskTemp = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel (gateId, levelId);
		if (taskTemp != null) {
			lblTaskContent.text = taskTemp.levelTaskDes;
			if (Singleton<LevelTaskHolder>.GetInstance.GetLevelState(gateId,levelId)==LevelState.Open){
				iconSprite.spriteName = SpriteNameHelper.GetSpriteName((int)taskTemp.DropItemType);
				numsLabel.text = taskTemp.DropItemNums.ToString();
				DropObject.SetActive(true);
			}else{
				DropObject.SetActive(false);
			}
		} else {
			lblTaskContent.text =string.Empty;
			DropObject.SetActive(false);
		}
	}
	/// <summary>
	/// Runs the same reset and save sequence as LoadScenes, without the XiaoHaoTili check, then
	/// loads level select.
	/// </summary>
	public void ReturnScenesSelect () {
        GameController.ResetTimeScale();
        MissionManager.Singleton.SaveActiveMissionsProgress();
		KeychainPrefs.ExitBatchMode();
        KeychainPrefs.Save();
		Singleton<SceneManager>.GetInstance.LoadToScene (SceneType.SceneType_LevelSelect);
	}
}
