/*
 * Manages the pool of enemy bears for a level: it creates the instances, releases them in waves
 * and groups from a coroutine, and takes them back. Start reads the per-level stats and builds the
 * pool through LoadBearsByWorld. It then fills the free spawn-location lists and starts
 * SpawnEnemy, plus SanityCheckBearSpawning when enabled. Each spawn moves an enemy from
 * enemiesAvail to enemiesUsed and reserves a SpawnLocInfo through GetSpawnInfo. PutBackInPool and
 * ResetBikeAndRider undo both moves. Truck slots are claimed with GetAvailableTruckZ and freed
 * with ReleaseTruckZ, and ResetEnemies returns all of this shared state to its start values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* EnemyManager
 * Creates and manages enemies.
 */ 
public class EnemyManager : MonoBehaviour
{
    public Texture2D defaultTeddyTex;
    /// <summary>
    /// Number of ordinary enemy instances created per world. Start sets it from NUM_ENEMY_PREFABS
    /// or from a smaller device-specific parameter, and it caps maxVisibleBears at this count plus
    /// one for the crate enemy.
    /// </summary>
    private int enemyPrefabCount;
    /// <summary>
    /// Static so that the SpawnLocInfo array initializers further down can use these offsets; C#
    /// field initializers cannot read instance fields.
    /// </summary>
    public static float startXOffset = 5f;
    public static float startZOffset = 15f;
    /// <summary>
    /// Assigned in Awake; if several managers exist, the last one to wake wins.
    /// </summary>
    public static EnemyManager instance;
    /// <summary>
    /// Y coordinate of every spawn position; X and Z are taken relative to the truck at the moment
    /// of spawning.
    /// </summary>
    public float spawnEnemyY;
    public GameObject enemyPrefab;
    public int bearsKilled = 0;
    /// <summary>
    /// Zero-based wave index. Setting it from outside changes which list entries the next wave
    /// setup reads.
    /// </summary>
    public int CurrWaveCount { get { return currWaveCount; } set { currWaveCount = value; } }

    void Awake()
    {
        // Set in Awake so that other components can use instance in their Start, which Unity runs
        // after every Awake.
        instance = this;
        // Outfits must exist before Start calls ChooseRandomBearSkin.
        BearOutfits.SetupOutfits();
    }

    /// <summary>
    /// Hit points per enemy, as chosen by InitEnemyPar.
    /// </summary>
    public int EnemyBlood
    {
        get { return enemyBlood; }
    }
	
    public float EnemyMoveSpeed
    {
        get { return enemyMoveSpeed; }
    }

    /// <summary>
    /// Defaults that stay in force only if InitEnemyPar is never reached; Start overwrites all
    /// three.
    /// </summary>
    int enemyBlood = 20;
    float enemyMoveSpeed = 1.0f;
    /// <summary>
    /// Seconds SpawnEnemy waits between two spawns inside a wave.
    /// </summary>
    float enemySpawnSpeed = 1.0f;

    void Start()
    {
        // Level stats are read before the spawn coroutine starts, so the first wave already uses
        // them.
        InitEnemyPar();
		// here it is checking for hte stored outfit that needs to be unlocked or check for the outfit already unlocked
        newlyUnlockedOutfit = BearOutfits.GetSpecificOutfit((BearOutfits.OutfitName)KeychainPrefs.GetInt("newlyUnlockedOutfit"));
        // Must come after newlyUnlockedOutfit is loaded, because ChooseRandomBearSkin compares
        // against it.
        ChooseRandomBearSkin();
        // The first rhino check measures its 30-second delay from this moment.
        lastRhinoSpawnTime = Time.time;
        // Must be set before LoadBearsByWorld, which instantiates exactly this many ordinary
        // enemies.
        enemyPrefabCount = NUM_ENEMY_PREFABS;
		//this is checking for the device type and selecting the prefabs to spawn as it is normal or shity. 
        if (UtilScript.isShittyDevice())
            enemyPrefabCount = (int)GameParameters.numBearPrefabsShitty;
        // enemiesAvail is only rebuilt at the end of the frame, so SpawnEnemy waits on an empty
        // pool until then.
        LoadBearsByWorld(RoadTileManager.instance.currentScene);
		// subcribe to the menu events of pause and unpause
        Menu.OnPauseListener += PauseListener;
        // Both handlers are removed again in OnDestroy.
        Menu.OnUnPauseListener += UnPauseListener;
		// load the available and used end locations for the bears - both for left, right and road
        endZsAvailable.AddRange(endZsInitial);
        availSpawnLocsLeft.AddRange(allSpawnInfosLeft);
        availSpawnLocsRight.AddRange(allSpawnInfosRight);
        availSpawnLocsRoad.AddRange(allSpawnInfosRoad);
		// Load the boss coin goblin
        if (CoinGoblin.bossInstance.CanSpawn())
            coinGoblinInstance = CoinGoblin.bossInstance;
        else
            coinGoblinInstance = CoinGoblin.truckInstance;
		// here it starts the coroutine after which the bears should be spawned - spawn bear and sanity checking
        StartCoroutine("SpawnEnemy");
        // The watchdog starts only when the parameter equals 1, and it rechecks the flag itself on
        // every pass.
        if ((int)GameParameters.enabledBearSanityCheck == 1)
            StartCoroutine("SanityCheckBearSpawning");
    }

