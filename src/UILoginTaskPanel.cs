/*
 * Grants a seven-day login reward at most once per day and shows the day grid. Awake hides the
 * panel and calls GetNetTime_Local. That method loads the reward table once and compares the
 * stored last-claim time with the local clock; if the player is eligible, it takes the stored day
 * (or 1) and runs UIInit. UIInit marks each UITask_Day as past, current or future, then grants and
 * records the current day's reward. The panel is shown only after SigeInstance's animation ends.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using System.Collections.Generic;

public class UILoginTaskPanel : MonoBehaviour {

	public static UILoginTaskPanel Instance;

	private List<TaskClass> LoginTask = new List<TaskClass>();

    public SigeAnimationPanel SigeInstance;
	bool DataInit;
	public List<UITask_Day> taskDay = new List<UITask_Day>();

    public GameObject UILoginTaskObject;

	public bool DataInitFag = false;

	long ServerTicks;
	int CurrDays;//当前是第几天 
	/// <summary>
	/// Starts at 1 on every load; UIInit raises it on a wrap past day 7 and stores it as
	/// lastGetLoginRewardDayLoop.
	/// </summary>
	int Loops = 1;

	public UILoginTaskPanel () {
		Instance = this;
	}

	void Awake () {
		UILoginTaskObject.SetActive (false);
		GetNetTime_Local ();
	}

	long GetServerTicks () 
	{
		return DateTime.Now.Ticks;
	}

	IEnumerator GetNetTime () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			yield return new WaitForSeconds(1);
		} else {
			WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
			yield return www;
			if (www.error == null) {
				if (www.text.Contains ("=")) {
					string[] splits = www.text.Split ('=');
					string time = splits [1];
					try {
						ServerTicks = Convert.ToInt64 (time);
						if(ServerTicks == 0)
						{
							UILoginTaskObject.SetActive (false);
							yield break;
						}
						DataInitFunc ();
						DateTime serverSpan =new DateTime (GetServerTicks ());
						long lastGetRewardTime = 0;
						string lastTime = KeychainPrefs.GetString ("lastGetLoginRewardTime");
						if (!string.IsNullOrEmpty(lastTime))
						{
							lastGetRewardTime = Convert.ToInt64 (lastTime);
						}
						DateTime lastRewardSpan = new DateTime (lastGetRewardTime);
						Debug.Log ("上次领取时间为" + lastRewardSpan);

						int temp_loop = KeychainPrefs.GetInt("lastGetLoginRewardDayLoop");
						if (lastRewardSpan< serverSpan && lastRewardSpan.DayOfYear != serverSpan.DayOfYear && temp_loop<LoginTask[0].Loops) {
							int totalDays  = KeychainPrefs.GetInt("lastGetLoginRewardDay");
							if(totalDays > 0)
							{
								CurrDays = totalDays;
							}
							else
							{
								CurrDays = 1;
							}					
							UIInit();
						}else{
							UILoginTaskObject.SetActive (false);
						}
					} catch (Exception e) {
						Debug.Log (e.Message);
						yield break;
					}
				}
			}
		}
	}
	/// <summary>
	/// The player is eligible only when the stored claim time is earlier than now, falls on a
	/// different day of year, and the stored loop count is below LoginTask[0].Loops. Any exception,
	/// such as an empty table making LoginTask[0] throw or a non-numeric stored time, is swallowed,
	/// and the panel stays hidden from Awake.
	/// </summary>
	public void GetNetTime_Local(){
		try {
			DataInitFunc ();
			DateTime serverSpan = new DateTime(GetServerTicks()); 
			long lastGetRewardTime = 0;
			string lastTime = KeychainPrefs.GetString ("lastGetLoginRewardTime");
			if (!string.IsNullOrEmpty(lastTime))
			{
				lastGetRewardTime = Convert.ToInt64 (lastTime);
			}
			DateTime lastRewardSpan = new DateTime (lastGetRewardTime);
			Debug.Log ("上次领取时间为" + lastRewardSpan);
			int temp_loop = KeychainPrefs.GetInt("lastGetLoginRewardDayLoop");
			if (lastRewardSpan< serverSpan && lastRewardSpan.DayOfYear != serverSpan.DayOfYear && temp_loop<LoginTask[0].Loops) {
				int totalDays  = KeychainPrefs.GetInt("lastGetLoginRewardDay");
				if(totalDays > 0)
				{
					CurrDays = totalDays;
				}
				else
				{
					CurrDays = 1;
				}									
				UIInit();

			}else{
				UILoginTaskObject.SetActive (false);
			}
		}  catch (Exception) {
		}
	}

	/// <summary>
	/// DataInit is set before loading, so the table is read at most once, even when parsing yields
	/// null. Element 0 of the JSON array is skipped.
	/// </summary>
	private void DataInitFunc () {
		if (DataInit) {
			return ;
		}
		DataInit = true;

		TextAsset asset =  (TextAsset)Resources.Load ("txt/Receive");
		List<object> list = Json.Deserialize (asset.text) as List<object>;
		
		if (list == null) {
			return; 
		}
		for(int i=1;i<list.Count;i++)
		{
			TaskClass task = new TaskClass(list[i]);
			LoginTask.Add(task);
		}
	}

	/// <summary>
	/// Runs only with exactly seven entries, and reads LoginTask[i] for each taskDay cell, so
	/// taskDay may hold at most seven cells. With CurrDays 3, the entry whose Day is 3 gets
	/// IsCurrDay 2, is granted, and stores day 4; Days 1 and 2 get 1, and Days 4 to 7 get 0.
	/// </summary>
	private void UIInit(){
		if (LoginTask.Count > 0 && LoginTask.Count == 7) {
			for (int i =0, max = taskDay.Count; i < max ; i++) {
				taskDay[i].ItemNums = LoginTask[i].Nums;
				taskDay[i].ItemType = LoginTask[i].ItemId;
				

				if(LoginTask[i].Day == CurrDays)
				{
					taskDay[i].IsCurrDay = 2;
					// Written as DateTime.Now ticks, the same format GetNetTime_Local parses back
					// with Convert.ToInt64.
					KeychainPrefs.SetString ("lastGetLoginRewardTime", System.DateTime.Now.Ticks.ToString ());
					int tempCurr=CurrDays;
					tempCurr++;
					// On day 7, tempCurr becomes 8 and wraps to 1, and Loops is raised before both
					// values are stored.
					if (tempCurr>7) {
						
						tempCurr=1;
						if(Loops<=0)
						 Loops=1;
						
						Loops++;
					}
					KeychainPrefs.SetInt("lastGetLoginRewardDayLoop",Loops);
					KeychainPrefs.SetInt("lastGetLoginRewardDay",tempCurr);		
					
					InventoryManager.instance.AddItemCount((GrenadeManager.GrenadeType)taskDay[i].ItemType, taskDay[i].ItemNums, InventoryManager.TransactionType.LoginTask, 0);
					LevelSelectPanel.Instance.RefreshZuanShi();
				}else if(LoginTask[i].Day < CurrDays){
					taskDay[i].IsCurrDay = 1;
				}else if(LoginTask[i].Day > CurrDays){
					taskDay[i].IsCurrDay = 0;
				}
			}

			StartCoroutine(WaitSigeAimation());
		}else{
			UILoginTaskObject.SetActive (false);
		}
		
	}	

	/// <summary>
	/// Polls every 0.1 seconds until the animation ends; the reward has already been granted before
	/// the panel appears.
	/// </summary>
	IEnumerator WaitSigeAimation(){
		while (SigeInstance.IsPlaySigeAimation) {
			yield return new WaitForSeconds(0.1f);
		}
		UILoginTaskObject.SetActive (true);
	}


	public void CloseThisPanel(){
		//成功领取
		UILoginTaskObject.SetActive (false);
	}
}
