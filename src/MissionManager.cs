/*
 * Runs a three-slot mission system. Awake registers the instance and wires the reset buttons, and
 * Load clones every mission from the MissionHolder prefab into easy, medium and hard pools, with
 * finished ones in unavailable pools, then restores or draws the active slots. RequestNewMission
 * and GetRandomMission fill a slot by the difficulty the current level row gives it, recycling
 * finished missions when a pool runs dry. CompleteMission feeds XP to the IncreaseXP coroutine,
 * which animates the bars and calls LevelUp once the level's requirement is met. Level, XP, slot
 * keys and starter-mission flags persist through KeychainPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MissionManager : MonoBehaviour
{
    private static MissionManager _Singleton;
    /// <summary>
    /// Returns the instance Awake stored; if read before that, it warns, searches the scene and
    /// logs an error, returning null, when no MissionManager exists.
    /// </summary>
    public static MissionManager Singleton
    {
		get{
			if(_Singleton == null)
			{
				UtilScript.LogWarning("Mission Manager is not set, make sure you're not trying to call it before Awake.");
				_Singleton = FindObjectOfType(typeof(MissionManager)) as MissionManager;
				if(_Singleton == null)
				{
					UtilScript.LogError("Failed to find MissionManager in scene.");
				}
			}
			
			return _Singleton;
		}
		set{ _Singleton = value; }
	}
    /// <summary>
    /// Objects that OnFinishedLoadingMissions notifies; Awake replaces this list, so listeners have
    /// to register after Awake has run.
    /// </summary>
    public List<GameObject> MissionsLoadedListeners;
    [SerializeField]
    private int _MissionLevel;
    /// <summary>
    /// Reading wraps the raw level into the table, e.g. with 10 rows a raw 23 gives 23 - 2 * 10 =
    /// 3; writing clamps negatives to 0 and saves the raw value under Mission_Level. Code that
    /// advances a level writes _MissionLevel + 1 so the raw count keeps rising while the index
    /// cycles.
    /// </summary>
    public int MissionLevel
    {
        get
        {
            if (_MissionLevel > PlayerLevels.Length - 1)
            {
                int mult = _MissionLevel / PlayerLevels.Length;
                return _MissionLevel - (mult * PlayerLevels.Length);
            }
            return _MissionLevel;
        }
        set
        {
            if (value < 0)
            {
                _MissionLevel = 0;
            }
            else
            {
                _MissionLevel = value;
            }
            KeychainPrefs.SetInt("Mission_Level", _MissionLevel);
        }
    }
    /// <summary>
    /// One-based and unwrapped, so it keeps rising past the table length while MissionLevel cycles
    /// back.
    /// </summary>
    public int DisplayLevel
    {
        get
        {
            return _MissionLevel + 1;
        }
    }
    public UILabel[] LevelLabels;
    public UISlider[] XPBars;
    public UIButton ResetCurrentButton;
    public UIButton GetNewButton;
    public UIButton ResetAll;
    [SerializeField]
    private int _XP;
    /// <summary>
    /// Running XP total for IncreaseXP; calls made while an animation runs add to it instead of
    /// starting a second animation.
    /// </summary>
    private int AddXP;
    /// <summary>
    /// Clamped to zero or more and saved under Mission_XP on every write.
    /// </summary>
    public int XP
    {
        get
        {
            return _XP;
        }
        set
        {
            if (value < 0)
            {
                _XP = 0;
            }
            else
            {
                _XP = value;
            }
            KeychainPrefs.SetInt("Mission_XP", _XP);
        }
    }
    /// <summary>
    /// True while IncreaseXP animates or a level-up dialog is open; the refresh routines wait for
    /// it to clear.
    /// </summary>
    public bool RunningXPAnimation;
    /// <summary>
    /// When set, the next Update turns surplus XP into levels and redraws every bar and label, then
    /// clears it.
    /// </summary>
    public bool UpdateLevelAndXP;
    /// <summary>
    /// Fraction of the current row's requirement, e.g. 30 XP of 120 gives 0.25; it is not clamped,
    /// so it can pass 1.
    /// </summary>
    public float GetXPProgress
    {
        get
        {
            return (float)XP / (float)PlayerLevels[MissionLevel].ReqXP;
        }
    }
    /// <summary>
    /// One row of the level table: the XP that finishes the level, the difficulty each of the three
    /// slots draws at, and the coin reward for finishing it.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public int ReqXP;
        public Mission.DifficultyType Slot1;
        public Mission.DifficultyType Slot2;
        public Mission.DifficultyType Slot3;
        public int RewardAmount;
    }
    public Level[] PlayerLevels;
    /// <summary>
    /// Starter mission keys still to be handed out, first one next; Load drops those already
    /// flagged as complete.
    /// </summary>
    public List<string> HardcodedMissions;
    /// <summary>
    /// Full starter list from Load, kept so ResetAllMissions can restore the queue.
    /// </summary>
    private List<string> HardcodedMissionsCache;
    /// <summary>
    /// Three slots; a slot whose level difficulty is None stays null.
    /// </summary>
    public Mission[] ActiveMissions;
    public List<Mission> EasyMissionPool;
    public List<Mission> MediumMissionPool;
    public List<Mission> HardMissionPool;
    /// <summary>
    /// Finished or retired missions; GetRandomMission moves them back into the matching pool when
    /// that pool has no candidate left.
    /// </summary>
    public List<Mission> UnavailableEasyMissionPool;
    public List<Mission> UnavailableMediumMissionPool;
    public List<Mission> UnavailableHardMissionPool;
    /// <summary>
    /// Missions passed to CompleteMission; draws skip them until their difficulty's pool is
    /// recycled.
    /// </summary>
    public List<Mission> completedMissions = new List<Mission>();
    public AchievementBanner banner;
    /// <summary>
    /// KeychainPrefs keys holding each slot's mission key, by the same index as ActiveMissions.
    /// </summary>
    public static string[] MissionSlotKeys = new string[3] { "Mission_Slot1", "Mission_Slot2", "Mission_Slot3" };
	public string NukeMissionKey = "UseNuke";
    /// <summary>
    /// Handed to LevelUp by the next IncreaseXP run as the purchased flag, then cleared.
    /// </summary>
    private bool forcedLevelUp;
    public bool missionsAnimating;
    /// <summary>
    /// Slider fraction per real second, so 0.5 fills an empty bar in 2 seconds.
    /// </summary>
    public float XPIncreaseSpeed = 0.5f;
    /// <summary>
    /// Must run before other scripts read Singleton. Each assigned button gets a UIButtonMessage
    /// that calls a method of this object by name, so renaming those OnClick methods unhooks the
    /// buttons.
    /// </summary>
    public void Awake()
    {
		Singleton = this;
		
        MissionsLoadedListeners = new List<GameObject>();
        if (ResetCurrentButton)
        {
            UIButtonMessage b = ResetCurrentButton.gameObject.AddComponent<UIButtonMessage>();
            b.target = gameObject;
            b.functionName = "ResetCurrentMissionsOnClick";
            b.trigger = UIButtonMessage.Trigger.OnClick;
        }
        if (ResetAll)
        {
            UIButtonMessage b = ResetAll.gameObject.AddComponent<UIButtonMessage>();
            b.target = gameObject;
            b.functionName = "ResetAllMissionsOnClick";
            b.trigger = UIButtonMessage.Trigger.OnClick;
        }
        if (GetNewButton)
        {
            UIButtonMessage b = GetNewButton.gameObject.AddComponent<UIButtonMessage>();
            b.target = gameObject;
            b.functionName = "GetNewRandomMissionsOnClick";
            b.trigger = UIButtonMessage.Trigger.OnClick;
        }
        // Load sets level and XP first; MaxLevelReached is seeded only when it is missing, and
        // Update does nothing until that key exists.
        Load();
		if(!KeychainPrefs.HasKey("MaxLevelReached") )
		{
            KeychainPrefs.SetInt("MaxLevelReached", _MissionLevel);
        }

    }
    public void Update()
    {
        if (UpdateLevelAndXP && KeychainPrefs.HasKey("MaxLevelReached"))
        {
            // Folds surplus XP into levels, e.g. XP 250 with rows needing 100 each levels up twice
            // and leaves 50. The raw level is advanced with _MissionLevel + 1 so it keeps counting
            // while MissionLevel wraps.
            while (XP >= PlayerLevels[MissionLevel].ReqXP)
            {
                XP -= PlayerLevels[MissionLevel].ReqXP;
                MissionLevel = _MissionLevel + 1;
            }
            UpdateLevelAndXP = false;
            foreach (UISlider slider in XPBars)
            {
                slider.sliderValue = GetXPProgress;
            }
            foreach (UILabel label in LevelLabels)
            {
                label.text = "Level " + DisplayLevel;
            }
        }
    }
    public void Load()
    {
        // Level and XP are read before the slot loop, since each slot's difficulty comes from the
        // current level's row.
        HardcodedMissions = GameParameters.starterMissions.Value;
        HardcodedMissionsCache = new List<string>();
        HardcodedMissionsCache.AddRange(HardcodedMissions);

        List<string> actualHardcodedMissions = new List<string>();
        // Starter missions are flagged Hardcoded_Complete_ when handed out, so only those never
        // handed out stay queued.
        foreach (string i in HardcodedMissions)
        {
            if (KeychainPrefs.GetInt("Hardcoded_Complete_" + i, 0) == 0)
            {
                actualHardcodedMissions.Add(i);
            }
        }
        HardcodedMissions = actualHardcodedMissions;

        MissionLevel = KeychainPrefs.GetInt("Mission_Level", 0);
        XP = KeychainPrefs.GetInt("Mission_XP", 0);
        GameObject missionHolder = Resources.Load("Missions/MissionHolder") as GameObject;
        HardMissionPool = new List<Mission>();
        MediumMissionPool = new List<Mission>();
        EasyMissionPool = new List<Mission>();

        UnavailableHardMissionPool = new List<Mission>();
        UnavailableMediumMissionPool = new List<Mission>();
        UnavailableEasyMissionPool = new List<Mission>();

        ActiveMissions = new Mission[3];
        // Each child of the MissionHolder prefab is cloned under this object and keeps the child's
        // name, which FindMissionWithKey matches against. Medium and Hard go to their own pools;
        // any other difficulty, None included, is filed with the easy ones. Every clone starts
        // inactive.
        for (int i = 0; i < missionHolder.transform.childCount; i++)
        {
            Transform t = missionHolder.transform.GetChild(i);
            string name = t.name;
            GameObject cloned = Instantiate(t.gameObject) as GameObject;
            Mission mission = cloned.GetComponent<Mission>();
            mission.transform.parent = transform;
            mission.name = name;
            mission.Load();

            switch (mission.Difficulty)
            {
                case Mission.DifficultyType.Hard:
                    if (mission.IsFinished())
                    {
                        UnavailableHardMissionPool.Add(mission);
                    }
                    else
                    {
                        HardMissionPool.Add(mission);
                    }
                    break;
                case Mission.DifficultyType.Medium:
                    if (mission.IsFinished())
                    {
                        UnavailableMediumMissionPool.Add(mission);
                    }
                    else
                    {
                        MediumMissionPool.Add(mission);
                    }
                    break;
                default:
                    if (mission.IsFinished())
                    {
                        UnavailableEasyMissionPool.Add(mission);
                    }
                    else
                    {
                        EasyMissionPool.Add(mission);
                    }
                    break;
            }
            mission.gameObject.active = false;
        }
        // A slot with a saved key gets that mission back, searching the finished pools too, and
        // reloads its progress; a slot with no key draws a new one. If the current level gives the
        // slot None, the saved key is ignored and the slot stays null.
        for (int i = 0; i < 3; i++)
        {
            if (KeychainPrefs.HasKey(MissionSlotKeys[i]))
            {
                Mission.DifficultyType difficulty = Mission.DifficultyType.Easy;
                switch (i)
                {
                    case 0:
                        difficulty = PlayerLevels[MissionLevel].Slot1;
                        break;
                    case 1:
                        difficulty = PlayerLevels[MissionLevel].Slot2;
                        break;
                    default:
                        difficulty = PlayerLevels[MissionLevel].Slot3;
                        break;
                }
                if (difficulty != Mission.DifficultyType.None)
                {
                    string key = KeychainPrefs.GetString(MissionSlotKeys[i]);
                    // An empty or unknown key falls back to a random draw inside
                    // FindMissionWithKey.
                    ActiveMissions[i] = FindMissionWithKey(key, i, true);
                    ActiveMissions[i].Load();
                }
            }
            else
            {
                RequestNewMission(i);
            }

            if (ActiveMissions[i])
            {
                ActiveMissions[i].gameObject.active = true;
            }
        }
    }
    /// <summary>
    /// Retires the slot's current mission to its unavailable pool, fills the slot with the next
    /// starter mission or a random draw, and saves the slot's key, or an empty string when nothing
    /// fits.
    /// </summary>
    public void RequestNewMission(int index)
    {
        if (ActiveMissions[index])
        {
            switch (ActiveMissions[index].Difficulty)
            {
                case Mission.DifficultyType.Easy:
                    UnavailableEasyMissionPool.Add(ActiveMissions[index]);
                    break;
                case Mission.DifficultyType.Medium:
                    UnavailableMediumMissionPool.Add(ActiveMissions[index]);
                    break;
                default:
                    UnavailableHardMissionPool.Add(ActiveMissions[index]);
                    break;
            }
            ActiveMissions[index].gameObject.active = false;
        }
        // A starter mission is flagged complete as soon as it is handed out, so a restart does not
        // hand it out again; if it is already finished, a random draw takes its place.
        if (HardcodedMissions.Count > 0)
        {
            ActiveMissions[index] = FindMissionWithKey(HardcodedMissions[0], index, false);
            KeychainPrefs.SetInt("Hardcoded_Complete_" + HardcodedMissions[0], 1);
            HardcodedMissions.RemoveAt(0);
            if (ActiveMissions[index].IsFinished())
            {
                ActiveMissions[index] = GetRandomMission(index);
            }
        }
        else
        {
            ActiveMissions[index] = GetRandomMission(index);
        }
        if (ActiveMissions[index])
        {
            ActiveMissions[index].gameObject.active = true;
            // Reset clears progress, so a recycled mission starts from zero.
            ActiveMissions[index].Reset();
            KeychainPrefs.SetString(MissionSlotKeys[index], ActiveMissions[index].Key);
        }
        else
        {
            KeychainPrefs.SetString(MissionSlotKeys[index], string.Empty);
        }
    }
    /// <summary>
    /// Takes a one-based target level: setting the index to target - 2 and animating one full
    /// requirement of XP levels up once into it, e.g. target 5 sets index 3 and LevelUp moves to
    /// index 4, shown as 5. XP already held is added on top and can carry over.
    /// </summary>
    public void ForceLevelUp(int toLevelOneIdxed)
    {
        forcedLevelUp = true;
        MissionLevel = toLevelOneIdxed - 2;
        StartCoroutine("IncreaseXP", PlayerLevels[MissionLevel].ReqXP);
    }
    public void RefreshMissionsNoDelay(MainMenuMission mission1, MainMenuMission mission2, MainMenuMission mission3)
    {
        mission1.RefreshMission();
        mission2.RefreshMission();
        mission3.RefreshMission();
    }
    /// <summary>
    /// missionsAnimating stays true until RefreshMissionsSequence has run through all three panels.
    /// </summary>
    public void RefreshMissions(MainMenuMission mission1, MainMenuMission mission2, MainMenuMission mission3)
    {
        missionsAnimating = true;
        StartCoroutine(RefreshMissionsSequence(mission1, mission2, mission3));
    }
    public bool SomeMissionFinished()
    {
        foreach (Mission m in ActiveMissions)
        {
            if (m != null && m.IsFinished())
            {
                return true;
            }
        }
        return false;
    }
    public void SaveActiveMissionsProgress()
    {
        foreach (Mission m in ActiveMissions)
        {
            if (m != null)
            {
                m.Save();
            }
        }
    }
    /// <summary>
    /// Lifetime missions keep their progress across games; every other active mission starts each
    /// game at zero.
    /// </summary>
    public void ResetPerGameMissions()
    {
        foreach (Mission m in ActiveMissions)
        {
            if (m != null && !m.Lifetime)
            {
                m.Reset();
            }
        }
    }
    /// <summary>
    /// After a 1.2 second delay, refreshes the three panels one at a time, waiting for each to
    /// finish initing and for any XP animation, with 0.3 seconds between panels, then clears
    /// missionsAnimating.
    /// </summary>
    private IEnumerator RefreshMissionsSequence(MainMenuMission mission1, MainMenuMission mission2, MainMenuMission mission3)
    {
        yield return new WaitForSeconds(1.2f);
        mission1.isIniting = true;
        mission2.isIniting = true;
        mission3.isIniting = true;
        mission1.RefreshMission();
        while (mission1.isIniting || RunningXPAnimation)
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.3f);
        mission2.RefreshMission();
        while (mission2.isIniting || RunningXPAnimation)
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.3f);
        mission3.RefreshMission();
        while (mission3.isIniting || RunningXPAnimation)
        {
            yield return new WaitForSeconds(0.1f);
        }
        missionsAnimating = false;
    }
    public void RefreshSpecificMission(MainMenuMission aMission)
    {
        missionsAnimating = true;
        StartCoroutine(RefreshSpecificRoutine(aMission));
    }
    /// <summary>
    /// Finishes and refreshes one panel, then waits for its init and any XP animation before
    /// clearing missionsAnimating.
    /// </summary>
    private IEnumerator RefreshSpecificRoutine(MainMenuMission aMission)
    {        
        //Refresh the selected one
        aMission.ForceFinish();
        aMission.RefreshMission();
        while (aMission.isIniting || RunningXPAnimation)
        {
            yield return new WaitForSeconds(0.1f);
        }
		
		Debug.Log("Done refreshing mission " + aMission.name);

        missionsAnimating = false;
    }
    /// <summary>
    /// Awards the difficulty's enum value plus one as XP, both to the animated bar and to the
    /// LIFEtimeXp running total, and records the mission so later draws skip it.
    /// </summary>
    public void CompleteMission(int index)
    {
        completedMissions.Add(ActiveMissions[index]);

        StartCoroutine("IncreaseXP", (int)ActiveMissions[index].Difficulty + 1);

        KeychainPrefs.SetInt("LIFEtimeXp", KeychainPrefs.GetInt("LIFEtimeXp", 0) + (int)ActiveMissions[index].Difficulty + 1);
    }
    /// <summary>
    /// Only one run animates at a time: XP starts from the saved value, and a call made during an
    /// animation adds to AddXP and exits, and the running loop uses the total when it ends. The bar
    /// moves by XPIncreaseSpeed per real second and stops at the target, at 1, or after 5 seconds.
    /// At or above the requirement the remainder goes to LevelUp, which leaves RunningXPAnimation
    /// set until its dialog closes.
    /// </summary>
    public IEnumerator IncreaseXP(int newXP)
    {
        if (!RunningXPAnimation)
        {
            AddXP = XP;
        }
        AddXP += newXP;
        if (RunningXPAnimation)
        {
            yield break;
        }
        RunningXPAnimation = true;
        // The bar's start position comes from the first slider, so at least one must be assigned.
        float curSliderPos = XPBars[0].sliderValue;
        float lastFrameTime = Time.realtimeSinceStartup;
        // E.g. XP 80 plus 30 against a requirement of 100 gives a target of 1.1; the bar stops at
        // 1 and LevelUp receives 10.
        float targetSliderPos = (float)AddXP / (float)PlayerLevels[MissionLevel].ReqXP;
        float totalTimeLooping = 0.0f;
        while (curSliderPos < targetSliderPos && curSliderPos < 1.0f && totalTimeLooping < 5.0f)
        {
            float curFrameTime = Time.realtimeSinceStartup;
            float diff = curFrameTime - lastFrameTime;
            lastFrameTime = curFrameTime;
            totalTimeLooping += diff;
            curSliderPos += XPIncreaseSpeed * diff;
            if (curSliderPos > targetSliderPos)
            {
                curSliderPos = targetSliderPos;
            }
            if (curSliderPos > 1.0f)
            {
                curSliderPos = 1.0f;
            }
            foreach (UISlider bar in XPBars)
            {
                bar.sliderValue = curSliderPos;
            }
            yield return new WaitForEndOfFrame();
        }
        if (AddXP >= PlayerLevels[MissionLevel].ReqXP)
        {
            int nextXP = AddXP - PlayerLevels[MissionLevel].ReqXP;
            XP = PlayerLevels[MissionLevel].ReqXP;
            LevelUp(nextXP, forcedLevelUp);
        }
        else
        {
            RunningXPAnimation = false;
            XP = AddXP;
        }
        forcedLevelUp = false;

    }
    /// <summary>
    /// Zeroes XP and shows the dialog with the next level's number (raw index + 2) and the reward;
    /// closing it clears RunningXPAnimation and animates the carried XP through IncreaseXP, which
    /// can level up again. Coins are granted before the level advances, so the reward comes from
    /// the row just finished.
    /// </summary>
    public void LevelUp(int newXP, bool purchasedLevelUp)
    {
        XP = 0;
        Menu.instance.ShowPlayerLevelDialog(_MissionLevel + 2, PlayerLevels[MissionLevel].RewardAmount, delegate ()
        {
            RunningXPAnimation = false;
            StartCoroutine("IncreaseXP", newXP);
            Menu.instance.UpdateNextLevelUnlockPrice();
        });
        Debug.LogError("Un No resource !!!!!!!!");
        InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Coins, PlayerLevels[MissionLevel].RewardAmount, InventoryManager.TransactionType.EarnedLevel);
		
        // MaxLevelReached holds the highest raw level ever reached and is only raised here.
        MissionLevel = _MissionLevel + 1;
        if(_MissionLevel > KeychainPrefs.GetInt("MaxLevelReached", 0) )
        {
            KeychainPrefs.SetInt("MaxLevelReached", _MissionLevel);
        }

        // Levels below 50, one-based, each log their own lifetime event, counted as earned unless
        // the level-up was purchased; later levels share one event carrying the number.
        if (_MissionLevel + 1 < 50)
        {
            LifetimeStatsTracker.instance.LogLifetimeEvent("LevelReached_" + (_MissionLevel + 1), !purchasedLevelUp);
        }
        else
        {
            StatsTracking.logEvent("LevelReached_Over50", "levelReached", (_MissionLevel + 1).ToString());
        }
		
		
        Debug.Log("Log tapjoy event for level " + MissionLevel);
        if (MissionLevel == 1 && GameConstants.app_platform == "Google")
        {
            Debug.Log("Log tapjoy event for level2");
        }
    }
    /// <summary>
    /// Darts and Plunger depend on their unlock flags; every other type counts as unlocked.
    /// </summary>
    private bool HasUnlockedWeapon(GrenadeManager.GrenadeType type)
    {
        if (type == GrenadeManager.GrenadeType.Darts)
        {
            return KeychainPrefs.GetInt("UnlockDarts", 0) != 0;
        }
        else if (type == GrenadeManager.GrenadeType.Plunger)
        {
            return KeychainPrefs.GetInt("UnlockPlunger", 0) != 0;
        }
        //Allow everything else
        return true;
    }
    /// <summary>
    /// Chooses by the slot's difficulty in the current row; None returns null and changes nothing.
    /// A candidate must be in that pool, share no key with a slot's mission, not be in
    /// completedMissions, not be of the same class as an unfinished active mission, and need an
    /// unlocked weapon.
    /// </summary>
    public Mission GetRandomMission(int index)
    {
        Mission.DifficultyType difficulty = Mission.DifficultyType.Easy;
        switch (index)
        {
            case 0:
                difficulty = PlayerLevels[MissionLevel].Slot1;
                break;
            case 1:
                difficulty = PlayerLevels[MissionLevel].Slot2;
                break;
            default:
                difficulty = PlayerLevels[MissionLevel].Slot3;
                break;
        }
        // Classes of unfinished active missions; a finished mission no longer blocks its class.
        List<string> activeTypes = new List<string>();
        foreach (Mission m in ActiveMissions)
        {
            if (m == null)
            {
                continue;
            }
            if (!m.IsFinished())
            {
                activeTypes.Add(m.GetType().ToString());
            }
        }

        List<Mission> possibleMissions = new List<Mission>();
        switch (difficulty)
        {
            case Mission.DifficultyType.Easy:
                foreach (Mission m in EasyMissionPool)
                {
                    if (!ArrayContains(ActiveMissions, m) && !completedMissions.Contains(m) && !activeTypes.Contains(m.GetType().ToString()) && HasUnlockedWeapon(m.GetWeaponRequired()))
                    {
                        possibleMissions.Add(m);
                    }
                }
                break;
            case Mission.DifficultyType.Medium:
                foreach (Mission m in MediumMissionPool)
                {
                    if (!ArrayContains(ActiveMissions, m) && !completedMissions.Contains(m) && !activeTypes.Contains(m.GetType().ToString()) && HasUnlockedWeapon(m.GetWeaponRequired()))
                    {
                        possibleMissions.Add(m);
                    }
                }
                break;
            case Mission.DifficultyType.None:
                return null;
            default:
                foreach (Mission m in HardMissionPool)
                {
                    if (!ArrayContains(ActiveMissions, m) && !completedMissions.Contains(m) && !activeTypes.Contains(m.GetType().ToString()) && HasUnlockedWeapon(m.GetWeaponRequired()))
                    {
                        possibleMissions.Add(m);
                    }
                }
                break;
        }
		if(possibleMissions.Count > 0)
		{
	        // Each candidate has the same chance, e.g. 1 in 4 with four candidates.
	        return possibleMissions[UnityEngine.Random.Range(0, possibleMissions.Count)];
		}
        // When the pool has no candidate, finished missions are recycled and reset (a mission
        // another slot holds keeps its progress and stays active), the first one holds this slot
        // while the pick is retried, so the retry excludes it by key, and then goes back to its
        // pool.
        switch (difficulty)
        {
            case Mission.DifficultyType.Easy:
                EasyMissionPool.AddRange(UnavailableEasyMissionPool);
                UnavailableEasyMissionPool = new List<Mission>();
                foreach (Mission m in EasyMissionPool)
                {
                    if (m != ActiveMissions[index] && ArrayContains(ActiveMissions, m))
                    {
                        continue;
                    }
                    m.Reset();
                    m.gameObject.active = false;
                }
                ActiveMissions[index] = EasyMissionPool[0];
                ActiveMissions[index].gameObject.active = true;
                EasyMissionPool.RemoveAt(0);
                break;
            case Mission.DifficultyType.Medium:
                MediumMissionPool.AddRange(UnavailableMediumMissionPool);
                UnavailableMediumMissionPool = new List<Mission>();
                foreach (Mission m in MediumMissionPool)
                {
                    if (m != ActiveMissions[index] && ArrayContains(ActiveMissions, m))
                    {
                        continue;
                    }
                    m.Reset();
                    m.gameObject.active = false;
                }
                ActiveMissions[index] = MediumMissionPool[0];
                ActiveMissions[index].gameObject.active = true;
                MediumMissionPool.RemoveAt(0);
                break;
            default:
                HardMissionPool.AddRange(UnavailableHardMissionPool);
                UnavailableHardMissionPool = new List<Mission>();
                foreach (Mission m in HardMissionPool)
                {
                    if (m != ActiveMissions[index] && ArrayContains(ActiveMissions, m))
                    {
                        continue;
                    }
                    m.Reset();
                    m.gameObject.active = false;
                }
                ActiveMissions[index] = HardMissionPool[0];
                ActiveMissions[index].gameObject.active = true;
                HardMissionPool.RemoveAt(0);
                break;
        }
        // Recycled missions are fresh again, so none of them counts as completed any more.
        completedMissions.RemoveAll(m => m.Difficulty == difficulty);
        // The retry sees this slot holding the first recycled mission, so its key is excluded; it
        // goes back to the front of the pool either way and stays active only if a slot still
        // holds it.
        Mission held = ActiveMissions[index];
        ActiveMissions[index] = GetRandomMission(index);
        held.gameObject.active = ArrayContains(ActiveMissions, held);
        (difficulty == Mission.DifficultyType.Easy ? EasyMissionPool : difficulty == Mission.DifficultyType.Medium ? MediumMissionPool : HardMissionPool).Insert(0, held);
        return ActiveMissions[index];
    }
    /// <summary>
    /// Matches by Key rather than by reference, and treats null entries as absent.
    /// </summary>
    private bool ArrayContains(Mission[] arr, Mission m)
    {
        foreach (Mission mi in arr)
        {
            if (mi != null && m != null && mi.Key == m.Key)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Zeroes and saves the three slots' progress, then reinitialises the MainMenuMission panels
    /// found in the scene; it expects at least three of them.
    /// </summary>
    public void ResetCurrentMissionsOnClick()
    {
        for (int i = 0; i < 3; i++)
        {
            if (ActiveMissions[i])
            {
                ActiveMissions[i].Reset();
                ActiveMissions[i].Save();
            }
        }
        Object[] objects = FindObjectsOfType(typeof(MainMenuMission));
        for (int i = 0; i < 3; i++)
        {
            ((MainMenuMission)objects[i]).Init(false);
        }
    }
    public void ResetAllMissionsOnClick()
    {
        Dialog.Instance.ShowYesNo("Reset everything?", string.Empty, "Yes", "No", ResetAllMissions);
    }
    /// <summary>
    /// Restores the starter queue and clears its flags, merges all finished missions and the slots'
    /// missions back into the three pools, resets every pooled mission, refills the slots and
    /// returns level and XP to zero.
    /// </summary>
    public void ResetAllMissions()
    {
        HardcodedMissions = new List<string>();
        HardcodedMissions.AddRange(HardcodedMissionsCache);
        foreach (string i in HardcodedMissions)
        {
            KeychainPrefs.DeleteKey("Hardcoded_Complete_" + i);
        }
        EasyMissionPool.AddRange(UnavailableEasyMissionPool);
        MediumMissionPool.AddRange(UnavailableMediumMissionPool);
        HardMissionPool.AddRange(UnavailableHardMissionPool);
        UnavailableEasyMissionPool = new List<Mission>();
        UnavailableMediumMissionPool = new List<Mission>();
        UnavailableHardMissionPool = new List<Mission>();
        for (int i = 0; i < ActiveMissions.Length; i++)
        {
            // A slot left empty by a None difficulty has nothing to give back; a slot's mission
            // may already be in its pool, so it is taken out before it is added.
            if (!ActiveMissions[i])
            {
                continue;
            }
            switch (ActiveMissions[i].Difficulty)
            {
                case Mission.DifficultyType.Easy:
                    EasyMissionPool.Remove(ActiveMissions[i]);
                    EasyMissionPool.Add(ActiveMissions[i]);
                    break;
                case Mission.DifficultyType.Medium:
                    MediumMissionPool.Remove(ActiveMissions[i]);
                    MediumMissionPool.Add(ActiveMissions[i]);
                    break;
                default:
                    HardMissionPool.Remove(ActiveMissions[i]);
                    HardMissionPool.Add(ActiveMissions[i]);
                    break;
            }
        }
        // Emptied before refilling, so RequestNewMission has no slot mission to retire into the
        // unavailable pools.
        ActiveMissions = new Mission[3];
        foreach (Mission m in EasyMissionPool)
        {
            m.Reset();
            m.gameObject.active = false;
        }
        foreach (Mission m in MediumMissionPool)
        {
            m.Reset();
            m.gameObject.active = false;
        }
        foreach (Mission m in HardMissionPool)
        {
            m.Reset();
            m.gameObject.active = false;
        }
        for (int i = 0; i < 3; i++)
        {
            RequestNewMission(i);
            if (ActiveMissions[i])
            {
                ActiveMissions[i].gameObject.active = true;
                ActiveMissions[i].Reset();
                KeychainPrefs.SetString(MissionSlotKeys[i], ActiveMissions[i].Key);
            }
            else
            {
                KeychainPrefs.SetString(MissionSlotKeys[i], string.Empty);
            }
        }
        MissionLevel = 0;
        XP = 0;
        // Lets the next Update redraw the bars and labels at level 1.
        UpdateLevelAndXP = true;
        Object[] objects = FindObjectsOfType(typeof(MainMenuMission));
        for (int i = 0; i < 3; i++)
        {
            ((MainMenuMission)objects[i]).Init(false);
        }
    }
    /// <summary>
    /// Returns the active missions to the available pools after resetting them, each once and out
    /// of the finished pools, then draws new ones. A slot left empty by a None difficulty is passed
    /// over.
    /// </summary>
    public void GetNewRandomMissionsOnClick()
    {
        for (int i = 0; i < 3; i++)
        {
            if (!ActiveMissions[i])
            {
                continue;
            }
            ActiveMissions[i].gameObject.active = false;
            ActiveMissions[i].Reset();
            switch (ActiveMissions[i].Difficulty)
            {
                case Mission.DifficultyType.Easy:
                    UnavailableEasyMissionPool.Remove(ActiveMissions[i]);
                    EasyMissionPool.Remove(ActiveMissions[i]);
                    EasyMissionPool.Add(ActiveMissions[i]);
                    break;
                case Mission.DifficultyType.Medium:
                    UnavailableMediumMissionPool.Remove(ActiveMissions[i]);
                    MediumMissionPool.Remove(ActiveMissions[i]);
                    MediumMissionPool.Add(ActiveMissions[i]);
                    break;
                default:
                    UnavailableHardMissionPool.Remove(ActiveMissions[i]);
                    HardMissionPool.Remove(ActiveMissions[i]);
                    HardMissionPool.Add(ActiveMissions[i]);
                    break;
            }
        }
        // Slots are emptied before drawing, so each pick blocks later slots by key and class while
        // the old missions block nothing.
        ActiveMissions = new Mission[3];
        for (int i = 0; i < 3; i++)
        {
            ActiveMissions[i] = GetRandomMission(i);
            if (ActiveMissions[i])
            {
                ActiveMissions[i].gameObject.active = true;
                ActiveMissions[i].Reset();
                KeychainPrefs.SetString(MissionSlotKeys[i], ActiveMissions[i].Key);
            }
            else
            {
                KeychainPrefs.SetString(MissionSlotKeys[i], string.Empty);
            }
        }
        Object[] objects = FindObjectsOfType(typeof(MainMenuMission));
        for (int i = 0; i < 3; i++)
        {
            ((MainMenuMission)objects[i]).Init(false);
        }
    }
    /// <summary>
    /// Sum of what CompleteMission would award for every filled slot.
    /// </summary>
    public int CalculateTotalXPFromCurMissions()
    {
        int total = 0;
        for (int i = 0; i < 3; i++)
        {
            if (ActiveMissions[i])
            {
                total += (int)ActiveMissions[i].Difficulty + 1;
            }
        }
        return total;
    }

    /// <summary>
    /// Matches the key, ignoring case, against the mission object names Load copied from the prefab
    /// children, searching easy, medium then hard and, with allowUnavailable, the finished pools
    /// too. With no match it logs and falls back to a random draw for the slot, which can be null.
    /// </summary>
    public Mission FindMissionWithKey(string key, int index, bool allowUnavailable = false)
    {
        key = key.ToLower();
        Mission result = null;
        result = FindMissionWithKey(EasyMissionPool, key);
        if (result != null)
        {
            return result;
        }
        result = FindMissionWithKey(MediumMissionPool, key);
        if (result != null)
        {
            return result;
        }
        result = FindMissionWithKey(HardMissionPool, key);
        if (result != null)
        {
            return result;
        }
        if (allowUnavailable)
        {
            result = FindMissionWithKey(UnavailableEasyMissionPool, key);
            if (result != null)
            {
                return result;
            }
            result = FindMissionWithKey(UnavailableMediumMissionPool, key);
            if (result != null)
            {
                return result;
            }
            result = FindMissionWithKey(UnavailableHardMissionPool, key);
            if (result != null)
            {
                return result;
            }
        }
        Debug.LogError("Failed to find mission with key: " + key + ", choosing random mission as backup.");
        return GetRandomMission(index);
    }
    private Mission FindMissionWithKey(List<Mission> missions, string key)
    {
        foreach (Mission mission in missions)
        {
            if (mission.name.ToLower() == key)
            {
                return mission;
            }
        }
        return null;
    }
	
	/// <summary>
	/// True only when a slot holds the mission keyed NukeMissionKey and it is unfinished; this key
	/// comparison is case-sensitive, unlike FindMissionWithKey.
	/// </summary>
	public bool HasNukeMission()
	{
		for(int i = 0;i<3;++i)
		{
			if(ActiveMissions[i] && ActiveMissions[i].Key == NukeMissionKey && !ActiveMissions[i].IsFinished())
			{
				return true;
			}
		}
		return false;
	}
	
    public void RegisterMissionLoadingListener(GameObject listener)
    {
        MissionsLoadedListeners.Add(listener);
    }
    /// <summary>
    /// Uses SendMessage, so each listener needs a method named OnFinishedLoadingMissions, and Unity
    /// logs an error for a listener without one.
    /// </summary>
    public void OnFinishedLoadingMissions()
    {
        foreach (GameObject obj in MissionsLoadedListeners)
        {
            obj.SendMessage("OnFinishedLoadingMissions");
        }
    }
    public void FinishedMission(Mission mission)
    {
        banner.MissionComplete(mission);
    }
    public void FinishedSessionM(IAchievementData achievement)
    {
        banner.SessionMComplete(achievement);
    }
}
