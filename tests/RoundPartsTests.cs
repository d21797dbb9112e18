using System;
using System.Collections.Generic;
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
    public void PauseIsOverOnceThePausePanelResumesTheRound()
    {
        Click("Play");
        Engine.RunSeconds(1f);
        Click("PauseButton");
        Engine.RunSeconds(1f);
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
        Hud.instance.ShowComboPopup(Truck.instance.transform.position, 3);
        Engine.RunSeconds(0.5f);
        Assert.True(UnityEngine.Object.FindObjectOfType<ComboPopup>().transform.localScale.x > 0f);
    }

    [Fact]
    public void ABossWithOneDropShowsItOnThePausePanel()
    {
        SceneManager scenes = Singleton<SceneManager>.GetInstance;
        BattleSceneInfo before = scenes.CurrentBattleInfo;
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
            Assert.Equal(all[0].DropItemNums.ToString(), Program.FindActive("Item1/Text").GetComponent<UILabel>().text);
            Assert.Null(Program.FindActive("Item2"));
            Assert.NotNull(Program.FindActive("BossContinue"));
        }
        finally
        {
            drops.Clear();
            drops.AddRange(all);
            scenes.CurrentBattleInfo = before;
            Time.timeScale = 1f;
        }
    }
}
