using System;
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
        NGUITools.AddChild(RoadTileManager.instance.gameObject, Resources.Load<GameObject>("SceneInfos/SceneInfo_Egypt"));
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
    public void TheRoadOfASecondWorldIsBuiltFromItsOwnFirstTerrain()
    {
        RoadTileManager.instance.SetScene("egypt");
        Engine.RunSeconds(1f);
        Assert.Equal("egypt", RoadTileManager.instance.lastTerrainName);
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
            body.AddComponent<SkinnedMeshCombiner>().SMRs = new SkinnedMeshRenderer[0];
        });
        Engine.Step();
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
            Build.Add<iMeshCombiner>(whole.gameObject, c => { c.combiners = pieces; c.doUpdate = true; });
        });
        Engine.Step();
        Mesh last = whole.sharedMesh;
        Engine.Step();
        Assert.True(last == null);
        Assert.Same(part, piece.sharedMesh);
    }

    [Fact]
    public void ASpinWithNobodyToTellStopsOnceItHasSlowed()
    {
        SlowingSpin spin = Program.FindActive("GameOverSign").GetComponent<SlowingSpin>();
        spin.enabled = true;
        spin.StartSpin();
        Engine.RunSeconds(0.5f);
        Quaternion stopped = spin.transform.rotation;
        Engine.RunSeconds(1f);
        Assert.Equal(stopped, spin.transform.rotation);
    }

    [Fact]
    public void AShakenObjectSettlesBackWhereItStarted()
    {
        SmoothShake3 shake = null;
        Engine.Build(() => shake = Build.Add<SmoothShake3>("Barrel", null, s => s.transform.localPosition = new Vector3(1f, 2f, 3f)));
        shake.transform.localPosition = new Vector3(1f, 6f, 3f);
        shake.TweenedReset();
        Engine.RunSeconds(1f);
        Assert.Equal(new Vector3(1f, 2f, 3f), shake.transform.localPosition);
    }
}
