/*
 * Drives the level-select screen: it wires the buttons that open a level's task popup, the endless
 * popup, and the stamina (体力) and diamond shops. It also regenerates stamina one point per
 * interval of secondsPerMinute * RecoverTiLiTime seconds, up to MaxTiLi. Awake first credits the
 * points earned while the game was closed, using the persisted LastTime and NextTime values, and
 * then sets m_next, the absolute moment the next point is due. While stamina is below the cap,
 * Update counts down against m_next and grants points once that moment has passed. XiaoHaoTili
 * spends one point before a normal or endless level loads, and LevelSelect fills CurrentBattleInfo
 * so the start button knows which gate and level to load.
 */
using UnityEngine;

public class LevelSelectPanel : MonoBehaviour
{

    /// <summary>
    /// Static handle assigned in the constructor, so it refers to the most recently constructed
    /// panel.
    /// </summary>
    public static LevelSelectPanel Instance;
    GameObject currentSelectObj;
    Vector3 m_touchedPosition;
    public RaycastHit lastHit;
    float touchTime;
    public GameObject btnEndless;
    public GameObject btnBoss;
    public GameObject objNormalTask;
    public UILabel lblTaskContent;
    public GameObject btnNormalClose;
    public GameObject btnNormalStart;


    public GameObject objEndlessPanel;
    public UILabel lblMaxScore;
    public GameObject btnEndlessClose;
    public GameObject btnEndlessStart;

    public GameObject btnTili;//体力
    public UILabel lblTili;
    public UILabel lblOffTime;
    public GameObject btnZuanshi;//钻石
    public UILabel lblZuanshi;
    public UILabel lblCoins;


    public ShopPanel tilishop;
    public ShopPanel coinsshop;
    public ShopPanel zuanShiShop;

    public LevelSelectPanel()
    {
        Instance = this;
    }
    /// <summary>
    /// 掉落的材料的图片
    /// </summary>
    public UISprite TaskItemsSprite;
    /// <summary>
    /// 掉落的材料的数目
    /// </summary>
    public UILabel TaskItemNums;

    bool bePanelOpen = false;
    /// <summary>
    /// secondsPerMinute * RecoverTiLiTime is the full regen interval in seconds.
    /// </summary>
    private int secondsPerMinute = 60;
    /// <summary>
    /// Prefs key for the time of the last stamina settlement, in ConvertDateTimeInt seconds.
    /// </summary>
    string strLastTime = "LastTime";


    #region 体力

    public int currentTili;
    public int lastTime;
    /// <summary>
    /// Seconds left until the next point. It is persisted under strNextTime and recomputed from
    /// m_next every frame while stamina is below MaxTiLi.
    /// </summary>
    public int remainTime;
    string strNextTime = "NextTime";
    /// <summary>
    /// Absolute time, in ConvertDateTimeInt seconds, when the next point falls due. Only
    /// ResetRemainTime assigns it.
    /// </summary>
    int m_next;


    #endregion

    void Awake()
    {
        int Num = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili);

        RefreshZuanShi();
        {
            //关闭游戏时的时间
            lastTime = KeychainPrefs.GetInt(strLastTime, ConvertDateTimeInt(System.DateTime.Now));

            //关闭游戏时,最后一个计时还剩余的时间
            remainTime = KeychainPrefs.GetInt(strNextTime, secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime);

            //当前时间
            int timeOff = ConvertDateTimeInt(System.DateTime.Now);

            //根据上次登陆游戏的时间计算可恢复的体力值
            int tilirecover = (timeOff - lastTime) / (secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime);

            // Worked example with a 300-second interval, 700 seconds elapsed and 200 seconds saved
            // in remainTime: tilirecover is 2, dtime is 100, and remainTime becomes 100.
            int dtime = (timeOff - lastTime) % (secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime);

            // A gap of zero or less, such as after the clock is set back, credits nothing. The
            // loaded values are simply saved again below.
            if ((timeOff - lastTime) > 0)
            {
                // When stamina is already full, nothing is added and remainTime keeps its saved
                // value; only lastTime moves forward.
                if (Num < SYNONIAGameParameters.MaxTiLi)
                {
                    if (Num + tilirecover <= SYNONIAGameParameters.MaxTiLi)
                    {
                        Num = InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Tili, tilirecover,
                            InventoryManager.TransactionType.None, 0, string.Empty);
                        // This can drop to zero or below; Update then grants the points due on its
                        // first frame and carries the overshoot into the next countdown.
                        remainTime = remainTime - dtime;
                    }
                    else
                    {
                        // More points are due than fit, so the count is topped up to MaxTiLi. The
                        // countdown then restarts at a full interval, because Update does not run
                        // it while stamina is full.
                        int tili = SYNONIAGameParameters.MaxTiLi - Num;

                        Num = InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Tili, tili,
                            InventoryManager.TransactionType.None, 0, string.Empty);

                        remainTime = secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime;
                    }
                }

