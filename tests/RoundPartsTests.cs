using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round's effects and the truck's parts, which no screen text shows, in-process on the scenes Play builds.</summary>
[Collection("Engine")]
public class RoundPartsTests : IDisposable
{
    readonly GameRun game = new GameRun().StartHere();

    public RoundPartsTests()
    {
        KeychainPrefs.SetInt("tntAllOut", 1);
        Engine.LoadFirstScene(SceneManager.ChaseScene);
        Engine.RunSeconds(1f);
    }

    public void Dispose() { game.Dispose(); }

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
        CoinManager.instance.DropCoinHelper(drop, 5, CoinManager.DropStyle.Particles);
        Engine.RunSeconds(0.2f);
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
        for (int frame = 0; frame < 1800 && truck.health > 0; frame++) Engine.Step();
        Assert.True(truck.driverAnimation.IsPlaying("death"));
        Assert.True(truck.leftDamageParticles.isPlaying || truck.rightDamageParticles.isPlaying);
    }

    static Enemy[] Bears() { return Engine.Objects.Select(g => g.GetComponent<Enemy>()).Where(e => e != null).ToArray(); }

    /// <summary>Starts the round and runs it until a bear rides the road behind the truck.</summary>
    static Enemy RidingBear()
    {
        Click("Play");
        Enemy bear = null;
        for (int frame = 0; frame < 300 && bear == null; frame++, Engine.Step()) bear = Bears().FirstOrDefault(e => e.isActive && !e.isDying && !e.isJumping && !e.reachedTruck);
        return bear;
    }

    [Fact]
    public void TwoBearsOfOneKindFlinchWhenTheyBump()
    {
        Enemy[] bears = Bears();
        Enemy bear = bears.First(e => bears.Any(t => t != e && t.name == e.name)), twin = bears.First(t => t != bear && t.name == bear.name);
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
        for (int frame = 0; frame < 8; frame++, Engine.Step()) CoinGoblin.truckInstance.gameObject.SendMessage("OnTriggerStay", bear.myEnemyCharacter.collider);
        Assert.True(bear.isDying);
    }

    [Fact]
    public void TheCoinGoblinComesOnlyFromTheSideItsTerrainAllows()
    {
        Click("Play");
        CoinGoblin goblin = CoinGoblin.truckInstance;
        foreach (TerrainInfo.SpawnOrigin side in new[] { TerrainInfo.SpawnOrigin.LEFT_ONLY, TerrainInfo.SpawnOrigin.RIGHT_ONLY, TerrainInfo.SpawnOrigin.LEFT_ONLY, TerrainInfo.SpawnOrigin.RIGHT_ONLY })
        {
            foreach (TerrainInfo terrain in Engine.Objects.Select(g => g.GetComponent<TerrainInfo>()).Where(t => t != null)) terrain.possibleSpawnOrigin = side;
            goblin.Reset();
            goblin.Spawn();
            for (int frame = 0; frame < 600 && !goblin.isActive; frame++) Engine.Step();
            Assert.Equal(side == TerrainInfo.SpawnOrigin.LEFT_ONLY, goblin.transform.position.z < Truck.instance.transform.position.z);
        }
    }

    [Fact]
    public void TheSwipeGameJudgesAFingerHeldFromTheLastRoundFromWhereThisRoundFirstSawIt()
    {
        BossTouchSkill skill = BossTouchSkill.GetInstance();
        Vector2 press = new Vector2(320f, 480f);
        skill.ShowSkill();
        Engine.RunSeconds(1.2f);
        Input.QueueTouch(TouchPhase.Began, press);
        Engine.Step();
        skill.ShowSkill();
        // Unturned, an arrow points down; each quarter turn swings it on through right, up and left.
        Vector2[] ways = { new Vector2(0f, -200f), new Vector2(200f, 0f), new Vector2(0f, 200f), new Vector2(-200f, 0f) };
        Vector2 held = press + ways[Mathf.RoundToInt(skill.lstSprite[0].transform.localEulerAngles.z) / 90 % 4];
        for (int frame = 0; frame < 60; frame++)
        {
            Input.QueueTouch(TouchPhase.Moved, held);
            Engine.Step();
        }
        Input.QueueTouch(TouchPhase.Ended, held);
        Engine.RunSeconds(0.7f);
        Assert.Equal(1f, skill.lstSprite[0].alpha);
    }
}
