// The chase scene's mission parts: the three mission cards, level and XP bar and mission buttons on the main menu, the
// mission-complete banner, the kill-streak effects and the player-level dialog.
using UnityEngine;
using static Build;

public static class MissionsPart
{
    /// <summary>Hooks the parts to the scene's MissionManager and Menu.</summary>
    public static void Build(GameObject root)
    {
        // Both lookups expect a MissionManager and a Menu to be in the scene already. With no
        // Menu, the read of mainMenuRoot below fails with a null reference.
        MissionManager missions = Object.FindObjectOfType<MissionManager>();
        Menu menu = Object.FindObjectOfType<Menu>();
        GameObject main = menu.mainMenuRoot;

        GameObject cards = Obj("Missions", main);
        // Card numbers the cards from 0, so these three become Mission1, Mission2 and Mission3
        // with missionIndex 0, 1 and 2.
        menu.mission1 = Card(cards, 0);
        menu.mission2 = Card(cards, 1);
        menu.mission3 = Card(cards, 2);
        // The level label and the XP bar are each a one-element array.
        missions.LevelLabels = new[] { Label("PlayerLevel", cards) };
        missions.XPBars = new[] { Add<UISlider>("XPBar", cards) };
        missions.UpdateLevelAndXP = true;
        // The reset-current, new and reset-all mission buttons each get a UIButton added onto the
        // object Button returns.
        missions.ResetCurrentButton = Add<UIButton>(Button("ResetCurrentMissions", cards));
        missions.GetNewButton = Add<UIButton>(Button("NewMissions", cards));
        missions.ResetAll = Add<UIButton>(Button("ResetAllMissions", cards));

        GameObject banner = Obj("AchievementBanner", root);
        // The banner's tween moves it from y 400 to y 300 in 0.5 s. It is built disabled so it
        // does not play when the scene starts.
        Add<TweenPosition>(banner, t => { t.from = new Vector3(0f, 400f, 0f); t.to = new Vector3(0f, 300f, 0f); t.duration = 0.5f; t.enabled = false; });
        // The banner's UIButtonMessage targets the banner object itself.
        Add<UIButtonMessage>(banner, b => b.target = banner);
        missions.banner = Add<AchievementBanner>(banner, b => { b.iconBG = Sprite("BannerIcon", banner); b.description = Label("BannerText", banner); });

        // This is the only object here given no parent, so the combo effects are not under the UI
        // root.
        GameObject combos = Obj("ComboShow");
        Add<MYComboShowManager>(combos, c =>
        {
            // The third combo effect is the object named "Bullseye".
            c.combo1 = Effect("Combo1", combos); c.combo2 = Effect("Combo2", combos); c.combo3 = Effect("Bullseye", combos);
            c.bossThrowCombo = Effect("BossThrowCombo", combos);
            c.comboMaterial1 = Effect("ComboMaterial1", combos); c.comboMaterial2 = Effect("ComboMaterial2", combos);
        });

        GameObject dialog = Obj("PlayerLevelDialog", root);
        Add<AudioSource>(dialog);
        // The dialog object also carries the AudioSource added just above.
        menu.playerLevelDialog = Add<PlayerLevelDialog>(dialog, d =>
        {
            d.titleLabel = Label("LevelUpTitle", dialog);
            d.textLabel = Label("LevelUpText", dialog);
            d.okButton = Button("LevelUpOk", dialog);
            // The OK text is a child of the OK button, not of the dialog.
            d.okLabel = Label("LevelUpOkText", d.okButton);
            d.wonCoinsLabel = Label("LevelUpCoins", dialog);
            d.unlockedLabel = Label("LevelUpUnlocked", dialog);
            d.anchor = Obj("RewardAnchor", dialog).transform;
            d.fbButton = Button("LevelUpShare", dialog);
            // The panel grows from zero to full size in 0.3 s. Its title shrinks from twice its
            // size to normal in the same 0.3 s. Both tweens start disabled.
            d.tweenPanel = Add<TweenScale>(dialog, t => { t.from = Vector3.zero; t.to = Vector3.one; t.duration = 0.3f; t.enabled = false; });
            d.titleTween = Add<TweenScale>(d.titleLabel.gameObject, t => { t.from = Vector3.one * 2f; t.to = Vector3.one; t.duration = 0.3f; t.enabled = false; });
        });
    }

    static ParticleSystem Effect(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        // Each effect gets a MeshRenderer with a fresh material on the "Particles/Additive" shader
        // before its ParticleSystem is added.
        Add<MeshRenderer>(go, r => r.material = new Material(Shader.Find("Particles/Additive")));
        return Add<ParticleSystem>(go);
    }

    static MainMenuMission Card(GameObject parent, int index)
    {
        string name = "Mission" + (index + 1);
        GameObject card = Obj(name, parent);
        return Add<MainMenuMission>(card, m =>
        {
            m.missionIndex = index;
            m.descriptionLabel = Label(name + "Text", card);
            m.progressLabel = Label(name + "Progress", card);
            // finishedMark keeps the label's GameObject, not the UILabel, and the label's text is
            // a check mark.
            m.finishedMark = Label(name + "Done", card, "✓").gameObject;
        });
    }
}
