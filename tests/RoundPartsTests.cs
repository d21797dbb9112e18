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

    [Fact]
    public void ARoundResetFreesEachBlastInUseOnceSoNoneIsHandedOutTwice()
    {
        ExplosionManager blasts = ExplosionManager.instance;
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
        Grenade bale = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Haybale);
        bale.collider.enabled = true;
        bale.rigidbody.isKinematic = false;
        for (int frame = 0; frame < 90 && bale.transform.parent != null; frame++) Engine.Step();
        Assert.Null(bale.transform.parent);
        // Collected off its bounce and handed out again before the bounce's collection delay ends.
        grenades.CollectGrenade(bale);
        Grenade held = null;
        for (int i = 0; i < 30 && held != bale; i++) held = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Haybale);
        Engine.RunSeconds(1.5f);
        Assert.False(bale.alreadyCollected);
        Assert.Equal(Truck.instance.grenadeSpawnPoint, bale.transform.parent);

        grenades.DropGrenadeAtLocation(GrenadeManager.GrenadeType.Grenades, new Vector3(-25f, 1f, 0f), 0);
        Grenade next = grenades.PrepNextGrenade(GrenadeManager.GrenadeType.Grenades);
        Assert.Contains(Engine.Objects.Select(g => g.GetComponent<Grenade>()), g => g != null && g.weaponType == GrenadeManager.GrenadeType.Grenades && g != next && g.transform.parent == null);
    }

    /// <summary>The boss, riding behind the truck, throws its barrel.</summary>
    static GameObject Barrel()
    {
        CoinGoblin.bossInstance.transform.position = Truck.instance.transform.position + new Vector3(-20f, 0f, 0f);
        GrenadeManager.instance.BossDrapNuke();
        return GrenadeManager.instance.bossThrown;
    }

    static Vector2 OnScreen(GameObject barrel)
    {
        Vector3 p = Truck.instance.truckCamera.WorldToScreenPoint(barrel.transform.position);
        return new Vector2(p.x, p.y);
    }

    [Fact]
    public void ATouchHeldOnTheBossBarrelCountsOnceAndARoundResetTakesTheBarrelAway()
    {
        GameObject barrel = Barrel();
        Input.QueueTouch(TouchPhase.Began, OnScreen(barrel) + new Vector2(0f, 200f));
        Engine.Step();
        for (int frame = 0; frame < 20; frame++)
        {
            Input.QueueTouch(TouchPhase.Moved, OnScreen(barrel));
            Engine.Step();
        }
        Assert.Same(barrel, GrenadeManager.instance.bossThrown);

        GrenadeManager.instance.Reset();
        Engine.Step();
        Assert.True(barrel == null);
        Assert.Equal(CoinGoblin.bossInstance.transform.position.x + 5f, Barrel().transform.position.x, 3);
    }

    [Fact]
    public void AMalletTapOnABearAtTheTruckIsHandled()
    {
        Click("Play");
        for (int frame = 0; frame < 600 && (EnemyManager.instance.leftBear == null || !EnemyManager.instance.leftBear.reachedTruck); frame++) Engine.Step();
        Assert.True(MalletManagerFix.instance.SwingMallet(EnemyManager.instance.leftBear.myEnemyCharacter.gameObject));
    }

    /// <summary>A burnable object with the given number of burn points.</summary>
    static Burnable Burnable(int points)
    {
        Burnable b = new GameObject("Burnable").AddComponent<Burnable>();
        b.burnPoints = new Transform[points];
        for (int i = 0; i < points; i++) (b.burnPoints[i] = new GameObject("BurnPoint").transform).parent = b.transform;
        return b;
    }

    [Fact]
    public void FireBurnsOnTheObjectAndRelightingOneLeavesTheOthersToGoOut()
    {
        BurnNearObjects fire = UnityEngine.Object.FindObjectOfType<BurnNearObjects>();
        Burnable plain = Burnable(0), first = Burnable(1), second = Burnable(1);
        fire.BurnSingleObject(plain.gameObject);
        Assert.NotNull(plain.transform.Find(BurnNearObjects.fireName));

        fire.BurnSingleObject(first.gameObject);
        fire.BurnSingleObject(second.gameObject);
        Engine.RunSeconds(0.5f);
        fire.BurnSingleObject(first.gameObject);
        Engine.RunSeconds(3f);
        Assert.Null(second.burnPoints[0].Find(BurnNearObjects.fireName));
        Assert.Null(first.burnPoints[0].Find(BurnNearObjects.fireName));
    }
}
