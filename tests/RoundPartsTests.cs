/*
 * Checks round effects and truck parts in-process, on the live chase scene, by stepping frames and
 * reading component state. Each test gets a fresh RoundPartsTests instance: the field starts a
 * GameRun, and the constructor sets the tutorial flag, loads the chase scene and runs one second
 * before the test. Dispose then ends that GameRun. Tests drive the game with Click, Engine.Step,
 * Engine.RunSeconds and queued touches, and some replace shared data and restore it in finally
 * blocks. The Engine collection makes xUnit run these tests one at a time, alongside
 * OutfitEngineTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round's effects and the truck's parts, which no screen text shows, in-process on the scenes Play builds.</summary>
[Collection("Engine")]
public class RoundPartsTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so the GameRun starts before the scene
    /// is loaded.
    /// </summary>
    readonly GameRun game = new GameRun().StartHere();

    public RoundPartsTests()
    {
        KeychainPrefs.SetInt("tntAllOut", 1);
        Engine.LoadFirstScene(SceneManager.ChaseScene);
        Engine.RunSeconds(1f);
    }

    public void Dispose() { game.Dispose(); }

    /// <summary>
    /// Finds the named active object, clicks it, then advances one frame.
    /// </summary>
    static void Click(string name)
    {
        UICamera.Click(Program.FindActive(name));
        Engine.Step();
    }

    [Fact]
    public void ACoinDropPlaysItsOwnEffectWithNoShakeOrScorch()
    {
        Transform camera = Truck.instance.truckCamera.transform;
        Vector3 rest = camera.localPosition, drop = Truck.instance.transform.position + new Vector3(10f, 0f, 0f);
        // Drops five coins 10 units along x from the truck.
        CoinManager.instance.DropCoinHelper(drop, 5, CoinManager.DropStyle.Particles);
        Engine.RunSeconds(0.2f);
        // The blast's key is "Coins" followed by the drop count, and it sits exactly at the drop
        // point. The camera has not moved, and no decal is active.
        Assert.Contains(Engine.Objects, g => g.GetComponent<Explosion>() != null && g.GetComponent<Explosion>().explosionKey == "Coins5" && g.transform.position == drop);
        Assert.Equal(rest, camera.localPosition);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Decal" && g.activeSelf);
    }

    [Fact]
    public void TheDriverIdlesUntilTheTruckIsWreckedAndTheHitSidesSmoke()
    {
        Truck truck = Truck.instance;
        Click("Play");
        Assert.True(truck.driverAnimation.IsPlaying("idle"));
        // Runs at most 1800 frames, stopping as soon as the truck's health reaches 0.
        for (int frame = 0; frame < 1800 && truck.health > 0; frame++) Engine.Step();
        Assert.True(truck.driverAnimation.IsPlaying("death"));
        Assert.True(truck.leftDamageParticles.isPlaying || truck.rightDamageParticles.isPlaying);
    }

    /// <summary>
    /// Collects every Enemy component among the engine's objects, active or not.
    /// </summary>
    static Enemy[] Bears() { return Engine.Objects.Select(g => g.GetComponent<Enemy>()).Where(e => e != null).ToArray(); }

    /// <summary>Starts the round and runs it until a bear rides the road behind the truck.</summary>
    static Enemy RidingBear()
    {
        Click("Play");
        Enemy bear = null;
        // Gives up after 300 frames and returns null, which would make callers throw when they use
        // the bear.
        for (int frame = 0; frame < 300 && bear == null; frame++, Engine.Step()) bear = Bears().FirstOrDefault(e => e.isActive && !e.isDying && !e.isJumping && !e.reachedTruck);
        return bear;
    }

    [Fact]
    public void TwoBearsOfOneKindFlinchWhenTheyBump()
    {
        Enemy[] bears = Bears();
        // Picks a bear that has a twin with the same name. This test does not tap Play, so the
        // bears come from the scene as loaded.
        Enemy bear = bears.First(e => !e.isOnFinalApproach && !e.reachedTruck && !e.isDying && bears.Any(t => t != e && t.name == e.name)), twin = bears.First(t => t != bear && t.name == bear.name);
        // The collision is delivered as a trigger message carrying the twin's box collider.
        bear.myEnemyCharacter.gameObject.SendMessage("OnTriggerEnter", twin.GetComponentInChildren<BoxCollider>());
        Engine.Step();
        Assert.True(bear.myEnemyCharacter.anim.IsPlaying("hitFromLeft") || bear.myEnemyCharacter.anim.IsPlaying("hitFromRight"));
    }

    [Fact]
    public void ABurningBearBurnsForFiveSecondsOnly()
    {
        Enemy bear = RidingBear();
        bear.health = 1000;
        bear.myEnemyCharacter.OnNapalm(new BurnNearObjects.BurnData());
        // After 6 seconds the bear has lost between 1 and 300 of its 1000 health. Four more
        // seconds change nothing, so the burn is over by then.
        Engine.RunSeconds(6f);
        int burnt = bear.health;
        Engine.RunSeconds(4f);
        Assert.InRange(burnt, 700, 999);
        Assert.Equal(burnt, bear.health);
    }

    [Fact]
    public void ABearKeptInsideTheCoinGoblinIsKnockedOffItsBike()
    {
        Enemy bear = RidingBear();
        // Sends the trigger from the truck's goblin for 8 frames, stepping after each.
        for (int frame = 0; frame < 8; frame++, Engine.Step()) CoinGoblin.truckInstance.gameObject.SendMessage("OnTriggerStay", bear.myEnemyCharacter.collider);
        Assert.True(bear.isDying);
    }

    [Fact]
    public void TheCoinGoblinComesOnlyFromTheSideItsTerrainAllows()
    {
        Click("Play");
        CoinGoblin goblin = CoinGoblin.truckInstance;
        // Each side is tried twice in alternation. Every terrain's allowed origin is set first,
        // and then the goblin is reset and spawned.
        foreach (TerrainInfo.SpawnOrigin side in new[] { TerrainInfo.SpawnOrigin.LEFT_ONLY, TerrainInfo.SpawnOrigin.RIGHT_ONLY, TerrainInfo.SpawnOrigin.LEFT_ONLY, TerrainInfo.SpawnOrigin.RIGHT_ONLY })
        {
            foreach (TerrainInfo terrain in Engine.Objects.Select(g => g.GetComponent<TerrainInfo>()).Where(t => t != null)) terrain.possibleSpawnOrigin = side;
            Truck.instance.HealToMax();
            goblin.Reset();
            goblin.Spawn();
            for (int frame = 0; frame < 600 && !goblin.isActive; frame++) Engine.Step();
            // A lower z than the truck counts as the left side. The goblin is given up to 600
            // frames to become active.
            Assert.Equal(side == TerrainInfo.SpawnOrigin.LEFT_ONLY, goblin.transform.position.z < Truck.instance.transform.position.z);
        }
    }

    [Fact]
    public void TheSwipeGameJudgesAFingerHeldFromTheLastRoundFromWhereThisRoundFirstSawIt()
    {
        BossTouchSkill skill = BossTouchSkill.GetInstance();
        Vector2 press = new Vector2(320f, 480f);
        // The finger goes down between the two ShowSkill calls, so the second round sees it
        // already held.
        skill.ShowSkill();
        Engine.RunSeconds(1.2f);
        Input.QueueTouch(TouchPhase.Began, press);
        Engine.Step();
        skill.ShowSkill();
        // Unturned, an arrow points down; each quarter turn swings it on through right, up and left.
        Vector2[] ways = { new Vector2(0f, -200f), new Vector2(200f, 0f), new Vector2(0f, 200f), new Vector2(-200f, 0f) };
        // The first arrow's z angle is rounded, divided by 90, and wrapped by %4 to pick a swipe
        // direction. For example, 270 picks index 3, a swipe to the left. A rounded 360 wraps to
        // 0.
        Vector2 held = press + ways[Mathf.RoundToInt(skill.lstSprite[0].transform.localEulerAngles.z) / 90 % 4];
        for (int frame = 0; frame < 60; frame++)
        {
            Input.QueueTouch(TouchPhase.Moved, held);
            Engine.Step();
        }
        Input.QueueTouch(TouchPhase.Ended, held);
        Engine.RunSeconds(0.7f);
        // An alpha of 1 on the first arrow is the state this test expects after the held swipe.
        Assert.Equal(1f, skill.lstSprite[0].alpha);
    }

    [Fact]
    public void TheRoadOfASecondWorldIsBuiltFromItsOwnFirstTerrain()
    {
        // The scene is loaded a second time, and the Egypt scene info is added under the road
        // manager before switching to it.
        Engine.LoadFirstScene(SceneManager.ChaseScene);
        NGUITools.AddChild(RoadTileManager.instance.gameObject, Resources.Load<GameObject>("SceneInfos/SceneInfo_Egypt"));
        Engine.RunSeconds(1f);
        RoadTileManager.instance.SetScene("egypt");
        Engine.RunSeconds(1f);
        Assert.Equal("egypt", RoadTileManager.instance.lastTerrainName);
        // Both the last terrain name and the last added tile must come from the new world.
        Assert.Equal("egypt", RoadTileManager.instance.lastAddedTile.terrainName);
    }

    [Fact]
    public void SkinnedMeshesCombinedWithoutAnAtlasKeepTheirUvs()
    {
        Vector2[] uv = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0.5f, 1f) };
        GameObject body = null;
        Engine.Build(() =>
        {
            body = new GameObject("Body");
            SkinnedMeshRenderer part = Build.Add<SkinnedMeshRenderer>("Part", body);
            part.sharedMesh = new Mesh { vertices = new Vector3[3], uv = uv, triangles = new[] { 0, 1, 2 } };
            // An empty SMRs array means no parts are listed explicitly.
            body.AddComponent<SkinnedMeshCombiner>().SMRs = new SkinnedMeshRenderer[0];
        });
        Engine.Step();
        // The combined mesh on Body must keep the part's three UVs exactly.
        Assert.Equal(uv, body.GetComponent<SkinnedMeshRenderer>().sharedMesh.uv);
    }

    [Fact]
    public void AMeshCombinedEachFrameFreesTheLastOneAndCopiesNoPart()
    {
        Mesh part = new Mesh { vertices = new Vector3[3], triangles = new[] { 0, 1, 2 } };
        MeshFilter whole = null, piece = null;
        Engine.Build(() =>
        {
            whole = Build.Add<MeshFilter>("Whole");
            Build.Add<MeshRenderer>(whole.gameObject);
            piece = Build.Add<MeshFilter>("Piece", whole.gameObject, f => f.sharedMesh = part);
            var pieces = new[] { new iMeshCombiner.DataStruct(piece, Build.Add<MeshRenderer>(piece.gameObject)) };
            // With doUpdate on, the combine is redone every frame.
            Build.Add<iMeshCombiner>(whole.gameObject, c => { c.combiners = pieces; c.doUpdate = true; });
        });
        Engine.Step();
        Mesh last = whole.sharedMesh;
        Engine.Step();
        // Unity's == reports a destroyed mesh as null, which Assert.Null would not detect.
        Assert.True(last == null);
        // The part keeps its original mesh instance, not a copy.
        Assert.Same(part, piece.sharedMesh);
    }

    [Fact]
    public void ASpinWithNobodyToTellStopsOnceItHasSlowed()
    {
        // Uses the GameOverSign spinner, which has no listener.
        SlowingSpin spin = Program.FindActive("GameOverSign").GetComponent<SlowingSpin>();
        spin.enabled = true;
        spin.StartSpin();
        Engine.RunSeconds(0.5f);
        // The rotation at 0.5 seconds must match the one a second later.
        Quaternion stopped = spin.transform.rotation;
        Engine.RunSeconds(1f);
        Assert.Equal(stopped, spin.transform.rotation);
    }

    [Fact]
    public void AShakenObjectSettlesBackWhereItStarted()
    {
        SmoothShake3 shake = null;
        // The start position (1,2,3) is set while building, and y is then moved to 6 before the
        // reset.
        Engine.Build(() => shake = Build.Add<SmoothShake3>("Barrel", null, s => s.transform.localPosition = new Vector3(1f, 2f, 3f)));
        shake.transform.localPosition = new Vector3(1f, 6f, 3f);
        shake.TweenedReset();
        Engine.RunSeconds(1f);
        Assert.Equal(new Vector3(1f, 2f, 3f), shake.transform.localPosition);
    }

    [Fact]
    public void PauseIsOverOnceThePausePanelResumesTheRound()
    {
        Click("Play");
        Engine.RunSeconds(1f);
        Click("PauseButton");
        Engine.RunSeconds(1f);
        // The pause panel must be active while paused and gone two seconds after Continue.
        Assert.True(Menu.instance.IsPauseGameOverActive());
        Click("Continue");
        Engine.RunSeconds(2f);
        Assert.False(Menu.instance.IsPauseGameOverActive());
    }

    [Fact]
    public void AComboBadgeGrowsIn()
    {
        Click("Play");
        Engine.RunSeconds(1f);
        // A combo popup of 3 must have grown above zero scale within half a second.
        Hud.instance.ShowComboPopup(Truck.instance.transform.position, 3);
        Engine.RunSeconds(0.5f);
        Assert.True(UnityEngine.Object.FindObjectOfType<ComboPopup>().transform.localScale.x > 0f);
    }

    [Fact]
    public void ABossWithOneDropShowsItOnThePausePanel()
    {
        SceneManager scenes = Singleton<SceneManager>.GetInstance;
        BattleSceneInfo before = scenes.CurrentBattleInfo;
        // A boss battle is forced, and the boss drop list is cut to its first entry. RemoveRange
        // throws if the list is empty.
        scenes.CurrentBattleInfo = new BattleSceneInfo(LevelSceneType.LevelScene_Boss, 0, 0);
        List<BossDrop> drops = BossDataManager.Instance.GetAllBossDropItem();
        BossDrop[] all = drops.ToArray();
        drops.RemoveRange(1, drops.Count - 1);
        try
        {
            Engine.LoadFirstScene(SceneManager.ChaseScene);
            Engine.RunSeconds(1f);
            Click("Play");
            Engine.RunSeconds(1f);
            Click("PauseButton");
            Engine.RunSeconds(1f);
            // The only shown item's label is the first drop's count, and no second item exists.
            Assert.Equal(all[0].DropItemNums.ToString(), Program.FindActive("Item1/Text").GetComponent<UILabel>().text);
            Assert.Null(Program.FindActive("Item2"));
            Assert.NotNull(Program.FindActive("BossContinue"));
        }
        finally
        {
            // The shared drop list, the battle info and the time scale are put back even if an
            // assertion failed, for the tests that follow.
            drops.Clear();
            drops.AddRange(all);
            scenes.CurrentBattleInfo = before;
            Time.timeScale = 1f;
        }
    }

    [Fact]
    public void ARoundResetFreesEachBlastInUseOnceSoNoneIsHandedOutTwice()
    {
        ExplosionManager blasts = ExplosionManager.instance;
        // Three TNT blasts are taken 20 units behind the truck before the reset.
        for (int i = 0; i < 3; i++) blasts.ExplodeOne(Truck.instance.transform.position + new Vector3(-20f, 0f, 0f), "TNTs");
        blasts.Reset();
        Engine.RunSeconds(5f);
        // The scene pools three TNT blasts; once they are all out, TNT falls back to the bomb's.
        for (int i = 0; i < 3; i++) Assert.Equal("TNTs", blasts.GetExplosion("TNTs").explosionKey);
        Assert.Equal("Bombs", blasts.GetExplosion("TNTs").explosionKey);
    }

    [Fact]
    public void APooledGrenadeHandedOutAgainKeepsItsNewThrowAndADroppedOneIsNotHandedOut()
    {
        GrenadeManager grenades = GrenadeManager.instance;
        // Gets a haybale and turns on its collider and physics so it can fall free. The loop waits
        // up to 90 frames for it to leave its parent.
        Grenade bale = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Haybale);
        bale.collider.enabled = true;
        bale.rigidbody.isKinematic = false;
        for (int frame = 0; frame < 90 && bale.transform.parent != null; frame++) Engine.Step();
        Assert.Null(bale.transform.parent);
        // Collected off its bounce and handed out again before the bounce's collection delay ends.
        grenades.CollectGrenade(bale);
        Grenade held = null;
        // Up to 30 requests are made until the same bale comes back.
        for (int i = 0; i < 30 && held != bale; i++) held = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Haybale);
        Engine.RunSeconds(1.5f);
        Assert.False(bale.alreadyCollected);
        // 1.5 seconds later the bale must not be flagged collected and must still sit at the spawn
        // point.
        Assert.Equal(Truck.instance.grenadeSpawnPoint, bale.transform.parent);

        grenades.DropGrenadeAtLocation(GrenadeManager.GrenadeType.Grenades, new Vector3(-25f, 1f, 0f), 0);
        Grenade next = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Grenades);
        // The dropped grenade must stay loose in the world and must not be the one handed out
        // next.
        Assert.Contains(Engine.Objects.Select(g => g.GetComponent<Grenade>()), g => g != null && g.weaponType == GrenadeManager.GrenadeType.Grenades && g != next && g.transform.parent == null);
    }

    /// <summary>The boss, riding behind the truck, throws its barrel.</summary>
    static GameObject Barrel()
    {
        // Places the boss 20 units behind the truck so it throws from there.
        CoinGoblin.bossInstance.transform.position = Truck.instance.transform.position + new Vector3(-20f, 0f, 0f);
        GrenadeManager.instance.BossDrapNuke();
        return GrenadeManager.instance.bossThrown;
    }

    static Vector2 OnScreen(GameObject barrel)
    {
        // Projects the barrel through the truck camera, and the depth is dropped.
        Vector3 p = Truck.instance.truckCamera.WorldToScreenPoint(barrel.transform.position);
        return new Vector2(p.x, p.y);
    }

    [Fact]
    public void ATouchHeldOnTheBossBarrelCountsOnceAndARoundResetTakesTheBarrelAway()
    {
        GameObject barrel = Barrel();
        // The touch starts 200 pixels above the barrel and slides onto it for 20 frames. The
        // barrel must still be the boss's thrown one afterwards.
        Input.QueueTouch(TouchPhase.Began, OnScreen(barrel) + new Vector2(0f, 200f));
        Engine.Step();
        for (int frame = 0; frame < 20; frame++)
        {
            Input.QueueTouch(TouchPhase.Moved, OnScreen(barrel));
            Engine.Step();
        }
        Assert.Same(barrel, GrenadeManager.instance.bossThrown);

        // After the reset and one step the barrel is destroyed, and a new throw appears 5 units
        // ahead of the boss in x, compared to 3 places.
        GrenadeManager.instance.Reset();
        Engine.Step();
        Assert.True(barrel == null);
        Assert.Equal(CoinGoblin.bossInstance.transform.position.x + 5f, Barrel().transform.position.x, 3);
    }

    [Fact]
    public void AMalletTapOnABearAtTheTruckIsHandled()
    {
        Click("Play");
        // Waits up to 600 frames for a left-side bear to reach the truck.
        for (int frame = 0; frame < 600 && (EnemyManager.instance.leftBear == null || !EnemyManager.instance.leftBear.reachedTruck); frame++) Engine.Step();
        Assert.True(MalletManagerFix.instance.SwingMallet(EnemyManager.instance.leftBear.myEnemyCharacter.gameObject));
    }

    /// <summary>A burnable object with the given number of burn points.</summary>
    static Burnable Burnable(int points)
    {
        Burnable b = new GameObject("Burnable").AddComponent<Burnable>();
        b.burnPoints = new Transform[points];
        // Each burn point is a new child of the burnable.
        for (int i = 0; i < points; i++) (b.burnPoints[i] = new GameObject("BurnPoint").transform).parent = b.transform;
        return b;
    }

    [Fact]
    public void FireBurnsOnTheObjectAndRelightingOneLeavesTheOthersToGoOut()
    {
        BurnNearObjects fire = UnityEngine.Object.FindObjectOfType<BurnNearObjects>();
        Burnable plain = Burnable(0), first = Burnable(1), second = Burnable(1);
        // With no burn points, the fire is placed directly under the object.
        fire.BurnSingleObject(plain.gameObject);
        Assert.NotNull(plain.transform.Find(BurnNearObjects.fireName));

        fire.BurnSingleObject(first.gameObject);
        fire.BurnSingleObject(second.gameObject);
        Engine.RunSeconds(0.5f);
        // The first object is lit again half a second later. After three more seconds, neither the
        // relit object nor the untouched one has fire on its burn point.
        fire.BurnSingleObject(first.gameObject);
        Engine.RunSeconds(3f);
        Assert.Null(second.burnPoints[0].Find(BurnNearObjects.fireName));
        Assert.Null(first.burnPoints[0].Find(BurnNearObjects.fireName));
    }
}
