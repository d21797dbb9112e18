/*
 * Runs a boss enemy built on CoinGoblin. Awake sets its health, either from the level task or from
 * GameParameters. Spawn picks a hat and texture for the scene and, outside boss scenes, restores
 * the saved health fraction and counters from KeychainPrefs. It also starts the Dragon heal loop
 * or the Werewolf sidestep loop. Hits count up, play a flinch blend and swap in a scorch lightmap
 * below two thirds health. DoExit jumps the boss away and saves its state for the next spawn,
 * while death clears that state, pays out rewards and logs a stats event. AdjustAttack routes each
 * boss type to its own skill.
 */
using UnityEngine;
using System.Collections;

public class BossBear : CoinGoblin {
    /// <summary>
    /// Chooses the attack interval, the AdjustAttack branch, the spawn-time skill and, through
    /// BossTypeToEnemyType, kindType.
    /// </summary>
    public BossType bossType = BossType.BossBear_Ghost;
    /// <summary>
    /// These key strings are the same ones BossCar uses, so both classes share one saved boss
    /// state. The health key holds a fraction of startHitPoints, where 1.0 means full health.
    /// </summary>
    private static string BOSS_HEALTH_PARAM = "BossHlthParam";
    private static string BOSS_TIMES_APPEARED_PARAM = "BossTimesAppearedParam";
    private static string BOSS_TIMES_HIT_PARAM = "BossTimesHitParam";

    public Animation anim;

    /// <summary>
    /// timesAppeared is loaded and incremented in Spawn. Both counters are saved in DoJump and
    /// reported in buckets by SendFlurryEvent.
    /// </summary>
    private int timesAppeared;
    private int timesHit;

    /// <summary>
    /// DropHat detaches this hat and lets it fall, and ReturnHatToPool puts it back into the pool
    /// and clears the field.
    /// </summary>
    private Transform myHat;
    public Transform bearHeadLocator;

    public Renderer bearRenderer;
    public HatPool.HatType forestHat;
    public string forestTexture;
    public HatPool.HatType egyptHat;
    public string egyptTexture;

    /// <summary>
    /// Spawn sets these from the scene name: the egypt pair or the forest pair.
    /// </summary>
    private HatPool.HatType hatToUse;
    private string textureToUse;

    private HatPool hatPool;

    public Transform spineTransform;

    public Texture scorchLightmap;
    
    /// <summary>
    /// True from Spawn until StopAnimations or DoExit. The Dragon heal and Werewolf sidestep loops
    /// stop rescheduling once it is false.
    /// </summary>
    private bool beInScene = false;
    
    public GameObject skillEffect;
    public GameObject bossCreated;

    /// <summary>
    /// Blocks overlapping SidestepRoutine runs and suppresses taunts while a sidestep is under way.
    /// </summary>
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

    /// <summary>
    /// Start gives these clips a spine mixing transform. TauntAnimation indexes anim with them
    /// without a null check, so both clips must exist on anim.
    /// </summary>
    private string[] taunt_animations = {
        "giant_idle3",
        "giant_attack"
    };

    private float[] firstSpawns = { 5000, 5000, 7000 };

    /// <summary>
    /// Caches HatPool.instance on first use, and ReturnHatToPool parents hats under it.
    /// </summary>
    private void GetBossOutfit() {
        if (hatPool == null) {
            hatPool = HatPool.instance;
        }
    }

    /// <summary>
    /// Acts only on a hat with a rigidbody. Integer Random.Range excludes its upper bound, so the
    /// upward push is 200 to 399 and the sideways z push is -100 to 99. The hat is handed back to
    /// the pool after five seconds.
    /// </summary>
    private void DropHat() {
        if (myHat != null && myHat.rigidbody != null) {
            myHat.parent = null;

            myHat.rigidbody.AddForce(0, Random.Range(200, 400), Random.Range(-100, 100));

            myHat.rigidbody.isKinematic = false;
            myHat.collider.enabled = true;

            StartCoroutine(DelayReturnHat());
        }
    }

