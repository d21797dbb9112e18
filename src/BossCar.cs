/*
 * Runs a simpler boss on CoinGoblin that uses the same KeychainPrefs keys as BossBear. Its health
 * comes from GameParameters and its hits are counted. The health bar starts from the saved
 * fraction, and only the Ghost type reacts in AdjustAttack, by dropping a nuke. CanSpawn always
 * allows boss scenes and defers to the base class elsewhere.
 */
using UnityEngine;


public class BossCar : CoinGoblin
{
    public BossType bossType = BossType.BossBear_Orc;
    /// <summary>
    /// These key strings are the same as BossBear's, so this class reads the health fraction that
    /// BossBear saves.
    /// </summary>
    private static string BOSS_HEALTH_PARAM = "BossHlthParam";
    private static string BOSS_TIMES_APPEARED_PARAM = "BossTimesAppearedParam";
    private static string BOSS_TIMES_HIT_PARAM = "BossTimesHitParam";


    private int timesAppeared;
    private int timesHit;

    private bool beInScene = false;


    private bool isSidestepping = false;
    public bool isJumping = false;


    private string[] soundBearEntrance = new string[] {
        "Sounds/Game/SndGame_bear_roar2",
        "Sounds/Game/SndGame_bear_die1"
    };
    private string[] sound_damage = new string[] {
        "Sounds/Game/SndGame_bear_grunt1",
        "Sounds/Game/SndGame_bear_grunt2",
        "Sounds/Game/SndGame_bear_grunt3"
    };
    private string[] sound_move = new string[] {
        "Sounds/Game/SndGame_bear_hit1",
        "Sounds/Game/SndGame_bear_hit2",
        "Sounds/Game/SndGame_bear_hit3"
    };
    private string[] sound_escape = new string[] {
        "Sounds/Game/SndGame_bear_taunt2",
        "Sounds/Game/SndGame_bear_taunt3",
        "Sounds/Game/SndGame_bear_taunt4",
    };
    private string soundBearDie = "Sounds/Game/SndGame_bear_die2";

    private string[] taunt_animations = {
        "giant_idle3",
        "giant_attack"
    };

    private float[] firstSpawns = { 5000, 5000, 7000 };

    protected override void Awake()
    {
        base.Awake();
        // Reuses BossBear's direct enum cast for kindType.
        kindType =BossBear.BossTypeToEnemyType(bossType); 
        hitPoints = (int)GameParameters.bossBearHealth;
        startHitPoints = hitPoints;
    }
    public override void Spawn()
    {
        base.Spawn();

        isJumping = false;

        // Whatever health stands after base.Spawn becomes the full-bar reference for
        // UpdateHealthUI.
        startHitPoints = hitPoints;

        isSidestepping = false;
    }

    protected override void OnActivated()
    {
        // In every scene the bar opens at the saved fraction, or 1.0 if none is saved.
        // UpdateHealthUI then shows hitPoints over startHitPoints after each change.
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss)
        {
            Hud.instance.SetBossBearHealthBar(KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM, 1.0f));
        }
        else
        {
            Hud.instance.SetBossBearHealthBar(KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM, 1.0f));
        }

        Hud.instance.ToggleBossBearHealthBar(true);
    }

    protected override void Hit(int dmg, bool forceCrit = false)
    {
        // Counted before base.Hit runs.
        timesHit++;

        base.Hit(dmg, forceCrit);
    }



    protected override void UpdateHealthUI()
    {
        Hud.instance.SetBossBearHealthBar((float)hitPoints / (float)startHitPoints);
    }

    public override void DoExit()
    {

        SaveInfo();
        Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%");

    }


    private void SaveInfo()
    {
    }


    public override bool CanSpawn()
    {
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss)
        {
            return true;
        }
        // Boss scenes always allow a spawn. Every other case uses the CoinGoblin rule.
        return base.CanSpawn();

    }


    public override void AdjustAttack()
    {
        // base.AdjustAttack is not called, so types other than Ghost do nothing here. Clearing the
        // flag drops one nuke per attack signal.
        if (bossType == BossType.BossBear_Ghost  && beAttacking)
        {
            GrenadeManager.instance.BossDrapNuke();
            beAttacking = false;
        }
    }


}