	// here the enemy speed is intialized and based on the level it performs the operations
    void InitEnemyPar()
    {
        // Only normal levels take stats from a level task; every other scene uses bearStartHealth
        // and speed factors of 1.
        if (Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_NormalLevel)
        {
            int gateId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.gateId;
            int levelId = Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId;

            LevelTask findLevelTask;
            // Level 9 reuses the task of level 8 in the same gate: gate 2, level 9 asks for (2,
            // 8).
            if (levelId == 9)
                findLevelTask = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId - 1);
            else
                findLevelTask = Singleton<LevelTaskHolder>.GetInstance.GetTaskByGateAndLevel(gateId, levelId);
            // With no task found, the same defaults as for other scene types apply.
            if (findLevelTask != null)
            {
                enemyBlood = findLevelTask.EnemyBlood;
                enemyMoveSpeed = findLevelTask.EnemyMoveSpeed;
                enemySpawnSpeed = findLevelTask.EnemySpawnSpeed;
            }
            else
            {
                enemyBlood = (int)GameParameters.bearStartHealth;
                enemyMoveSpeed = 1.0f;
                enemySpawnSpeed = 1.0f;
            }
        }
        else
        {
            enemyBlood = (int)GameParameters.bearStartHealth;
            enemyMoveSpeed = 1.0f;
            enemySpawnSpeed = 1.0f;
        }
    }

	// getting the number of bears to be spawned per wave, max bears that can be seen during a wave, 
	// the max speed threshold for one particular wave
    public void InitializeWaveDetails(float maxSpeed) {
        // Resets only the group index. The wave index currWaveCount is left to the caller.
        currSpawnGroup = 0;
        bearsPerWaveScript = GameParameters.numBearsPerWaveScript.Value;
        bearSpawnGroupSizes = GameParameters.bearSpawnGroupSizes.Value;
        maxVisibleBearsList = GameParameters.maxVisibleBearsList.Value;
        // Visible cap for this wave: the matching list entry if there is one, otherwise 10.
        if (maxVisibleBearsList.Count > currWaveCount)
            maxVisibleBears = maxVisibleBearsList[currWaveCount];
        else
            maxVisibleBears = 10;

        // The cap never exceeds the pool plus the crate enemy; with 9 instances and a list entry
        // of 12, the cap becomes 10.
        if (maxVisibleBears > enemyPrefabCount+1)//+1 for crate
            maxVisibleBears = enemyPrefabCount+1;

        // bearSpawnGroupSizes needs at least one entry. Setting spawningGroup to true lets the
        // first group start without the CanSpawnGroup wait.
        spawnGroupCounter = bearSpawnGroupSizes[0];
        spawningGroup = true;

        // Past the end of the script, the count grows by one per wave. For a script of [3, 4, 6],
        // wave 3 gives 3 + 6 - 3 = 6 and wave 5 gives 8. The script needs at least one entry.
        if (bearsPerWaveScript.Count > currWaveCount)
            currBearsPerWave = bearsPerWaveScript[currWaveCount];
        else
            currBearsPerWave = currWaveCount + bearsPerWaveScript[bearsPerWaveScript.Count - 1] - bearsPerWaveScript.Count;

        // Starting speed cap; SpawnEnemy raises it after every wave.
        currMaxSpeed = maxSpeed;
		
        Debug.Log ("EnemyManager.InitializeWaveDetails currMaxSpeed = " + currMaxSpeed + ",  maxVis: " + maxVisibleBears);
    }
	
    IEnumerator BlowUpABear()
    {
        Enemy toAsplode = enemiesAvail[enemyPrefabCount - 1];
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        toAsplode.Spawn(new Vector3(-30f, 1f, 0f), allSpawnInfosRoad[RandomUtil.RndIdx(allSpawnInfosRoad)], true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GrenadeManager.instance.DropGrenadeAtLocation(GrenadeManager.GrenadeType.Grenades, new Vector3(-25f, 1f, 0f), 0);
        GrenadeManager.instance.DropGrenadeAtLocation(GrenadeManager.GrenadeType.Bombs, new Vector3(-22f, 1f, 0f), 0);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

	/// <summary>
	/// Started by name, so it can also be stopped by name.
	/// </summary>
	void LoadBearObjects()
	{
		StartCoroutine("LoadBearObjectsDelayed");
	}

	
    IEnumerator LoadBearObjectsDelayed()
    {
        // Until this wait ends, enemiesAvail keeps its previous contents. SpawnEnemy therefore
        // waits one second after asking for a reload.
        yield return new WaitForEndOfFrame();
		
		// The pool is rebuilt from scratch from whatever enemies are children of this object.
		enemiesAvail.Clear();
	
        // Passing true also finds inactive children, which is how pooled enemies sit between
        // spawns.
        Enemy[] enemyInstances = GetComponentsInChildren<Enemy>(true);
        for (int i = 0; i < enemyInstances.Length; i++) {
            // Entries destroyed this frame compare equal to null in Unity and are skipped.
            if (enemyInstances[i] == null)
                continue;

			//store the prefab instance that corresponds to the pink bear carrying a crate
            if (enemyInstances[i].isCrateBear)
                crateEnemy = enemyInstances[i];
            else
                enemiesAvail.Add(enemyInstances[i]);
				
            // Every found enemy, the crate enemy included, starts out deactivated.
            enemyInstances[i].DeActivate();
        }
    }
	// unsubscribe from the pause events of the menu
    void OnDestroy()
    {
        // The events are reached through the Menu type, so without removal they would keep calling
        // into this destroyed component.
        Menu.OnPauseListener -= PauseListener;
        Menu.OnUnPauseListener -= UnPauseListener;
    }
	
    void PauseListener()
    {
    }

    void UnPauseListener()
    {
        // pauseBearMovement starts as true, and this is the only place in this class that clears
        // it.
        pauseBearMovement = false;
    }

	// here the bears are instantiated and returned
    public Enemy InstantiateEnemy()
    {
        // The new enemy is not added to enemiesAvail or enemiesUsed, so the spawn loop never hands
        // it out.
        GameObject obj = (GameObject)Instantiate(enemyPrefab);
        return obj.GetComponent<Enemy>();
    }

    public bool pauseBearSpawning = false;
    [HideInInspector]
    public  bool hasMalletedBear = false;
    [HideInInspector]
    public bool canWearHats = false;

    /// <summary>
    /// Among enemies in play, returns the one behind pos on the x axis (smaller x) within 3 units
    /// in z, with the smallest x gap below 100. For pos (10, _, 0) and enemies at x 4, z 1 and at x
    /// 7, z -2.5, the second wins with a gap of 3. Returns null when none qualifies.
    /// </summary>
    public Enemy GetNearEnemy(Vector3 pos)
    {
        Enemy enemy = null;

        float dist = 100f;
        foreach (Enemy e in enemiesUsed)
        {
            if (e.transform.position.x < pos.x && e.transform.position.z < pos.z + 3f && e.transform.position.z > pos.z - 3f)
            {
                if (pos.x - e.transform.position.x < dist)
                {
                    enemy = e;
                    dist = pos.x - e.transform.position.x;
                }
            }
        }
        return enemy;
    }

    [HideInInspector]
    public bool wasSaveGameLoaded = false;
    /// <summary>
    /// Watchdog for spawning. After 5 seconds it waits until distance reaches 10, then checks every
    /// 5 seconds. It restarts SpawnEnemy if it has not begun, and once per error it shows a dialog
    /// when nothing has spawned by distance 130.
    /// </summary>
    IEnumerator SanityCheckBearSpawning()
    {
        yield return new WaitForSeconds(5);
        // The flag can change while the coroutine waits, so it is read again here.
        if ((int)GameParameters.enabledBearSanityCheck != 1)
            yield break;
        while (GameController.instance.distance < 10)
            yield return new WaitForSeconds(1);

        while (true)
        {
            yield return new WaitForSeconds(5);
            if ((int)GameParameters.enabledBearSanityCheck != 1)
                break;
            // SpawnEnemy sets this marker to 1 as soon as it runs, and ResetEnemies sets it back
            // to 0. The object is reactivated first because Unity cannot start coroutines on an
            // inactive object.
            if (howFarInSpawnBear == 0)
            {
                this.gameObject.SetActive(true);
                StopCoroutine("SpawnEnemy");
                StartCoroutine("SpawnEnemy");
            }
            // errorDetected keeps the dialog from reappearing until LogNoBears or ResetEnemies
            // clears it.
            if (Menu.instance.isInGame && GameController.instance.distance > 130 && !errorDetected && spawnedThisGame < 1 && !GameController.instance.isGameOverState)
            {
                // Releases SpawnEnemy's opening wait on continueLoading.
                Singleton<LoadingScript>.GetInstance.continueLoading = true;
                errorDetected = true;
                {
                    // Both dialog variants pass true to LogNoBears for the Restart button and
                    // false for the other button.
                    if ((int)GameParameters.enabledNoBearEmail == 1)
                        Dialog.Instance.ShowYesNo("Oh Oh!", "Doesn't look like there are any bears here. Please contact us at support@game-studio.example to help us fix this!", "Restart", "Email", delegate()
                        {//yes
                            LogNoBears(true);
                        }, delegate()
                        {//no
                            LogNoBears(false);
                        }, true);
                    else
                        Dialog.Instance.ShowYesNo("Oh Oh!", "Doesn't look like there are any bears here. Try restarting or killing app!", "Restart", "No", delegate()
                        {//yes
                            LogNoBears(true);
                        }, delegate()
                        {//no
                            LogNoBears(false);
                        }, true);
                }
            }
        }

    }
    int attempts = 0;
    /// <summary>
    /// Every call logs the event. Only a restart request restarts the spawning coroutine, the menu
    /// and the watchdog.
    /// </summary>
    void LogNoBears(bool reload)
    {
        attempts++;
        StatsTracking.logEvent("NO BEARS");
        if (reload)
        {
            // SpawnEnemy is restarted from the top, which resets the wave index and re-reads the
            // wave setup.
            StopCoroutine("SpawnEnemy");
            StartCoroutine("SpawnEnemy");

            Menu.instance.Restart();
            errorDetected = false;
            StopCoroutine("SanityCheckBearSpawning");
            // Restarting the watchdog also restarts its 5-second and distance waits.
            StartCoroutine("SanityCheckBearSpawning");
        }
    }
    public bool errorDetected = false;
    bool isPlayingWeaponDialogs = false;
    /// <summary>
    /// Progress markers written throughout SpawnEnemy. The watchdog reads howFarInSpawnBear, and
    /// ResetEnemies zeroes all three.
    /// </summary>
    int howFarInSpawnBear = 0;
    int whereInSpawnBear = 0;
    int spawnBearLoopIterations = 0;
    /// <summary>
    /// Grows with a note from each stalled wait; ResetEnemies clears it.
    /// </summary>
    string errorMsg = string.Empty;
    /// <summary>
    /// Runs for the whole level and releases one enemy per loop pass. Enemies come in groups sized
    /// by bearSpawnGroupSizes. A wave ends after currBearsPerWave spawns, or maxBearsPerWave if
    /// that is lower. Between waves it waits for the field to clear, saves progress, shows dialogs
    /// and advances the wave settings.
    /// </summary>
    IEnumerator SpawnEnemy()
    {
        howFarInSpawnBear = 1;
        whereInSpawnBear = 0;
        int debugLoopCount = 0;
        // Polls every 0.2 seconds; 200 polls, about 40 seconds, produce a log entry.
        while (!Singleton<LoadingScript>.GetInstance.continueLoading || OpeningAnimation.showing)
        {
            whereInSpawnBear = 1;
            yield return new WaitForSeconds(0.2f);

            debugLoopCount++;
            if (debugLoopCount > 200)
            {
                Debug.LogError("Waiting for LoadingScript.continueLoading ");
                debugLoopCount = 0;
                errorMsg += "Waiting for LoadingScript.continueLoading  ";
            }
        }

        // The wave index starts at 0 each time this coroutine starts.
        currWaveCount = 0;
        InitializeWaveDetails((float)GameParameters.maxSpeed);
        howFarInSpawnBear = 2;

        debugLoopCount = 0;
        whereInSpawnBear = 2;
        while (true)
        {
            #region Handle boss activity
            // No enemies are released while the boss coin goblin is active.
            while (CoinGoblin.bossInstance.isActive)
                yield return new WaitForSeconds(0.5f);
            #endregion

            howFarInSpawnBear = 3;
            spawnBearLoopIterations++;
            #region Handle pause, game over state, bear avail and weapon dialogs
            while (GameController.instance.isGameOverState)
            {
                whereInSpawnBear = 3;
                yield return new WaitForSeconds(0.2f);
                if (debugLoopCount > 100)
                {
                    Debug.LogError("Waiting, still in game over state");
                    debugLoopCount = 0;
                    errorMsg += "Waiting, still in game over state";
                }
            }
            debugLoopCount = 0;
            whereInSpawnBear = 33;
            // Waits until at least one pooled enemy is free.
            while (enemiesAvail.Count == 0)
            {
                whereInSpawnBear = 4;
                yield return new WaitForSeconds(0.2f);

                debugLoopCount++;
                if (debugLoopCount > 100)
                {
                    Debug.LogError("Waiting for available bears, avail: " + enemiesAvail.Count);
                    debugLoopCount = 0;
                    errorMsg += "Waiting, bears avail: " + enemiesAvail.Count;
                }
            }
            debugLoopCount = 0;
            whereInSpawnBear = 44;
            // Every 100 polls, about 20 seconds, it looks at the weapon dialog. With no dialog
            // instance it leaves the flag set and stops waiting. If the dialog is inactive, it
            // clears the flag and dismisses it.
            while (pauseBearSpawning)
            {
                whereInSpawnBear = 5;
                yield return new WaitForSeconds(0.2f);

                debugLoopCount++;
                if (debugLoopCount > 100)
                {
                    Debug.LogError("Waiting for weapon dialog to close, pauseBearSpawning = " + pauseBearSpawning);
                    debugLoopCount = 0;
                    errorMsg += "Waiting, for weapon dialog to close, pause bear spawn: " + pauseBearSpawning;
                    if (WeaponLevelDialog.instance == null)
                        break;
                    if (!WeaponLevelDialog.instance.isActive)
                    {
                        pauseBearSpawning = false;
                        WeaponLevelDialog.instance.Dismiss();
                        break;
                    }
                }
            }
            #endregion
            debugLoopCount = 0;
            whereInSpawnBear = 55;
            #region Determine if we've spawned all bears in a group or if we should start spawning
            //have we started spawning a new group?
            Enemy enemy = null;
            // spawnGroupCounter counts down one per spawn. At zero the group index advances but
            // stays on the last entry; with sizes [2, 3], every group after the first has 3.
            if (spawnGroupCounter <= 0)//time to start spawning a new group
            {
                spawningGroup = false;
                //prepare for the next group
                currSpawnGroup = Mathf.Min(currSpawnGroup + 1, bearSpawnGroupSizes.Count - 1);
                spawnGroupCounter = bearSpawnGroupSizes[currSpawnGroup];
            }
            // Between groups there is an extra 3-second pause. If the size list has only one
            // entry, the index stays at 0 and the pause is skipped.
            if (!spawningGroup)//starting to spawn a new group
            {
                if (currSpawnGroup > 0)
                    yield return new WaitForSeconds(3f);//an additional delay between groups we're trying to pop onto the screen
                
                // Waits for room for the whole group. After 80 polls, about 16 seconds, it gives
                // up and spawns anyway.
                while (!CanSpawnGroup())
                {
                    whereInSpawnBear = 6;
                    yield return new WaitForSeconds(0.2f);

                    debugLoopCount++;
                    if (debugLoopCount > 80)
                    {
                        Debug.LogError("Waiting for available spawn location, bears avail: " + enemiesAvail.Count);
                        errorMsg += "Can't spawn group: bear vis:" + bearsVisible + ", numToSpawn:" + bearSpawnGroupSizes[currSpawnGroup] + ", maxVis:" + maxVisibleBears + ", availCount:" + enemiesAvail.Count;
                        break;
                    }
                }
                debugLoopCount = 0;
                spawningGroup = true;//we know committed to spawning a group
            }
            #endregion

            whereInSpawnBear = 66;

            #region Either spawn a crate bear or find the next bear to spawn
            //is this the crate bear?
            if (bearsThisWave == 0 && !crateEnemyActive && CheckForCrateSpawn())
            {
                whereInSpawnBear = 67;
                enemy = crateEnemy;
                crateEnemyActive = true;
            }
            else
            {
                #region Wait for available spawn location and that we don't have too many visible bears
                // Unlike the wait for group room, this wait for a free enemy never gives up.
                while (enemiesAvail.Count == 0)
                {
                    whereInSpawnBear = 7;
                    yield return new WaitForSeconds(0.2f);

                    debugLoopCount++;
                    if (debugLoopCount > 60)
                    {
                        Debug.LogError("Waiting for available spawn location, bears avail: " + enemiesAvail.Count);
                        debugLoopCount = 0;
                        errorMsg += "No bears avail: " + enemiesAvail.Count + ", visible:" + bearsVisible + ", maxVis:" + maxVisibleBears;
                    }
                }
                whereInSpawnBear = 77;
                // Gives up after 60 polls, about 12 seconds, so bearsVisible can exceed
                // maxVisibleBears.
                while (bearsVisible >= maxVisibleBears)
                {
                    whereInSpawnBear = 8;
                    yield return new WaitForSeconds(0.2f);

                    debugLoopCount++;
                    if (debugLoopCount > 60)
                    {
                        Debug.LogError("Waiting for wave bears to be killed off, visible: " + bearsVisible + ", maxVis: " + maxVisibleBears);
                        debugLoopCount = 0;
                        errorMsg += "No bears avail: " + enemiesAvail.Count + ", visible:" + bearsVisible + ", maxVis:" + maxVisibleBears;
                        break;
                    }
                }
                whereInSpawnBear = 88;
                #endregion

                #region Get the enemy that will start walking
                debugLoopCount = 0;
                // PutBackInPool inserts returned enemies at the head, so the most recently
                // returned one is reused first.
                enemy = enemiesAvail[0];
                // On a null entry the pool is reloaded. The one-second wait lets the end-of-frame
                // rebuild finish before a random enemy is picked.
                if (enemy == null)
                {
                    errorMsg = "enemy from pool was NULL!!";
                    LoadBearObjects();
                    yield return new WaitForSeconds(1);
					
                    enemy = enemiesAvail[UnityEngine.Random.Range(0, enemiesAvail.Count)];
                    if (enemy == null)
                        errorMsg += "(reload didn't help, still null)";
                    else
                        errorMsg += "(RELOAD FIXED IT)";
                }
                // The enemy is counted as in play from here, before it is positioned.
                enemiesUsed.Add(enemy);
                enemiesAvail.Remove(enemy);
                #endregion
            }
            #endregion

            #region Check for game over state before we walk the bear
            // On game over the taken enemy is already in enemiesUsed, so ResetEnemies returns it
            // with all the others.
            if (GameController.instance.isGameOverState)
            {
                whereInSpawnBear = 89;
                ResetEnemies();
                continue;
            }
            #endregion

            #region Configure the walk of the bear
            Transform character = Truck.instance.transform;
            EnemyManager.SpawnLocInfo spawnInfo;
            // Regular enemies get a reserved location from GetSpawnInfo. The crate enemy uses
            // fixed tables without any reservation. It takes the road if the terrain allows no
            // sides or a roll falls below chanceOfBearOnRoad, entry 0 for RIGHT_ONLY terrain,
            // entry 1 for LEFT_ONLY, and a random entry otherwise.
            if (enemy != crateEnemy)
            {
                whereInSpawnBear = 90;
                spawnInfo = GetSpawnInfo();
            }
			else if (RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.NONE || Random.value < (float)GameParameters.chanceOfBearOnRoad)
            {                
				spawnInfo = allSpawnInfosRoad[RandomUtil.RndIdx(allSpawnInfosRoad)];
            }
            else if (RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.RIGHT_ONLY)
            {                
				spawnInfo = crateSpawnInfos[0];
            }
            else if (RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.LEFT_ONLY)
            {
				spawnInfo = crateSpawnInfos[1];
            }
            else
            {
                whereInSpawnBear = 91;
                spawnInfo = crateSpawnInfos[RandomUtil.RndIdx(crateSpawnInfos)];
            }
            #endregion
            #region Spawn it charlie
            whereInSpawnBear = 92;
            // Truck at (100, 0, 2) with a right-table entry of startX 14 and startZ 15 gives (86,
            // spawnEnemyY, 17).
            Vector3 enemyLoc = new Vector3(character.position.x - spawnInfo.startX, spawnEnemyY, character.position.z + spawnInfo.startZ);
            whereInSpawnBear = 93;
            enemy.Spawn(enemyLoc, spawnInfo, false, true);

            whereInSpawnBear = 94;
            // Every fifth spawn since the last reset, the interval drops by one second down to the
            // minimum: 3, then 2, then 1, and it stays at 1.
            if (currentSpawnCountToIncrease >= spawnsBeforeIncrease)
            {
                currentSpawnCountToIncrease= 0;
                if (secondsBeforeNextSpawnCurr > secondsBeforeNextSpawnMin)
                    secondsBeforeNextSpawnCurr = secondsBeforeNextSpawnCurr - secondsBeforeNextSpawnDecrememt;
                else
                    secondsBeforeNextSpawnCurr = secondsBeforeNextSpawnMin;
            }
            else
            {
                currentSpawnCountToIncrease++;
            }

            whereInSpawnBear = 95;
            // bearsVisible is lowered again by PutBackInPool. spawnGroupCounter decides when the
            // next group starts.
            spawnedThisGame++;
            bearsThisWave++;
            bearsVisible++;
            spawnGroupCounter--;
            bearsSpawnedEver++;
            #endregion

            // The crate enemy gets a longer pause before anything else is released.
            if (enemy == crateEnemy)
                yield return new WaitForSeconds((float)GameParameters.timeForLoneCrateBear);

            whereInSpawnBear = 96;
            #region Finish up wave
            if (bearsThisWave >= currBearsPerWave || bearsThisWave >= (int)GameParameters.maxBearsPerWave)
            {
                whereInSpawnBear = 97;
                yield return new WaitForSeconds(0.6f);

                #region Spawn the rhino if it's that time
                // The rhino coroutine runs alongside; this loop does not wait for it.
                if (CheckForRhinoSpawn())
                    StartCoroutine(SpawnRhino());
                #endregion

                #region Make sure all the bears are dead
                whereInSpawnBear = 98;
                // Loops while any enemy or the crate enemy is still in play. After 200 polls,
                // about 20 seconds, it stops waiting only when the menu reports being in game.
                int bearsInPlay = enemiesUsed.Count + (crateEnemyActive ? 1 : 0);
                while ((currWaveCount < 2 && bearsInPlay > 0) || (enemiesUsed.Count + (crateEnemyActive ? 1 : 0)) >= 1)
                {
                    whereInSpawnBear = 9;
                    yield return new WaitForSeconds(0.1f);
                    bearsInPlay = enemiesUsed.Count + (crateEnemyActive ? 1 : 0);
                    debugLoopCount++;
                    if (debugLoopCount > 200)
                    {
                        debugLoopCount = 0;
                        errorMsg += " waiting bears in wave to die: in play:" + bearsInPlay + ", wave count = " + currWaveCount + ", enemies used:" + enemiesUsed.Count;
                        if (Menu.instance.isInGame)
                            break;
                    }
                }
                #endregion
                debugLoopCount = 0;
                whereInSpawnBear = 99;
                #region Save mission progress and show any pending weapon unlock dialogs
                MissionManager.Singleton.SaveActiveMissionsProgress();
                // Yielding on the started coroutine holds the next wave until the dialog pass has
                // finished.
                yield return StartCoroutine(PlayUnlockLevelDialogs());
                #endregion

                whereInSpawnBear = 100;
                // The terrain can only change here, between waves.
                RoadTileManager.instance.CheckTerrainSwap();
                bearsThisWave = 0;
                // The visible count is forced to zero for the new wave.
                bearsVisible = 0;
                currWaveCount++;

                #region Reset the group size
                // Same group reset and visible cap as InitializeWaveDetails, now for the new wave
                // index.
                currSpawnGroup = 0;
                spawnGroupCounter = bearSpawnGroupSizes[0];
                if (currWaveCount < maxVisibleBearsList.Count)
                    maxVisibleBears = maxVisibleBearsList[currWaveCount];
                else
                    maxVisibleBears = 10;

                if (maxVisibleBears > enemyPrefabCount+1)
                    maxVisibleBears = enemyPrefabCount+1;
                #endregion
                whereInSpawnBear = 101;
                // Each wave gets a fresh outfit pick.
                ChooseRandomBearSkin();
	
                #region Fiddle with the speed
                // Speed grows by one step per wave for early waves and by the late-level step
                // afterwards.
                if (currWaveCount < (int)GameParameters.wavesToReduceSpeedInc)
                    currMaxSpeed += (float)GameParameters.perWaveSpeedInc;
                else
                    currMaxSpeed += (float)GameParameters.perWaveSpeedIncLateLevels;
                #endregion
                #region Adjust the bears per wave
                // currWaveCount was already incremented, so it indexes the new wave's entry, as in
                // InitializeWaveDetails.
                if (currWaveCount < bearsPerWaveScript.Count)
                    currBearsPerWave = bearsPerWaveScript[currWaveCount];
                else
                    currBearsPerWave++;
                #endregion

                whereInSpawnBear = 102;
                // One tip is shown after each wave until the tutorial key exists. The wave that
                // finds the key still shows its tip, and after that none appear until
                // ResetEnemies.
                if (!GameController.instance.isGameOverState && !alreadyShowedTip)
                {
                    string tip = TipsManager.GetNextTip();
                    if(KeychainPrefs.HasKey("TUTORIAL_DONE"))
                    {
                        alreadyShowedTip = true;
                    }
                    if (tip != null && Hud.instance != null)
                        StartCoroutine(Hud.instance.ShowTip(tip));
                }
                whereInSpawnBear = 103;
            }
            else
            {
                // Inside a wave, the gap between spawns is the level task's enemySpawnSpeed.
                yield return new WaitForSeconds(enemySpawnSpeed);
            }
            #endregion
        }
    }

    bool alreadyShowedTip = false;
    /// <summary>
    /// When set, CheckForRhinoSpawn returns true whenever no coin goblin is active.
    /// </summary>
    public bool debugRhino = false;
    
    /// <summary>
    /// Number of eligible waves since the last crate enemy; it indexes the crate probability list.
    /// </summary>
    int wavesSinceLastCrate = 0;
    int waveToUseForToolTip = 1;
    float rhinoHeadStart = 4f;
	
	
	// boss spawn functions
    public void BossCreateEnemy(int num)
    {
        float interval = 0.2f;
        currMaxSpeed = (float)GameParameters.maxSpeed;
        for (int i = 0; i < num; i++)
        {
            Invoke("ConjureEnemy", interval * i);
        }
    }

    /// <summary>
    /// Each pass silently does nothing if the pool is empty at that moment.
    /// </summary>
    void ConjureEnemy()
    {
        if (enemiesAvail.Count <= 0)
            return;

        Enemy enemy = enemiesAvail[0];
        enemiesUsed.Add(enemy);
        enemiesAvail.Remove(enemy);

        Transform character = Truck.instance.transform;
        EnemyManager.SpawnLocInfo spawnInfo = GetSpawnInfo();
        Vector3 enemyLoc = new Vector3(character.position.x - spawnInfo.startX, spawnEnemyY, character.position.z + spawnInfo.startZ);
        whereInSpawnBear = 93;
        enemy.Spawn(enemyLoc, spawnInfo, false, true);
    }

    /// <summary>
    /// While dialogs are being shown, the pending lists are left unchanged.
    /// </summary>
    public void RemovePendingUnlock(GrenadeManager.GrenadeType weapon)
    {
        if (!isPlayingWeaponDialogs && pendingWeaponUnlockDialogs.Contains(weapon))
            pendingWeaponUnlockDialogs.Remove(weapon);
    }

    public void RemovePendingLeveled(GrenadeManager.GrenadeType weapon)
    {
        if (!isPlayingWeaponDialogs && pendingWeaponLeveledDialogs.Contains(weapon))
            pendingWeaponLeveledDialogs.Remove(weapon);
    }
	// weaponn dialog cleanup - during level completion/ unlock and during level up
	
	// add pending unlock dialog during level completion
    public void AddPendingUnlock(GrenadeManager.GrenadeType weapon)
    {
        // Adding skips duplicates, so each weapon has at most one pending dialog of each kind.
        if (!isPlayingWeaponDialogs && !pendingWeaponUnlockDialogs.Contains(weapon))
            pendingWeaponUnlockDialogs.Add(weapon);
    }

	// add pending dialoga for level up
    public void AddPendingLeveled(GrenadeManager.GrenadeType weapon)
    {
        if (!isPlayingWeaponDialogs && !pendingWeaponLeveledDialogs.Contains(weapon))
            pendingWeaponLeveledDialogs.Add(weapon);
    }

	// since the weapon can be unlocked or leveled up, we need two different variables to store the data
    public List<GrenadeManager.GrenadeType> pendingWeaponUnlockDialogs = new List<GrenadeManager.GrenadeType>();
    public List<GrenadeManager.GrenadeType> pendingWeaponLeveledDialogs = new List<GrenadeManager.GrenadeType>();

	// play the dialogs based on the weapon type - unlcoked or leveled up
    public IEnumerator PlayUnlockLevelDialogs()
    {
        if (isPlayingWeaponDialogs)
            yield break;
        isPlayingWeaponDialogs = true;

        bool hadDialog = false;
        // Level-up dialogs are shown before unlock dialogs.
        foreach (GrenadeManager.GrenadeType weapon in pendingWeaponLeveledDialogs)
        {
            Menu.instance.ShowWeaponLevelDialog(weapon, true);
            hadDialog = true;
        }
        foreach (GrenadeManager.GrenadeType weapon in pendingWeaponUnlockDialogs)
        {
            Menu.instance.ShowWeaponLevelDialog(weapon, false);
            hadDialog = true;
        }

        pendingWeaponUnlockDialogs.Clear();
        pendingWeaponLeveledDialogs.Clear();

        if (hadDialog)
            WeaponPreviewButton.DeactivateAll();

        isPlayingWeaponDialogs = false;
    }

	
	// check for the crate spawn - based on wave params - random function of UnityEngine
    bool CheckForCrateSpawn()
    {
        // No crate enemy in waves 0 and 1. After that, the chance comes from the list entry for
        // the waves since the last crate, capped at the last entry. With [0.1, 0.3, 0.6], two
        // misses in a row raise every later wave to 60% until a crate appears.
        if (currWaveCount <= 1)
            return false;

        int index = System.Math.Min(wavesSinceLastCrate, GameParameters.crateSpawnProbabilitiesPerWave.Value.Count - 1);
        if (Random.value <= GameParameters.crateSpawnProbabilitiesPerWave.Value[index])
        {
            wavesSinceLastCrate = 0;
            return true;
        }
        wavesSinceLastCrate++;
        return false;
    }
	// check whether the rhino should spawn
    bool CheckForRhinoSpawn()
    {
        // Schedule: the first rhino comes 30 seconds after the last spawn or level start, the
        // second after 60, the third after 90. After that each wave rolls against the base chance
        // plus a boost that grows with every miss. Every true result also sets the extra bend
        // yield to 4.
        if (currWaveCount <= 1)
            return false;
        if (CoinGoblin.bossInstance.isActive || CoinGoblin.truckInstance.isActive)
        {
            return false;
        }
        // Forces a rhino whenever no coin goblin instance is active.
        if (debugRhino)
        {
            if (coinGoblinInstance == null || !coinGoblinInstance.isActive)
            {
                coinGoblinInstance = CoinGoblin.truckInstance;
                TurningManager.extraBendYield = 4;
                return true;
            }
        }
        if (rhinoSpawnTimes == 0 && Time.time - lastRhinoSpawnTime > 30.0f)
        {
            TurningManager.extraBendYield = 4;
            return true;
        }
        if (rhinoSpawnTimes == 1 && (Time.time - lastRhinoSpawnTime > 60.0f) && !coinGoblinInstance.isActive)
        {
            TurningManager.extraBendYield = 4;//give him more time, going slower is safer so he doesn't blow past an entire road groups
            return true;
        }
        if (rhinoSpawnTimes == 2 && (Time.time - lastRhinoSpawnTime > 90.0f) && !coinGoblinInstance.isActive)
        {
            TurningManager.extraBendYield = 4;//give him more time, going slower is safer so he doesn't blow past an entire road groups
            return true;
        }
        if (rhinoSpawnTimes > 2)
        {
            if (currWaveCount > 1)//after the first wave can't spawn immediately
            {
                float chanceCap = (float)GameParameters.baseProbabilityOfRhinoPerWave;
                float roll = UnityEngine.Random.value;
                // With a base chance of 0.2 and a step of 0.05, two missed waves make the
                // threshold 0.3.
                if (roll < chanceCap +spawnProbBoost/*more likely after many waves without one*/)
                {
                    TurningManager.extraBendYield = 4;//give him more time, going slower is safer so he doesn't blow past an entire road groups
                    return true;
                }
                else
                {
                    spawnProbBoost += (float)GameParameters.probRhinoIncPerMissedWave;
                }
            }
        }
        return false;
    }
    float spawnProbBoost = 0f;
    float lastRhinoSpawnTime = 0.0f;
    int rhinoSpawnTimes = 0;
    /// <summary>
    /// The timestamp, count and boost are updated here, so CheckForRhinoSpawn measures its delays
    /// from this spawn. Uses the boss instance when it can spawn, otherwise the truck instance.
    /// </summary>
    IEnumerator SpawnRhino()
    {
        lastRhinoSpawnTime = Time.time;
        rhinoSpawnTimes++;
        spawnProbBoost = 0f;
        yield return new WaitForSeconds(0f);
        if (CoinGoblin.bossInstance.CanSpawn())
            coinGoblinInstance = CoinGoblin.bossInstance;
        else
            coinGoblinInstance = CoinGoblin.truckInstance;
        coinGoblinInstance.Spawn();

        // Lets the next CheckTerrainSwap between waves change the terrain.
        RoadTileManager.instance.AllowTerrainSwap();
    }

	// HERE the bear is spawning around the camera - this should look able it should be walking left, back end walking right or just walking on road 
	
    bool spawnFromLeft = true;
    /// <summary>
    /// LEFT_ONLY and RIGHT_ONLY terrain fix the side, and NONE forces the road. Since &amp;&amp;
    /// binds before ||, the road is also taken when the terrain allows road spawns and the roll
    /// falls below chanceOfBearOnRoad. A random free location is moved to the used list. With none
    /// free, the table's first entry is returned without being reserved.
    /// </summary>
    SpawnLocInfo GetSpawnInfo()
    {
        spawnFromLeft = !spawnFromLeft;
        bool forceSpawnFromRoad = false;
        bool terrainSpawnsEnemiesOnRoad = RoadTileManager.instance.CurrTerrainSpawnsOnRoad();
        TerrainInfo.SpawnOrigin spawnOrigin = RoadTileManager.instance.GetCurrTerrainSpawnOrigin();
        switch (spawnOrigin)
        {
            case TerrainInfo.SpawnOrigin.LEFT_ONLY:
                spawnFromLeft = true;
                break;
            case TerrainInfo.SpawnOrigin.RIGHT_ONLY:
                spawnFromLeft = false;
                break;
            case TerrainInfo.SpawnOrigin.NONE:
                forceSpawnFromRoad = true;
                break;
        }
        if (forceSpawnFromRoad || terrainSpawnsEnemiesOnRoad && Random.value < (float)GameParameters.chanceOfBearOnRoad)
        {
            if (availSpawnLocsRoad.Count > 0)
            {
                SpawnLocInfo startDir = availSpawnLocsRoad[Random.Range(0, availSpawnLocsRoad.Count)];
                availSpawnLocsRoad.Remove(startDir);
                usedSpawnLocsRoad.Add(startDir);
                return startDir;
            }
            else
            {
                return allSpawnInfosRoad[0];
            }
        }
        else if (spawnFromLeft)
        {
            if (availSpawnLocsLeft.Count > 0)
            {
                SpawnLocInfo startDir = availSpawnLocsLeft[Random.Range(0, availSpawnLocsLeft.Count)];
                availSpawnLocsLeft.Remove(startDir);
                usedSpawnLocsLeft.Add(startDir);
                return startDir;
            }
            else
                return allSpawnInfosLeft[0];
        }
        else
        {
            if (availSpawnLocsRight.Count > 0)
            {
                SpawnLocInfo startDir = availSpawnLocsRight[Random.Range(0, availSpawnLocsRight.Count)];
                availSpawnLocsRight.Remove(startDir);
                usedSpawnLocsRight.Add(startDir);
                return startDir;
            }
            else
                return allSpawnInfosRight[0];
        }
    }
    /// <summary>
    /// The crate enemy is reset but never enters enemiesAvail. An enemy already in enemiesAvail is
    /// left where it is.
    /// </summary>
    public void PutBackInPool(Enemy enemy)
    {
        bearsVisible--;
        enemy.myEnemyCharacter.ReturnHatToPool();
        if (enemy == crateEnemy)
        {
            crateEnemyActive = false;
            ResetBikeAndRider(enemy);
            return;
        }
        for (int i = 0; i < enemiesAvail.Count; ++i)
        {
            if (enemiesAvail[i] == enemy)
                return;
        }

        ResetBikeAndRider(enemy);
        enemiesUsed.Remove(enemy);
        // Inserted at the head so the next spawn reuses it first.
        enemiesAvail.Insert(0, enemy);
    }
    /// <summary>
    /// Clears the enemy's pursuit, UI and parts. Its location goes back to the free list chosen by
    /// the sign of startSide: negative for left, positive for right, zero for road.
    /// </summary>
    void ResetBikeAndRider(Enemy enemy)
    {
        CollabDiffusion.instance.RemovePursuingAgent(enemy.gameObject);

        enemy.CleanUpUI();
        enemy.ResetParts();
        enemy.finishedSpawning = false;
        // Enemies that never spawned have no location to give back.
        if (enemy.mySpawnInfo != null)
        {
            if (enemy.mySpawnInfo.startSide < 0)//left hand size (passenger side)
            {
                availSpawnLocsLeft.Add(enemy.mySpawnInfo);
                usedSpawnLocsLeft.Remove(enemy.mySpawnInfo);
            }
            else if(enemy.mySpawnInfo.startSide > 0)//right hand side
            {
                availSpawnLocsRight.Add(enemy.mySpawnInfo);
                usedSpawnLocsRight.Remove(enemy.mySpawnInfo);
            }
            else
            {
                availSpawnLocsRoad.Add(enemy.mySpawnInfo);
                usedSpawnLocsRoad.Remove(enemy.mySpawnInfo);
            }
        }
        // Each ParticleHelper under the enemy is turned off before the enemy is deactivated.
        ParticleHelper[] particleHelpers = enemy.transform.GetComponentsInChildren<ParticleHelper>();
        foreach (ParticleHelper ph in particleHelpers)
            ph.Deactivate();
        enemy.DeActivate();
    }

    /// <summary>
    /// Destroys every child enemy and instantiates enemyPrefabCount randomly chosen prefabs for the
    /// world, plus one sidecar prefab. All are placed at (1000, 1000, 1000) as children of this
    /// object. The pool lists are then rebuilt at the end of the frame.
    /// </summary>
    public void LoadBearsByWorld(string worldName)
    {
        Debug.Log("LOADING BEARS FOR WORLD " + worldName);
        Enemy[] enemyInstances = GetComponentsInChildren<Enemy>(true);
        for (int i = 0; i < enemyInstances.Length; i++)
        {
            if (enemyInstances[i] != null)
                enemyInstances[i].SafeDestroy();
        }

        for (int i = 0; i < enemyPrefabCount; i++)
        {
            GameObject prefs = (GameObject)Instantiate(GetRandomPrefabs(worldName), Vector3.one * 1000, Quaternion.identity);
            prefs.transform.parent = transform;
        }

        GameObject prefsCab = (GameObject)Resources.Load("BearPrefabs/EnemySideCar_" + worldName, typeof(GameObject));
        GameObject cabPrefs = (GameObject)Instantiate(prefsCab, Vector3.one * 1000, Quaternion.identity);
        cabPrefs.transform.parent = transform;

        enemiesUsed.Clear();
        ChooseRandomBearSkin();
        LoadBearObjects();
    }

	//Boss start fucntion or normal spawning sequence
    GameObject GetRandomPrefabs(string worldName)
    {
        // The prefab is loaded from Resources at a path built from a random name and the world
        // name.
        GameObject prefab = null;
        if (Singleton<SceneManager>.GetInstance.CurrentBattleInfo.type == LevelSceneType.LevelScene_Boss
                && BossManager.GetInstance().GetBossType() == BossType.BossBear_Mummy)
        {
            prefab = (GameObject)Resources.Load("Dong_Prefabs/" + ReturnEnemyNum() + "_" + worldName, typeof(GameObject));
        }
        else
        {
            // here the prefabs are loaded from the resources
            prefab = (GameObject)Resources.Load("Dong_Prefabs/" + ReturnEnemyNum() + "_" + worldName, typeof(GameObject));
        }
        return prefab;
    }
    string[] enemyPrefabsStr = { "EnemyNormal_dragon", "EnemyNormal_ghost", "EnemyNormal_mummy", "EnemyNormal_orc", "EnemyNormal_skeleton", "EnemyNormal_werewolf" , "EnemyNormal_zombie"};
    private int NUM_ENEMY_PREFABS = 9;
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs over all seven
    /// names.
    /// </summary>
    string ReturnEnemyNum()
    {
        int index = enemyPrefabsStr.Length;
        if (index > 0)
            return enemyPrefabsStr[Random.Range(0, index)];
        else
            return enemyPrefabsStr[0];
    }

	// reset the enemies mainly the bear icon and part of the prefabs changed during the loadt ime
    public void ResetEnemies()
    {
        if (crateEnemy == null)
            return;
        StopCoroutine(SpawnRhino());
        List<Enemy> enemyUsedList = new List<Enemy>(enemiesUsed);
        foreach (Enemy enemy in enemyUsedList)
        {
            PutBackInPool(enemy);
        }
        // The crate enemy is reset only if it has spawned.
        if (crateEnemy.mySpawnInfo != null)
            ResetBikeAndRider(crateEnemy);
        currMaxSpeed = (float)GameParameters.maxSpeed;
        crateEnemyActive = false;
        enemyUsedList.Clear();
        enemiesUsed.Clear();

        currentSpawnCountToIncrease = 0;
        secondsBeforeNextSpawnCurr = secondsBeforeNextSpawnStart;

        // Truck slots and all three location tables go back to everything free.
        endZsAvailable.Clear();
        endZsUsed.Clear();
        endZsAvailable.AddRange(endZsInitial);
        availSpawnLocsLeft.Clear();
        usedSpawnLocsLeft.Clear();
        availSpawnLocsLeft.AddRange(allSpawnInfosLeft);
        availSpawnLocsRight.Clear();
        usedSpawnLocsRight.Clear();
        availSpawnLocsRight.AddRange(allSpawnInfosRight);
        availSpawnLocsRoad.Clear();
        usedSpawnLocsRoad.Clear();
        availSpawnLocsRoad.AddRange(allSpawnInfosRoad);

        // Wave state starts over from wave 0.
        currBearsPerWave = (int)GameParameters.startBearsPerWave;
        currWaveCount = 0;
        spawnedThisGame = 0;
        alreadyShowedTip = false;
        currSpawnGroup = 0;
        maxVisibleBears = maxVisibleBearsList[0];
        spawnGroupCounter = bearSpawnGroupSizes[0];
        spawningGroup = true;
        spawnProbBoost = 0;

        canPlayTaunt = true;
        hasMalletedBear = false;
        errorMsg = string.Empty;
        errorDetected = false;
        howFarInSpawnBear = 0;
        spawnBearLoopIterations = 0;
        whereInSpawnBear = 0;
        bearsVisible = 0;
    }

    // true while there is still a free slot at the truck
    public bool IsTruckZAvailable()
    {
        return endZsAvailable.Count > 0;
    }

    // claims the truck slot closest to the enemy (or a random one) and records which bear holds it
    public float GetAvailableTruckZ(Enemy enemy)
    {
        // With two or more free slots it takes the nearest one. With free slots at -0.75 and 0.75
        // and an enemy at z 2, it picks 0.75. The value 100 marks "none chosen", in which case a
        // random free slot is used. The sign of the slot records the holder, and at least one slot
        // must be free.
        float enemyZ = enemy.transform.position.z;
        float chosenZ = 100f;
        if (endZsAvailable.Count > 1)
        {
            float closestDist = 100f;
            foreach (float z in endZsAvailable)
            {
                float dist = Mathf.Abs(enemyZ - z);
                if (dist < closestDist)
                {
                    closestDist = dist;
                    chosenZ = z;
                }
            }
        }
        if (chosenZ == 100f)
            chosenZ = RandomUtil.Rnd(endZsAvailable);

        endZsAvailable.Remove(chosenZ);
        endZsUsed.Add(chosenZ);
        if (chosenZ < -0.1f)
            leftBear = enemy;
        else if (chosenZ > 0.1f)
            rightBear = enemy;
        else
            centerBear = enemy;
        return chosenZ;
    }

    // frees the truck slot held by the enemy
    public void ReleaseTruckZ(Enemy enemy)
    {
        // Releasing a slot that is already free does nothing, so a double release cannot duplicate
        // it.
        if (endZsAvailable.Contains(enemy.truckZ))
            return;

        if (enemy.truckZ < -0.1f)
            leftBear = null;
        else if (enemy.truckZ > 0.1f)
            rightBear = null;
        else
            centerBear = null;
        endZsUsed.Remove(enemy.truckZ);
        endZsAvailable.Add(enemy.truckZ);
    }

    /// <summary>
    /// Free locations for each side. GetSpawnInfo moves entries to the matching used list, and
    /// ResetBikeAndRider moves them back.
    /// </summary>
    List<SpawnLocInfo> availSpawnLocsLeft = new List<SpawnLocInfo>();//only those that start on the left side (bears walking right)

    List<SpawnLocInfo> availSpawnLocsRoad = new List<SpawnLocInfo>();

    /// <summary>
    /// enemiesAvail holds inactive enemies ready to spawn, head first; enemiesUsed holds those in
    /// play. The crate enemy belongs to neither list.
    /// </summary>
    public List<Enemy> enemiesAvail = new List<Enemy>();
    public List<Enemy> enemiesUsed = new List<Enemy>();

    int currBearsPerWave = 3;
    /// <summary>
    /// The current spawn interval starts at 3 seconds and falls by the decrement every fifth spawn
    /// down to the minimum; ResetEnemies restores the start value.
    /// </summary>
    float secondsBeforeNextSpawnCurr = 3.0f;
    float secondsBeforeNextSpawnStart = 3.0f;
    float secondsBeforeNextSpawnMin = 1.0f;
    float secondsBeforeNextSpawnDecrememt = 1.0f;

    /// <summary>
    /// Entry 0 is used for RIGHT_ONLY terrain and entry 1 for LEFT_ONLY terrain.
    /// </summary>
    SpawnLocInfo[] crateSpawnInfos = {
        new SpawnLocInfo(EnemyManager.startXOffset + 14.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
        new SpawnLocInfo(EnemyManager.startXOffset + 14.0f, -EnemyManager.startZOffset, -2.4f, -1)//right side
    };
    /// <summary>
    /// Every entry has startSide 1 and startZ +15, with startX running from 5 to 15.
    /// </summary>
    SpawnLocInfo[] allSpawnInfosRight = {
        new SpawnLocInfo(EnemyManager.startXOffset + 9.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
        new SpawnLocInfo(EnemyManager.startXOffset + 6.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
        new SpawnLocInfo(EnemyManager.startXOffset + 3.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
        new SpawnLocInfo(EnemyManager.startXOffset + 0.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
        new SpawnLocInfo(EnemyManager.startXOffset + 10.0f, EnemyManager.startZOffset, 2.4f, 1),//left side
    };
    /// <summary>
    /// Every entry has startSide -1 and startZ -15, so ResetBikeAndRider returns them to the left
    /// lists.
    /// </summary>
    SpawnLocInfo[] allSpawnInfosLeft = {
        new SpawnLocInfo(EnemyManager.startXOffset + 0.0f, -EnemyManager.startZOffset, -2.4f, -1),//right side
        new SpawnLocInfo(EnemyManager.startXOffset + 3.0f, -EnemyManager.startZOffset, -2.4f, -1),//right side
        new SpawnLocInfo(EnemyManager.startXOffset + 6.0f, -EnemyManager.startZOffset, -0.8f, -1),//right side
        new SpawnLocInfo(EnemyManager.startXOffset + 9.0f, -EnemyManager.startZOffset, -0.8f, -1),//right side
        new SpawnLocInfo(EnemyManager.startXOffset + 10.0f, -EnemyManager.startZOffset, -2.4f, -1),//right side
    };
    /// <summary>
    /// Road entries start 75 units from the truck on the x axis, across z offsets from -3 to 3,
    /// with startSide 0.
    /// </summary>
    SpawnLocInfo[] allSpawnInfosRoad = {
        new SpawnLocInfo(EnemyManager.startXOffset + 70.0f, -3.0f, -2.4f, 0),//road
        new SpawnLocInfo(EnemyManager.startXOffset + 70.0f, -1.5f, -2.4f, 0),//road
        new SpawnLocInfo(EnemyManager.startXOffset + 70.0f, 0.0f, -0.8f, 0),//road
        new SpawnLocInfo(EnemyManager.startXOffset + 70.0f, 1.5f, -0.8f, 0),//road
        new SpawnLocInfo(EnemyManager.startXOffset + 70.0f, 3.0f, -2.4f, 0),//road
    };
    List<float> endZsAvailable = new List<float>();
    List<float> endZsUsed = new List<float>();
    /// <summary>
    /// Two truck slots, both away from zero, so GetAvailableTruckZ assigns only leftBear or
    /// rightBear.
    /// </summary>
    float[] endZsInitial = { -0.75f, 0.75f };

    List<SpawnLocInfo> usedSpawnLocsLeft = new List<SpawnLocInfo>();
    List<SpawnLocInfo> availSpawnLocsRight = new List<SpawnLocInfo>();
    List<SpawnLocInfo> usedSpawnLocsRight = new List<SpawnLocInfo>();
    List<SpawnLocInfo> usedSpawnLocsRoad = new List<SpawnLocInfo>();

    /// <summary>
    /// Number of spawns between two drops of the spawn interval.
    /// </summary>
    int spawnsBeforeIncrease = 4;
	
	#region loop variables
    int currWaveCount = 0;
    private List<int> bearsPerWaveScript;
    private List<int> bearSpawnGroupSizes;
    private int maxVisibleBears;
    private List<int> maxVisibleBearsList;
    [HideInInspector]
    public float currMaxSpeed = 0f;
    int spawnedThisGame = 0;
    int currentSpawnCountToIncrease = 0;
    Enemy crateEnemy = null;
    bool crateEnemyActive = false;
    #endregion
	
	
	#region Leftbear, rightbear, centerbear users and icon state on bear icon - used enems on available end positions
    public Enemy leftBear;
    public Enemy rightBear;
    public Enemy centerBear;

    /// <summary>
    /// Saved through KeychainPrefs by SetNewlyUnlocked and read back in Start.
    /// </summary>
    BearOutfits.OutfitDetails newlyUnlockedOutfit;
    public BearOutfits.OutfitDetails currentBearOutfit;
    /// <summary>
    /// Waves left before the newly unlocked outfit is forced onto the bears.
    /// </summary>
    int wavesUntilForceNewOutfit = 5;

    public bool pauseBearMovement = true;
    #endregion
    #region Pink crate bear
    // stuff for the pink bear
    CoinGoblin coinGoblinInstance;
    int bearsThisWave = 0;
    int bearsVisible = 0;
    int currSpawnGroup = 0;
    int spawnGroupCounter = 0;
    bool spawningGroup = false;//true if all the bears in the current spawn group have spawned

    //stats for tele bear
    private int bearsSpawnedEver = 0;
    #endregion

    string ListToString(List<float> list)
    {
        string retVal = string.Empty;
        foreach (float f in list)
            retVal += (f.ToString() + ", ");
        return retVal;
    }
    #region outfit chosen randomly
    /// <summary>
    /// Picks a random unlocked outfit. When forcing is enabled and the pick already matches the new
    /// outfit, the countdown restarts at 3 to 5. Otherwise the countdown is tested before it is
    /// decremented. Starting from 5, the sixth call without a match forces the new outfit, provided
    /// it is not Default and the current scene allows it.
    /// </summary>
    void ChooseRandomBearSkin()
    {
        currentBearOutfit = BearOutfits.GetRandomUnlockedOutfit();

        if ((int)GameParameters.shouldForceNewOutfit == 0)
            return;

        if (currentBearOutfit.name == newlyUnlockedOutfit.name)
        {
            // Random.Range with int arguments excludes the upper bound: 3 to 5 here, 4 to 6 below.
            wavesUntilForceNewOutfit = UnityEngine.Random.Range(3, 6);
            return;
        }

        if (wavesUntilForceNewOutfit-- <= 0)
        {
            wavesUntilForceNewOutfit = UnityEngine.Random.Range(4, 7);
            if (newlyUnlockedOutfit.name != BearOutfits.OutfitName.Default)
            {
                bool allowed = false;
                foreach (BearOutfits.OutfitName allowedOutfit in RoadTileManager.instance.GetCurrentSceneInfo().allowedOutfits)
                {
                    if (newlyUnlockedOutfit.name == allowedOutfit)
                    {
                        allowed = true;
                    }
                }
                if (allowed)
                {
                    UnityEngine.Debug.Log("Forcing outfit - " + newlyUnlockedOutfit.name);
                    currentBearOutfit = newlyUnlockedOutfit;
                }
            }
        }
    }

    public void SetNewlyUnlocked(BearOutfits.OutfitDetails outfit)
    {
        newlyUnlockedOutfit = outfit;
        // The outfit name is stored as an int so that Start can cast it back.
        KeychainPrefs.SetInt("newlyUnlockedOutfit", (int)outfit.name);
    }
    #endregion

    /// <summary>
    /// Both limits must hold for the whole group. With 3 visible, a group of 4 and a cap of 6, the
    /// total of 7 fails.
    /// </summary>
    bool CanSpawnGroup()
    {
        int currGroupSize = bearSpawnGroupSizes[currSpawnGroup];
        if (bearsVisible + currGroupSize > maxVisibleBears)
            return false;
        if (enemiesAvail.Count < currGroupSize)
            return false;

        return true;
    }
    public bool CanPlayTaunt()
    {
        return canPlayTaunt;
    }
    bool canPlayTaunt = true;
    /// <summary>
    /// Each call starts its own one-second timer, and whichever timer finishes first turns taunts
    /// back on.
    /// </summary>
    public void BlockTaunts()
    {
        StartCoroutine(BlockTauntsRoutine());
    }

    IEnumerator BlockTauntsRoutine()
    {
        canPlayTaunt = false;
        yield return new WaitForSeconds(1f);
        canPlayTaunt = true;
    }

    /// <summary>
    /// Only enemies currently in play are affected.
    /// </summary>
    public void EnableSounds(bool enabl)
    {
        if (enabl)
        {
            foreach (Enemy e in enemiesUsed)
                e.PlaySounds(true);
        }
        else
        {
            foreach (Enemy e in enemiesUsed)
                e.StopSounds();
        }
    }

    /// <summary>
    /// Runs the death sequence for each in-play enemy that has reached the truck.
    /// </summary>
    public void KillBearsOnTruck()
    {
        foreach (Enemy enemy in enemiesUsed)
        {
            if (enemy.reachedTruck)
            {
                enemy.PlayDeathSequence(GrenadeManager.GrenadeType.None, false, false);
            }
        }
    }

	/// <summary>
	/// The runtime lists hold references to these shared table objects. Without an Equals override,
	/// List.Remove matches by reference. Spawn subtracts startX from the truck's x and adds startZ
	/// to its z.
	/// </summary>
	public class SpawnLocInfo
	{
		public int startSide; //-1 => left (front running bears), 0 => back, 1 => right (in truck bears)
		public float startX;
		public float startZ;
		public float targetZ;

		public SpawnLocInfo(float x, float z, float tz, int side)
		{
			startX = x;
			startZ = z;
			targetZ = tz;
			startSide = side;
		}
	}
}