    private IEnumerator DelayReturnHat() {
        yield return new WaitForSeconds(5.0f);
        ReturnHatToPool();
    }

    /// <summary>
    /// Loops the idle clip whenever nothing plays, for example right after DoJump calls anim.Stop.
    /// </summary>
    void Update() {
        if (anim != null && !anim.isPlaying) {
            AnimUtil.PlayAnimation(anim, "giant_idle", true, 1.0f);
        }
    }

    /// <summary>
    /// Resets the hat's local pose and makes it kinematic again so it doesn't fall inside the pool.
    /// Clearing myHat makes a second call do nothing.
    /// </summary>
    private void ReturnHatToPool() {
        if (myHat != null) {
            myHat.parent = hatPool.transform;
            myHat.localPosition = Vector3.zero;
            myHat.localScale = Vector3.one;

            if (myHat.rigidbody != null) {
                myHat.rigidbody.isKinematic = true;
            }

            hatPool.ReturnHat(myHat);
            myHat = null;
        }
    }

    /// <summary>
    /// In a normal level, health comes from the level task for this gate at level 9, and from
    /// GameParameters otherwise. startHitPoints keeps that value as the reference for every health
    /// fraction.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_NormalLevel) {
            int gateID = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
            LevelTask task = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateID, 9);
            if (task != null)
            {
                hitPoints = task.EnemyBlood;
            }
            else
            {
                hitPoints = (int)GameParameters.bossBearHealth;
            }
        } else {
            hitPoints = (int)GameParameters.bossBearHealth;
        }
        startHitPoints = hitPoints;

        kindType = BossTypeToEnemyType(bossType);
        attackInterval = GetAttackInterval();
    }

    /// <summary>
    /// Mummy gets 8 seconds. Skeleton, Zombie and Ghost get 10 seconds, and any other type, such as
    /// Orc, Dragon or Werewolf, keeps 15.
    /// </summary>
    private float GetAttackInterval() {
        float ret = 15.0f;
        switch (bossType)
        {
            case BossType.BossBear_Mummy:
                ret = 8.0f;
                break;
            case BossType.BossBear_Skeleton:
            case BossType.BossBear_Zombie:
            case BossType.BossBear_Ghost:
                ret = 10.0f;
                break;
            default:
                break;
        }
        return ret;
    }

    /// <summary>
    /// The null checks skip clips that are missing. AddMixingTransform limits the taunt, hit and
    /// sidestep clips to the spine hierarchy, so they layer over whatever moves the rest of the
    /// body.
    /// </summary>
    protected override void Start() {
        base.Start();

        Truck.instance.GetComponent<TurningManager>().AddBendyMat(bearRenderer.material);

        foreach (string animationInQuestion in taunt_animations) {
            if (anim[animationInQuestion] != null) {
                anim[animationInQuestion].AddMixingTransform(spineTransform);
            }
        }

        if (anim["giant_hit1"] != null) {
            anim["giant_hit1"].AddMixingTransform(spineTransform);
        }
        if (anim["giant_sidestep"] != null) {
            anim["giant_sidestep"].AddMixingTransform(spineTransform);
        }
    }
    /// <summary>
    /// Dragon and Werewolf skills start from Spawn rather than from AdjustAttack, so their skill
    /// name is shown by this delayed call instead.
    /// </summary>
    private IEnumerator ShowSkillName()
    {
        yield return new WaitForSeconds(5);
        BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
    }
    public override void Spawn() {
        base.Spawn();

        if (RoadTileManager.instance.GetCurrentSceneInfo().sceneName == "egypt") {
            hatToUse = egyptHat;
            textureToUse = egyptTexture;
        } else {
            hatToUse = forestHat;
            textureToUse = forestTexture;
        }

        if (bossType == BossType.BossBear_Dragon || bossType == BossType.BossBear_Werewolf)
        {
           StartCoroutine(ShowSkillName());
        }

        // Recovers any hat still attached from an earlier spawn before the pool reference is read.
        ReturnHatToPool();
        GetBossOutfit();

        numExtraBears = 0;

        isJumping = false;

        // A boss scene always restarts at full health. Elsewhere the saved fraction scales health:
        // a saved 0.4 with startHitPoints 1000 gives hitPoints 400.
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss) {
            hitPoints = startHitPoints;
        } else {
            KeychainPrefs.SetInt("numBossBearsSeen", KeychainPrefs.GetInt("numBossBearsSeen") + 1);
            // Records the total distance at this appearance, and CanSpawn measures the next gap
            // from here.
            KeychainPrefs.SetInt("lastBearDistance", KeychainPrefs.GetInt("lifetimeDistance", 0) + GameController.instance.distance);

            hitPoints = (int)(KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM, 1.0f) * startHitPoints);

            timesAppeared = KeychainPrefs.GetInt(BOSS_TIMES_APPEARED_PARAM, 0) + 1;
            timesHit = KeychainPrefs.GetInt(BOSS_TIMES_HIT_PARAM, 0);
        }

        // With startHitPoints 1000, health of 670 or more clears the scorch lightmap. Hit sets it
        // again once health drops to 669 or below.
        if (hitPoints >= 0.67f * startHitPoints) {
            bearRenderer.material.SetTexture("_LightmapTex", null);
        }

        isSidestepping = false;
        beInScene = true;
        if (bossType == BossType.BossBear_Dragon)
        {
            // The first heal comes five seconds after spawn, and SkillAddBlood then reschedules
            // itself.
            Invoke("SkillAddBlood", 5);    
        }
        if (bossType == BossType.BossBear_Werewolf)
        {
            beInScene = true;
            // Both calls use the method name as a string, so the stop ends any earlier loop and
            // only one Werewolf loop runs.
            StopCoroutine("StartSidestepRoutine");
            StartCoroutine("StartSidestepRoutine");
        }
    }

    /// <summary>
    /// Matches the health set in Spawn: full in a boss scene, the saved fraction elsewhere.
    /// </summary>
    protected override void OnActivated() {
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss) {
            Hud.instance.SetBossBearHealthBar(1.0f);
        } else {
            Hud.instance.SetBossBearHealthBar(KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM, 1.0f));
        }

        Hud.instance.ToggleBossBearHealthBar(true);
    }

    protected override void StartAnimations() {
        AnimUtil.PlayAnimation(anim, "giant_idleEdit", false, 0.8f);

        // The random delay and repeat rate are drawn once per call: the first taunt comes after
        // 2.5 to 3.5 seconds, then every 8 to 13 seconds.
        InvokeRepeating("TauntAnimation", Random.Range(2.5f, 3.5f), Random.Range(8f, 13f));
    }

    private void TauntAnimation() {
        if (!isActive) {
            return;
        }

        if (!isSidestepping) {
            string animationToPlay = taunt_animations[Random.Range(0, taunt_animations.Length)];
            // Plays the taunt at 0.65 speed, blends it to weight 100 over 0.3 seconds, and adds
            // the roar and camera shake.
            anim[animationToPlay].speed = 0.65f ;
            anim.Blend(animationToPlay, 100, 0.3f);
            PlayEntranceSounds();
        }
    }

    protected override void StopAnimations() {
        AnimUtil.StopAnimations(anim);

        // Clearing beInScene ends the Dragon and Werewolf loops at their next check.
        beInScene = false;

        isSidestepping = false;
    }

    protected override void PlayEntranceSounds() {
        SoundManager.instance.PlaySoundFromResources(soundBearEntrance, HornSource, false, HornSource.volume, false, false, 0.45f);
        DeathCameraShake();
    }
    
    public override void PlayDamageSounds() {
        // Skips a new grunt while HornSource is still playing, so rapid hits don't restart it.
        // Each damage call has a 10% chance to knock the hat off.
        if (!HornSource.isPlaying) {
            SoundManager.instance.PlaySoundFromResources(sound_damage, HornSource, false, 1, false, false , 0.45f);
        }
        if (Random.value < 0.1f) {
            DropHat();
        }
    }

    /// <summary>
    /// These empty overrides replace the base behaviour, so this boss shows no damage particles.
    /// </summary>
    public override void PlayDamageParticles() {
    }

    public override void DeactivateDamageParticles() {
    }

    protected override void Hit(int dmg, bool forceCrit = false) {
        // The scorch check runs after base.Hit, so it sees the hitPoints that base.Hit leaves
        // behind.
        timesHit++;

        base.Hit(dmg, forceCrit);
        PlayDamageAnim();

        if (hitPoints < 0.67f * startHitPoints) {
            bearRenderer.material.SetTexture("_LightmapTex", scorchLightmap);
        }
    }

    protected override void UpdateHealthUI() {
        // For example, 250 of 1000 hit points sets the bar to 0.25.
        Hud.instance.SetBossBearHealthBar((float)hitPoints / (float)startHitPoints);
    }

    public override void PlayDamageAnim() {
        // Skips the flinch while the giant_idle3 taunt plays. Otherwise it blends giant_hit1 in at
        // once, with a fade of 0.
        if (!anim.IsPlaying("giant_idle3")) {
            anim["giant_hit1"].blendMode = AnimationBlendMode.Blend;
            anim.Blend("giant_hit1", 1, 0);
        }
    }

    /// <summary>
    /// Werewolf sidesteps come only from its own StartSidestepRoutine loop. Every other type
    /// sidesteps only while hovering and not already sidestepping.
    /// </summary>
    protected override void DoSwerve() {
        if (!isHovering || isSidestepping) {
            return;
        }

        if (bossType == BossType.BossBear_Werewolf)
        {
            return;
        }
      
        StartCoroutine("SidestepRoutine");
    }

    /// <summary>
    /// The wait is scaled by GameController.timeScale. Werewolf waits within the
    /// SYNONIAGameParameters range, other types wait 3 to 6 seconds and shake the camera. The
    /// swerve then moves in two steps 0.3 seconds apart.
    /// </summary>
    private IEnumerator SidestepRoutine() {
        isSidestepping = true;

        if (bossType == BossType.BossBear_Werewolf)
        {
            float timeDelay = Random.Range(SYNONIAGameParameters.SideStepMinTime, SYNONIAGameParameters.SideStepMaxTime)*GameController.timeScale;
            yield return new WaitForSeconds(timeDelay); 
        }
        else
        {
            yield return new WaitForSeconds(Random.Range(3f, 6f) * GameController.timeScale);
            DeathCameraShake();
        }
       
        SoundManager.instance.PlaySoundFromResources(sound_move, HornSource, false, HornSource.volume, false, false, 0.45f);
        anim.Blend("giant_sidestep", 100, 0);

        float swerveOffset1 = 0;
        float swerveOffset2 = 0;

        // From centre with swerveAmount 5, a right swerve goes to 1 and then to -5, and a left
        // swerve goes to -1 and then to 5. From an offset of 5, the boss moves to 6 and then back
        // to 0.
        if (swerveOffset == 0) {
            bool swerveRight = Random.value < 0.5f;

            swerveOffset1 = swerveRight ? swerveAmount * 0.2f : swerveAmount * -0.2f;
            swerveOffset2 = swerveRight ? -swerveAmount : swerveAmount;
        } else if (swerveOffset != 0) {
            swerveOffset1 = swerveOffset * 1.2f;
            swerveOffset2 = 0;
        }

        yield return new WaitForSeconds(0.30f);
        // An early exit skips the reset at the end, so isSidestepping stays true until
        // StopAnimations or Spawn clears it.
        if (!isHovering) {
            yield break;
        }
        swerveOffset = swerveOffset1;

        yield return new WaitForSeconds(0.30f);
        if (!isHovering) {
            yield break;
        }
        swerveOffset = swerveOffset2;

        yield return new WaitForSeconds(0.30f);
        anim.Stop("giant_sidestep");

        isSidestepping = false;
    }

    protected override void PlayDeathAnimations() {
        SoundManager.instance.PlaySoundFromResources(soundBearDie, HornSource, false, HornSource.volume, false, false, 0.45f);
        // Shows a Bucks popup for the ruby reward at the boss position, and KeepCrateInvisible
        // hides the crate renderer while it plays.
        int rubies = (int)GameParameters.bossRubiesRewarded;

        Hud.instance.cratePopup.Move3DObjNoCrate(GrenadeManager.GrenadeType.Bucks, false, rubies, this.transform.position, false, InventoryManager.ComsumableType.Bucks);	
        StartCoroutine("KeepCrateInvisible");
        anim.CrossFade("giant_death");
        Invoke("DeathCameraShake", 0.5f);
        
        KeychainPrefs.SetInt("numBossBearsKilled", KeychainPrefs.GetInt("numBossBearsKilled") + 1);

        GameController.instance.ScorePoints((int)GameParameters.bossPoints);

        SendFlurryEvent();

        // Resetting the fraction to 1.0 makes the next spawn start at full health. It also makes
        // CanSpawn use the after-death distance.
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() != SceneType.SceneType_Boss) {
            KeychainPrefs.SetFloat(BOSS_HEALTH_PARAM, 1.0f);
            KeychainPrefs.SetInt(BOSS_TIMES_APPEARED_PARAM, 0);
            KeychainPrefs.SetInt(BOSS_TIMES_HIT_PARAM, 0);
        }

        Debug.Log("Save boss health ON DEATH as : " + Hud.instance.GetBossBearHealth().ToString("0.000") + ", pref = " + KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM).ToString("0.000"));
 
        CancelInvoke ("TauntAnimation");

        //指定关卡
        if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Boss)
        {
            // Only battles of boss type end in a win here. The minigame skills are hidden so they
            // don't stay on screen.
            Truck.instance.WinGame(true);
            BossTouchSkill.GetInstance().Hide();
            BossNumSkill.GetInstance().Hide();
        }
    }

    private void DeathCameraShake() {
        Truck.instance.cameraShake.QuickShake(0.4f);
    }

    /// <summary>
    /// Turns the crate renderer off at the end of each frame for 20 frames, overriding anything
    /// that turns it back on during that time.
    /// </summary>
    private IEnumerator KeepCrateInvisible() {
        int x = 0;
        while (x < 20) {
            PopupCrate.instance.nonExplodeRenderer.enabled = false;
            yield return new WaitForEndOfFrame();
            x++;
        }
    }

    protected override void PlayDeathSounds() {
    }

    /// <summary>
    /// Centres the swerve before the jump so the boss rises from its lane.
    /// </summary>
    public override void DoExit() {
        beInScene = false;

        SetSwerve(0f);

        StartCoroutine("DoJump");
    }

    /// <summary>
    /// Waits 0.3 seconds, stops taunts and animations, then raises the boss about 3 units over 0.3
    /// seconds. Each frame lerps from the current height with a growing t, so the rise eases in and
    /// may stop just short of 3.
    /// </summary>
    private IEnumerator DoJump() {
        yield return new WaitForSeconds(0.3f);
        isJumping = true;
        CancelInvoke("TauntAnimation");
        DeathCameraShake();

        SoundManager.instance.PlaySoundFromResources(sound_escape, HornSource, false, HornSource.volume, false, false, 0.45f);

        anim.Stop();

        float startTime = Time.time;

        Vector3 temp = transform.localPosition;
        float targetY = temp.y + 3;

        while (Time.time < startTime + 0.3f) {
            temp = transform.localPosition;
            temp.y = Mathf.Lerp(temp.y, targetY, (Time.time - startTime) / 0.3f);
            transform.localPosition = temp;

            yield return new WaitForEndOfFrame();
        }

        // Saves the HUD bar value as the health fraction that the next non-boss Spawn multiplies
        // by startHitPoints.
        KeychainPrefs.SetFloat(BOSS_HEALTH_PARAM, Hud.instance.GetBossBearHealth());
        KeychainPrefs.SetInt(BOSS_TIMES_APPEARED_PARAM, timesAppeared);
        KeychainPrefs.SetInt(BOSS_TIMES_HIT_PARAM, timesHit);
    }

    public override void AddDistance() {
        int distance = GameController.instance.distance;
        // Adds this run's distance to the lifetime total that Spawn and CanSpawn read.
        KeychainPrefs.SetInt("lifetimeDistance", KeychainPrefs.GetInt("lifetimeDistance", 0) + distance);
    }

    /// <summary>
    /// Endless scenes never spawn the boss. Boss scenes and normal level 9 always do. Otherwise the
    /// battle must be of boss or endless type, with showBossBear on and enough distance covered.
    /// For example, 10000 lifetime plus 500 this run minus 8000 at the last bear gives 2500.
    /// </summary>
    public override bool CanSpawn() {
      if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Endless) {
            return false;
        } else if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss) {
            return true;
        } else if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_NormalLevel && Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId == 9) {
            return true;
        }
        if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type != LevelSceneType.LevelScene_Boss && Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type != LevelSceneType.LevelScene_Endless) {
            return false;
        }
        if (GameParameters.showBossBear == false) {
            return false;
        }

        int distance = KeychainPrefs.GetInt("lifetimeDistance", 0) + GameController.instance.distance - KeychainPrefs.GetInt("lastBearDistance", 0);
        float bossHealth = KeychainPrefs.GetFloat(BOSS_HEALTH_PARAM, 1.0f);

        // An exact compare works because both the reset value and the default are exactly 1.0. A
        // full-health boss uses the after-death threshold, and a wounded one uses the normal
        // threshold.
        if (bossHealth == 1) {
            return distance >= GameParameters.bossBearDistanceAfterDeath;
        }
        return distance >= GameParameters.bossBearDistance;
    }

    /// <summary>
    /// timesAppeared of 5 or more is sent as 5+. Hit counts of 0 to 5 go into 1-5, and anything
    /// above 99 stays at 100+.
    /// </summary>
    private void SendFlurryEvent() {
        string timesAppearedString = timesAppeared.ToString();

        if (timesAppeared >= 5) {
            timesAppearedString = "5+";
        }

        string timesHitString = "100+";

        if (timesHit <= 5) {
            timesHitString = "1-5";
        } else if (timesHit <= 10) {
            timesHitString = "6-10";
        } else if (timesHit <= 20) {
            timesHitString = "11-20";
        } else if (timesHit <= 40) {
            timesHitString = "21-40";
        } else if (timesHit <= 60) {
            timesHitString = "41-60";
        } else if (timesHit <= 99) {
            timesHitString = "61-99";
        }

        StatsTracking.logEvent("BossBearKilled", new string[] { "TimesAppeared", "TimesHit" }, new string[] { timesAppearedString, timesHitString });
    }

    public override void AdjustAttack()
    {
        // Does nothing once the truck's health reaches zero.
        if (Truck.instance.health <= 0)
        {
            return;
        }
        if (bossType == BossType.BossBear_Mummy)
        {
            // Mummy, Ghost, Skeleton and Zombie fire their skill once and then clear beAttacking,
            // so it runs once per attack signal.
            if (beAttacking)
            {
                BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
                EnemyManager.instance.BossCreateEnemy(4);
                beAttacking = false;
            }
        }
        else if (bossType == BossType.BossBear_Ghost)
        {
            if (beAttacking)
            {
                BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
                GrenadeManager.instance.BossDrapNuke();
                beAttacking = false;
            }
        }
        else if (bossType == BossType.BossBear_Orc)
        {
            // Orc runs base.AdjustAttack first and starts the dark skill at step 2. Clearing
            // beAttacking is left to the base logic.
            base.AdjustAttack();
            if (beAttacking && beAttackingStep == 2)
            {
                BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
                StartCoroutine(BossBlackSkill.GetInstance().ShowSkill());
            }
        }
        else if (bossType == BossType.BossBear_Skeleton)
        {
            if (beAttacking)
            {
                BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
                BossNumSkill.GetInstance().Show();
                // The result callback is set each time the skill is shown, and the callback hides
                // the minigame.
                BossNumSkill.GetInstance().OnGameResult = OnNumSkillResult;
                beAttacking = false;
            }
        }
        else if (bossType == BossType.BossBear_Zombie)
        {
            if (beAttacking)
            {
                BossSkillNameShowManager.GetInstance().ShowSkillName(bossType);
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
                BossTouchSkill.GetInstance().ShowSkill();
                BossTouchSkill.GetInstance().OnGameResult = OnTouchSkillResult;
                beAttacking = false;
            }
        }
        else if(bossType == BossType.BossBear_Dragon || bossType == BossType.BossBear_Werewolf)
        {
            if (beAttacking)
            {
                AnimUtil.PlayAnimation(anim, "giant_idleEdit", true, 1.0f);
            }
            base.AdjustAttack();
        }
        else
        {
            base.AdjustAttack();
        }
    }

    /// <summary>
    /// On a loss the truck shakes for 1.5 and takes damage equal to the left value reported by the
    /// minigame.
    /// </summary>
    void OnNumSkillResult(bool beWin,int left)
    {
        BossNumSkill.GetInstance().Hide();
        if (!beWin)
        {
            Truck.instance.QuickShake(1.5f);
            Truck.instance.TakeDamage(left);
        }
    }

    void OnTouchSkillResult(bool beWin, int left)
    {
        BossTouchSkill.GetInstance().Hide();
        if (!beWin)
        {
            Truck.instance.QuickShake(1.5f);
            Truck.instance.TakeDamage(left);
        }
    }
    

    //狼人boss回避技能
    public IEnumerator StartSidestepRoutine()
    {
        // Runs while beInScene. If not hovering or already sidestepping, it retries after 1
        // second. Otherwise it runs SidestepRoutine to its end and restarts itself by name, so
        // Spawn can stop it by that name.
        if (beInScene)
        {
            if (!isHovering || isSidestepping)
            {
                yield return new WaitForSeconds(1.0f);
                StartCoroutine("StartSidestepRoutine");

            }
            else
            {
                yield return StartCoroutine("SidestepRoutine");
                StartCoroutine("StartSidestepRoutine");
            }
        }
        yield return 1;
    }

    //龙boss回血技能
    private void SkillAddBlood()
    {
        // Heals BossRecoverBlood, capped at full: 950 of 1000 healing 100 becomes 1000. It then
        // refreshes the bar, shows the effect and reschedules. Out of the scene or at zero health,
        // the loop stops. At full health or while burning, it only hides the effect and polls
        // again.
        if (beInScene&&hitPoints > 0 && hitPoints < startHitPoints&&!isBurning)
        {
            hitPoints += SYNONIAGameParameters.BossRecoverBlood;
            if (hitPoints >= startHitPoints)
            {
                hitPoints = startHitPoints;
            }
            UpdateHealthUI();

            NGUITools.SetActive(skillEffect, true);

            Invoke("SkillAddBlood", SYNONIAGameParameters.RecoverBloodInterval);
        }
        else
        {
            if (!beInScene)
            {
                NGUITools.SetActive(skillEffect, false);
                return;
            }
            if (hitPoints <= 0)
            {
                NGUITools.SetActive(skillEffect, false);
                return;
            }
            if (hitPoints >= startHitPoints || isBurning)
            {
                Invoke("SkillAddBlood", SYNONIAGameParameters.RecoverBloodInterval);
                NGUITools.SetActive(skillEffect, false);
                return;
            }
            NGUITools.SetActive(skillEffect, false);
        }
    }
    
    /// <summary>
    /// Casts directly, so BossType and EnemyKindType must share their underlying values. BossCar
    /// uses this too.
    /// </summary>
    public static EnemyKindType BossTypeToEnemyType(BossType type)
    {
        return (EnemyKindType)type;
    }
}
