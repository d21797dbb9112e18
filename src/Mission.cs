/*
 * Keeps one mission's progress counter, clamped between zero and GoalAmount and saved in
 * KeychainPrefs under "Mission_" plus the object's name plus "_CurAmt". Subclasses feed it through
 * AddAmount from their message handlers. AddAmount reports completion to MissionManager the first
 * time it sees the goal reached, unless the scene is the boss scene or LevelTaskManager's
 * FinishedTask returns true.
 */
using UnityEngine;
using Ixlalio.Analytics;
using Ixlalio.Util;

public abstract class Mission : MonoBehaviour
{
    public const string M_PREFIX = "Mission_";

	public string Key {
		get { return name; }
	}

    public int GoalAmount = 1;
    [SerializeField]
    private int _CurAmount;
    public int CurAmount {
        get { return _CurAmount; }
        // For example, with GoalAmount 5, setting 7 stores 5 and setting −2 stores 0. This
        // clamping is what lets IsFinished test for equality.
        set {
            if (value<0)
            {
                _CurAmount = 0;
            }
            else if (value>GoalAmount)
            {
                _CurAmount = GoalAmount;
            }
            else
                _CurAmount = value;
        }
    }

    /// <summary>
    /// For example, 3 of 5 gives 0.6.
    /// </summary>
    public float Progress {
        get { return (float)CurAmount / (float)GoalAmount; }
    }

    public string Description;

    public DifficultyType Difficulty;

    public bool Lifetime;

    public bool wasBought;

    public enum DifficultyType
    {
        Easy,
        Medium,
        Hard,
        None
    }
    protected bool hasShownBanner;

    public void UpdateProgress()
    {
        Hud.instance.UpdateTaskInfo(CurAmount,GoalAmount);
    }
    /// <summary>
    /// Finishes the mission outright and marks it as bought.
    /// </summary>
    public virtual void MakeFinished()
    {
        wasBought = true;
        CurAmount = GoalAmount;
    }

    public virtual bool IsFinished()
    {
        return (CurAmount == GoalAmount);
    }

    public virtual void Load()
    {
        // A missing key leaves the current amount as it is. A stored value passes through the
        // setter, so it is clamped to the current GoalAmount.
        if (KeychainPrefs.HasKey(M_PREFIX + Key + "_CurAmt"))
        {
            this.CurAmount = KeychainPrefs.GetInt(M_PREFIX + Key + "_CurAmt");
        }
    }

    public virtual void Save()
    {

        KeychainPrefs.SetInt(M_PREFIX + Key + "_CurAmt", CurAmount);
    }

    public virtual void Reset()
    {
        // Save then writes 0 back, so the key exists again afterwards.
        if (KeychainPrefs.HasKey(M_PREFIX + Key + "_CurAmt"))
            KeychainPrefs.DeleteKey(M_PREFIX + Key + "_CurAmt");
        this.CurAmount = 0;
        this.Save();
    }

    public virtual void OnGameStart()
    {
        // Lifetime missions keep their amount across runs; the others start each game at zero,
        // but a finished one keeps its amount until its card has credited it.
        if (Lifetime == false && !IsFinished())
            CurAmount = 0;
    }

    public virtual void AddAmount(int toAdd)
    {
        CurAmount += toAdd;
        if (IsFinished() && !hasShownBanner)
        {
            hasShownBanner = true;
            if(Singleton<SceneManager>.GetInstance.GetCurrentScene() != SceneType.SceneType_Boss && !LevelTaskManager.GetInstance().FinishedTask(this))
                MissionManager.Singleton.FinishedMission(this);
        }
    }

    virtual public GrenadeManager.GrenadeType GetWeaponRequired()
    {
        return GrenadeManager.GrenadeType.None;			// None by default
    }
}