                lastTime = ConvertDateTimeInt(System.DateTime.Now);
            }
            else
            {

            }

            // Both values are saved before ResetRemainTime anchors m_next at now + remainTime.
            // This must come after every change to remainTime above.
            KeychainPrefs.SetInt(strLastTime, lastTime);
            KeychainPrefs.SetInt(strNextTime, remainTime);
            ResetRemainTime();
        }

        lblTili.text = Num + "/" + SYNONIAGameParameters.MaxTiLi;
        lblOffTime.text = UtilScript.GetTimeformat(remainTime);

        // The countdown label is shown only while stamina is below the cap.
        if (Num >= SYNONIAGameParameters.MaxTiLi)
        {
            lblOffTime.gameObject.SetActive(false);
        }
        else
        {
            lblOffTime.gameObject.SetActive(true);
        }

        UIEventListener.Get(btnEndless).onClick = OnClickEndless;
        UIEventListener.Get(btnBoss).onClick = OnClickBoss;
        UIEventListener.Get(btnNormalStart).onClick = OnClickNormalStart;
        UIEventListener.Get(btnNormalClose).onClick = OnClickNormalClose;
        UIEventListener.Get(btnEndlessStart).onClick = OnClickEndlessStart;
        UIEventListener.Get(btnEndlessClose).onClick = OnClickEndlessClose;
        UIEventListener.Get(btnTili).onClick = OnClickTili;
        UIEventListener.Get(btnZuanshi).onClick = OnClickZuanshi;

        objNormalTask.SetActive(false);
        objEndlessPanel.SetActive(false);
        tilishop.gameObject.SetActive(false);
        zuanShiShop.gameObject.SetActive(false);
        // Each shop reports purchases through OnNumChange, which refreshes the stamina, diamond
        // and coin labels.
        tilishop.OnNumChange = OnNumChange;
        coinsshop.OnNumChange = OnNumChange;
        zuanShiShop.OnNumChange = OnNumChange;

        tilishop.OnNotEnough = OnNotEnough;
        coinsshop.OnNotEnough = OnNotEnough;
        zuanShiShop.OnNumChange = OnNumChange;

        // Best endless score read from prefs, or 0 when none is stored.
        int maxScore = KeychainPrefs.GetInt("bestScore", 0);
        lblMaxScore.text = maxScore.ToString();
    }

    void OnNotEnough()
    {
        // A shop reporting a shortfall opens the diamond shop, which closes the stamina shop if it
        // is open.
        OnClickZuanshi(null);
    }

    void OnNumChange(InventoryManager.ComsumableType type)
    {
        // The type argument is ignored; all three counters are re-read.
        int Num = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili);
        lblTili.text = Num + "/" + SYNONIAGameParameters.MaxTiLi;
        RefreshZuanShi();
    }

    public void RefreshZuanShi()
    {
        lblZuanshi.text =InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks).ToString();
        lblCoins.text = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins).ToString();
    }

    /// <summary>
    /// Only one of the stamina and diamond shops is shown at a time, and beOpen records which one
    /// is open.
    /// </summary>
    void OnClickZuanshi(GameObject go)
    {
        //关闭体力panel
        if (tilishop.beOpen)
        {
            tilishop.gameObject.SetActive(false);
            tilishop.beOpen = false;
        }
        zuanShiShop.beOpen = true;
        zuanShiShop.gameObject.SetActive(true);

    }

    void OnClickTili(GameObject go)
    {
        //关闭钻石panel
        if (zuanShiShop.beOpen)
        {
            zuanShiShop.gameObject.SetActive(false);
            zuanShiShop.beOpen = false;
        }
        tilishop.beOpen = true;
        tilishop.gameObject.SetActive(true);
    }


    void ResetRemainTime()
    {
        // Converts the relative remainTime into the absolute deadline that Update compares
        // against.
        m_next = ConvertDateTimeInt(System.DateTime.Now) + remainTime;
    }

    public bool XiaoHaoTili()
    {
        // With zero stamina, shows a message and returns false; callers load a scene only when
        // this returns true.
        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili) > 0)
        {
            int Num = InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Tili, -1,
                        InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
            //体力从满值开始时，暂停恢复体力，否则会瞬间恢复一个体力值
            if (Num == SYNONIAGameParameters.MaxTiLi - 1)
            {
                // While stamina is full, Update never advances m_next, so it may lie in the past.
                // Restarting the full interval here prevents an instant point right after the
                // first spend.
                lastTime = ConvertDateTimeInt(System.DateTime.Now);
                remainTime = secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime;
                KeychainPrefs.SetInt(strLastTime, lastTime);
                KeychainPrefs.SetInt(strNextTime, remainTime);
                ResetRemainTime();
            }

            lblTili.text = Num + "/" + SYNONIAGameParameters.MaxTiLi;
            return true;
        }
        else
        {
            CommonMessage.ShowMessage("体力不足");
            return false;
        }
    }

    void OnClickEndlessClose(GameObject go)
    {
        objEndlessPanel.SetActive(false);
    }

    void OnClickEndlessStart(GameObject go)
    {
        // Stamina is spent before the endless scene loads; the popup stays open if none is left.
        if (XiaoHaoTili())
        {
            Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_Endless);
        }

    }

    void OnClickNormalClose(GameObject go)
    {
        objNormalTask.SetActive(false);
    }

    void OnClickNormalStart(GameObject go)
    {
        if (XiaoHaoTili())
        {
            // The start button is hidden before loading; LevelSelect shows it again for the next
            // task.
            btnNormalStart.SetActive(false);

            //Boss战还涉及到参数传递, 不然只会随机产生一种 Boss
            if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId == 9)
            {
                // Level index 9 is treated as a boss stage: its boss type comes from the Target of
                // the DestroyedEnemyMission on the task's first mission.
                int gate = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
                int level = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;

                LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gate, level);
                Singleton<SceneManager>.GetInstance.CurrentBattleInfo.bossType =
                    (BossType)task.tasks[0].GetComponent<DestroyedEnemyMission>().Target;
            }

            if (null != DataLogSDK.Instance)
            {
                // The log label is one-based "gate-level"; for example, gateId 0 and levelId 2
                // give "1-3".
                DataLogSDK.Instance.ChapterLevelLogFuncForSDK(
                    (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId + 1) + "-" +
                    (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId + 1),
                    ChapterLevelStatus.Begin,
                    string.Empty);
            }

            Singleton<LevelTaskHolder>.GetInstance.CurrChoseMapChapterIndex = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
            Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_NormalLevel);
        }

    }


    void OnClickBoss(GameObject go)
    {
        // The boss scene loads straight away, with gate and level 0 and no stamina check.
        Singleton<SceneManager>.GetInstance.CurrentBattleInfo = new BattleSceneInfo(LevelSceneType.LevelScene_Boss, 0, 0);
        Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_Boss);
    }


    void OnClickEndless(GameObject go)
    {
        // The battle info is set now, but the scene only loads from the popup's start button.
        Singleton<SceneManager>.GetInstance.CurrentBattleInfo = new BattleSceneInfo(LevelSceneType.LevelScene_Endless, 0, 0);
        objEndlessPanel.SetActive(true);
    }

    void Start()
    {
        //关闭上一场景的loading
        if (null != Singleton<LoadingScript>.GetInstance)
        {
            // Hides the loading display left over from the previous scene.
            Singleton<LoadingScript>.GetInstance.Display(false);
        }

    }

    //计时文字
    void UpdateTimeText()
    {
        lblOffTime.text = UtilScript.GetTimeformat(remainTime);
    }


    void Update()
    {
        {
            int tiliNum = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili);
            //当体力条不满时计时自动恢复
            if (tiliNum < SYNONIAGameParameters.MaxTiLi)
            {
                // Recomputed from the fixed deadline each frame, so frame timing cannot make the
                // countdown drift.
                remainTime = m_next - ConvertDateTimeInt(System.DateTime.Now);

                //计时结束时恢复1点体力
                // After a pause every point that fell due is granted, up to MaxTiLi, and the
                // countdown keeps the seconds already run past the last one.
                if ((remainTime) <= 0)
                {
                    // Worked example with a 300-second interval and remainTime -650: integer
                    // division gives -2, so due is 3, and remainTime becomes 300 + (-50) = 250. A
                    // remainTime of exactly 0 gives due 1 and a fresh 300 seconds.
                    int due = 1 - remainTime / (secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime);
                    remainTime = secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime + remainTime % (secondsPerMinute * SYNONIAGameParameters.RecoverTiLiTime);
                    // The grant is capped so the count never goes past MaxTiLi.
                    int Num = InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Tili, Mathf.Min(due, SYNONIAGameParameters.MaxTiLi - tiliNum),
                        InventoryManager.TransactionType.None, 0, string.Empty);
                    lblTili.text = Num.ToString() + "/" + SYNONIAGameParameters.MaxTiLi;

                    // The new state is saved and m_next is re-anchored in the same frame, so a
                    // restart resumes from these values.
                    lastTime = ConvertDateTimeInt(System.DateTime.Now);
                    KeychainPrefs.SetInt(strLastTime, lastTime);
                    KeychainPrefs.SetInt(strNextTime, remainTime);
                    ResetRemainTime();
                }

                UpdateTimeText();
                lblOffTime.gameObject.SetActive(true);
            }
            else
            {
                lblOffTime.gameObject.SetActive(false);
            }
        }



        if (Input.GetKey(KeyCode.S))
        {
            XiaoHaoTili();
        }
    }

    void LevelSelect(GameObject go)
    {
        // Objects without a LevelItem component are ignored.
        LevelItem item = go.GetComponent<LevelItem>();
        if (item != null)
        {
            LevelSelect(item.gateIndex, item.levelIndex, item.sceneType);
        }
    }

    public void LevelSelect(int gateId, int levelId, LevelSceneType sceneType)
    {
        // Nothing happens when no task exists for this gate and level.
        LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId);
        if (task != null)
        {
            // The drop preview, showing the item sprite and count, is shown only for levels in the
            // Open state.
            if(Singleton<LevelTaskHolder>.GetInstance.GetLevelState(gateId,levelId) == LevelState.Open)
            {

                TaskItemsSprite.spriteName = SpriteNameHelper.GetSpriteName((int)task.DropItemType);

                TaskItemNums.text = task.DropItemNums.ToString();                
                TaskItemsSprite.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                TaskItemsSprite.transform.parent.gameObject.SetActive(false);
            }

            lblTaskContent.text = task.levelTaskDes;
            // This is the battle info that OnClickNormalStart reads when the start button is
            // pressed.
            Singleton<SceneManager>.GetInstance.CurrentBattleInfo = new BattleSceneInfo(sceneType, gateId, levelId);
            objNormalTask.SetActive(true);
            btnNormalStart.SetActive(true);
        }
    }

    /// <summary>
    /// Advances the current gate and level, both indexed 0 to 9. For example, gate 2 level 9 gives
    /// {3, 0}, and gate 9 level 9 gives {-1, -1}.
    /// </summary>
    public int[] GetNextGateIdAndLevelId()
    {
        int gateId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
        int levelId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId + 1;

        if(levelId > 9)
        {
            gateId += 1;
            if(gateId > 9)
            {
                return new int[] { -1, -1 };
            }

            

            levelId = 0;
        }
        return new int[] { gateId, levelId };
    }

    /// <summary>
    /// 时间转换成整数
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // Converts the Unix epoch to local time so it can be subtracted from the local
        // DateTime.Now, giving whole seconds since the epoch.
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

}
