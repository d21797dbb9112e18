// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

/// <summary>
/// Builds the whole chase round in code: the truck with its camera, colliders and child parts, the
/// road and scene-info managers, the enemy, boss, coin, grenade, fence and mission managers, and
/// then the NGUI HUD with its menus, pause and game-over panels and dialogs. Build makes the truck
/// first because the road manager, game controller and bomb launcher are given the truck or its
/// camera. Hud makes the UI root and passes it on to BossScene, Pickers, MissionsPart and Extras;
/// several of those look up objects made earlier (the GrenadeManager, the Hud, the no-money panel),
/// so the order of these calls matters. Small helpers load resources by name and build repeated
/// parts: mission levels, slide tweens and their players, drop items and reward panels.
/// </summary>
public static class ChaseScene
{
    /// <summary>The round: the truck and its camera, the streamed road, the bear waves, the round's managers, and the HUD
    /// with the main menu, the pause and results panels and the dialogs they open. Normal levels, endless and boss all play here.</summary>
    public static void Build()
    {
        GameObject truckGo = Obj("Truck");
        // AddComponent runs an active object's Awake at once, so Truck's Awake, like every
        // component's here, runs before the fields below are filled.
        Truck truck = Add<Truck>(truckGo);
        // Tagging the camera MainCamera makes it the one Camera.main returns; being a child of the
        // truck, it moves with the truck.
        truck.truckCamera = Add<Camera>(Obj("Main Camera", truckGo), c => c.gameObject.tag = "MainCamera");
        truck.truckCamera.transform.localPosition = new Vector3(3f, 6f, 0f);
        // The camera sits 3 units along the truck's +X and 6 up, turned -90° so it faces -X,
        // toward the tailgate at x = -2, and pitched 20° down.
        truck.truckCamera.transform.localRotation = Quaternion.Euler(20f, -90f, 0f);
        truck.grenadeSpawnPoint = Obj("GrenadeSpawn", truckGo).transform;
        truck.grenadeSpawnPoint.localPosition = new Vector3(0f, 2f, 0f);
        truck.tailGate = Obj("TailGate", truckGo).transform;
        truck.tailGate.localPosition = new Vector3(-2f, 1f, 0f);
        truck.engineSource = Add<AudioSource>(truckGo);
        truck.truckRenderer = Add<MeshRenderer>(truckGo);
        truck.skyRenderer = Add<MeshRenderer>("Sky", truckGo);
        // Each smoke object is created inactive, with a ParticleSystem first, so the
        // ParticleHelper sits on the same object as the system.
        truck.leftDamageParticles = Add<ParticleHelper>(Add<ParticleSystem>(Obj("LeftDamageSmoke", truckGo, false)).gameObject);
        truck.rightDamageParticles = Add<ParticleHelper>(Add<ParticleSystem>(Obj("RightDamageSmoke", truckGo, false)).gameObject);
        truck.driverAnimation = Object.Instantiate(Resources.Load<GameObject>("Truck/Driver")).GetComponent<Animation>();
        // Setting transform.parent keeps the driver's world pose; the truck is still at the origin
        // with no rotation, so its local pose stays the same.
        truck.driverAnimation.transform.parent = truckGo.transform;
        // The 5 × 2 × 2.4 trigger box is centred 1 unit up, so it reaches from the truck's base to
        // 2 units high.
        Add<BoxCollider>(truckGo, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(5f, 2f, 2.4f); });
        Add<TurningManager>(truckGo, t =>
        {
            t.BendMaterials = new[] { new Material(Shader.Find("Mobile/Unlit Lightmaped DOF")) };
            // Empty arrays are given, not null, for the lists this scene has no objects for; the
            // same holds for the other empty arrays below.
            t.ExtraOffsetHill = new Material[0];
            t.ResetInterval = new Vector2(4f, 8f);
            t.CornerInterval = new Vector2(3f, 6f);
            t.CornerStrength = new Vector2(0.001f, 0.003f);
            t.HillHeight = new Vector2(0.001f, 0.002f);
        });
        Add<BendOffsetAdjustment>(truckGo, b => b.objects = new GameObject[0]);
        Add<MalletManagerFix>("MalletManager", truckGo, m =>
        {
            m.smallMalletPrefab = Resources.Load<Mallet>("Mallets/Mallet_Default");
            m.bigMalletPrefab = Resources.Load<Mallet>("Mallets/Mallet_Big");
        });

        GameObject road = Obj("RoadTileManager");
        // The road manager is given the truck object as its player object.
        Add<RoadTileManager>(road, r => { r.playerObject = truckGo; r.skyBackgroundMat = new Material(Shader.Find("Unlit/Texture")); });
        Add<SceneInfoManager>("SceneInfoManager", road, s =>
        {
            // Each name becomes the Resources path "SceneInfos/SceneInfo_" plus the name;
            // Resources.Load returns null for a path that has no asset.
            s.endlessSceneInfo = Info("Endless"); s.bossSceneInfo = Info("Boss"); s.caoyuanSceneInfo = Info("CaoYuan");
            s.chengshiSceneInfo = Info("ChengShi"); s.erweiSceneInfo = Info("ErWei"); s.kuangDongSceneInfo = Info("KuangDong");
            s.senlinSceneInfo = Info("SenLin"); s.shamoSceneInfo = Info("ShaMo"); s.shatanSceneInfo = Info("ShaTan");
            s.tiankongSceneInfo = Info("TianKong"); s.xuanyaSceneInfo = Info("XuanYa"); s.xuediSceneInfo = Info("XueDi");
        });
        Add<QualitySet>("QualitySet", null, q => q.disableOnLow = new GameObject[0]);

        GameObject enemies = Obj("EnemyManager");
        Add<EnemyManager>(enemies);
        Add<CollabDiffusion>(enemies);
        GameObject hats = Obj("HatPool");
        // One child object with a BoxCollider, named after each HatType except None, is made
        // before HatPool is added, so all of them exist by the time HatPool's Awake runs.
        foreach (HatPool.HatType hat in System.Enum.GetValues(typeof(HatPool.HatType))) if (hat != HatPool.HatType.None) Add<BoxCollider>(hat.ToString(), hats);
        Add<HatPool>(hats);
        Add<RhinoManager>("RhinoManager");
        Add<BossManager>("BossManager", null, b =>
        {
            // Each boss is a prefab loaded from "BossPrefabs/BossBear_" plus its type name.
            b.bossDragon = Boss("Dragon"); b.bossGhost = Boss("Ghost"); b.bossMummy = Boss("Mummy"); b.bossOrc = Boss("Orc");
            b.bossSkeleton = Boss("Skeleton"); b.bossWerewolf = Boss("Werewolf"); b.bossZombie = Boss("Zombie");
        });

        GameObject game = Obj("GameController");
        GameController controller = Add<GameController>(game);
        // The game controller shares the truck's camera, not a second camera.
        controller.mainGameCamera = truck.truckCamera;
        Add<SaveGame>(game);
        CoinManager coins = Add<CoinManager>("CoinManager");
        GameObject coin = Resources.Load<GameObject>("Coins/Coin");
        // 21 coin instances are made up front and put under the CoinManager object.
        for (int i = 0; i < 21; i++) Object.Instantiate(coin).transform.parent = coins.transform;
        Add<ExplosionManager>("ExplosionManager");
        Add<DecalPool>("DecalPool");
        GameObject grenades = Obj("GrenadeManager");
        Add<GrenadeManager>(grenades, g => g.NukeSources = new AudioSource[0]);
        // The bomb launcher's camera mount is the truck camera's transform.
        Add<LaunchBombs>(grenades, l => { l.cameraMount = truck.truckCamera.transform; l.tossSounds = new string[0]; });
        // The fence is a child of the truck, so it moves with it.
        GameObject fence = Obj("ElectricFence", truckGo);
        Add<ElectricFence>(fence, f =>
        {
            f.elecFenceModel = Obj("FenceModel", fence);
            f.leftRenderers = new Renderer[0]; f.rightRenderers = new Renderer[0]; f.centerRenderers = new Renderer[0];
            f.electricParticles = Add<ParticleHelper>("FenceSparks", fence); f.electricLoopSource = Add<AudioSource>(fence);
        });
        // The fence trigger is 7 × 3 × 4, larger than the truck's 5 × 2 × 2.4 box and centred at
        // the same height.
        Add<BoxCollider>(fence, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(7f, 3f, 4f); });
        Add<MissionManager>("MissionManager", null, m =>
        {
            // Ten levels, required XP 10 to 55 in steps of 5, rewards 0, then 100 to 500 in steps
            // of 50; Level(35, 300, Medium), for example, gives slots Easy, Medium, Medium.
            m.PlayerLevels = new[] { Level(10, 0), Level(15, 100), Level(20, 150), Level(25, 200), Level(30, 250),
                Level(35, 300, Mission.DifficultyType.Medium), Level(40, 350, Mission.DifficultyType.Medium),
                Level(45, 400, Mission.DifficultyType.Medium, Mission.DifficultyType.Hard), Level(50, 450, Mission.DifficultyType.Medium, Mission.DifficultyType.Hard),
                Level(55, 500, Mission.DifficultyType.Hard, Mission.DifficultyType.Hard) };
            m.LevelLabels = new UILabel[0];
            m.XPBars = new UISlider[0];
        });

        // The HUD is built after the GrenadeManager because BossScene.Build, called from inside
        // Hud, finds it with FindObjectOfType and sets its barrel prefab.
        Hud(truck);
        WeaponsScene.Build();
    }

    static GameObject Info(string world) { return Resources.Load<GameObject>("SceneInfos/SceneInfo_" + world); }

    static GameObject Boss(string type) { return Resources.Load<GameObject>("BossPrefabs/BossBear_" + type); }

    /// <summary>
    /// Slot 1 is always Easy; slots 2 and 3 default to Easy and Medium when a level doesn't name
    /// them.
    /// </summary>
    static MissionManager.Level Level(int xp, int reward, Mission.DifficultyType slot2 = Mission.DifficultyType.Easy, Mission.DifficultyType slot3 = Mission.DifficultyType.Medium)
    {
        return new MissionManager.Level { ReqXP = xp, Slot1 = Mission.DifficultyType.Easy, Slot2 = slot2, Slot3 = slot3, RewardAmount = reward };
    }

    /// <summary>
    /// A slide is disabled until played and lasts 0.3 s; its group number lets a UIPlayTween with
    /// the same group play it, so one object can carry a show slide (group 0) and a hide slide
    /// (group 1).
    /// </summary>
    static TweenPosition Slide(GameObject go, Vector3 from, Vector3 to, int group, GameObject receiver = null, string call = null)
    {
        TweenPosition t = go.AddComponent<TweenPosition>();
        t.from = from; t.to = to; t.duration = 0.3f; t.tweenGroup = group; t.enabled = false;
        // When receiver and call are given, the tween calls that method on the receiver once it
        // finishes; the defaults leave both null.
        t.eventReceiver = receiver; t.callWhenFinished = call;
        return t;
    }

    static UIPlayTween Player(GameObject on, GameObject target, int group)
    {
        UIPlayTween p = on.AddComponent<UIPlayTween>();
        // Trigger None means no click or hover on the object starts the tween; the owning script
        // has to play it.
        p.tweenTarget = target; p.tweenGroup = group; p.trigger = UIPlayTween.Trigger.None;
        return p;
    }

    static void Hud(Truck truck)
    {
        GameObject root = UIRoot();
        // This is the orthographic camera that UIRoot made under the root.
        Camera uiCamera = root.GetComponentInChildren<Camera>();

        GameObject hudGo = Obj("Hud", root);
        Hud hud = Add<Hud>(hudGo);
        hud.hudCamera = uiCamera;
        hud.scoreLabel = Label("Score", hudGo, "0");
        hud.highScoreLabel = Label("HighScore", hudGo);
        hud.coinsLabel = Label("HudCoins", hudGo);
        GameObject hearts = Obj("Hearts", hudGo);
        hud.healthMeter = Add<HeartHealthMeter>(hearts);
        hud.healthMeter.heartContainers = new UISlider[3];
        // The three hearts are named Heart1 to Heart3 and fill the array in that order.
        for (int i = 0; i < 3; i++) hud.healthMeter.heartContainers[i] = Add<UISlider>("Heart" + (i + 1), hearts);
        hud.darkBgSprite = Sprite("DarkBg", hudGo);
        // Each dark background is made clickable by a collider on its sprite's object; the two
        // blockers below are bare colliders.
        hud.darkBgButton = Add<BoxCollider>(hud.darkBgSprite.gameObject);
        hud.darkBgSprite2 = Sprite("DarkBg2", hudGo);
        hud.darkBgButton2 = Add<BoxCollider>(hud.darkBgSprite2.gameObject);
        hud.sessionMBlocker1 = Add<BoxCollider>(Obj("Blocker1", hudGo));
        hud.sessionMBlocker2 = Add<BoxCollider>(Obj("Blocker2", hudGo));
        hud.nukeFlash = Sprite("NukeFlash", hudGo);
        Add<TweenAlpha>(hud.nukeFlash.gameObject, t => { t.from = 1f; t.to = 0f; t.enabled = false; });
        hud.cratePopup = Add<CrateItemPopup>("CratePopup", hudGo, c => { c.itemSprite = Sprite("CrateIcon", c.gameObject); c.countLabel = Label("CrateCount", c.gameObject); });

        GameObject bottom = Obj("HudBottom", hudGo);
        hud.bottomHud = bottom;
        hud.bottomHudTween = Add<TweenWithAnchors>(bottom, t => t.childAnchors = new UIAnchor[0]);
        // The bottom bar slides from 200 below into place as group 0.
        Slide(bottom, new Vector3(0f, -200f, 0f), Vector3.zero, 0);
        // Each toolbox is a button that sends the named method to the HUD object, and the weapon
        // icon, count and level are built under the left one.
        hud.leftToolbox = Message("LeftToolbox", bottom, hudGo, "LeftToolBoxTapped").transform;
        hud.rightToolbox = Message("RightToolbox", bottom, hudGo, "RightToolBoxTapped").transform;
        hud.currentWeaponSprite = Sprite("WeaponIcon", hud.leftToolbox.gameObject);
        hud.remainingLabel = Add<InventoryLabel>(Label("WeaponCount", hud.leftToolbox.gameObject).gameObject);
        hud.currentWeaponUpgradeDisplay = Add<GrenadeUpgradeDisplay>("WeaponLevel", hud.leftToolbox.gameObject);
        hud.powerupIndicators = new PowerupActive[0];
        hud.previewButtonLeft = Preview("PreviewLeft", hudGo);
        hud.previewButtonRight = Preview("PreviewRight", hudGo);
        // The side argument of -1 or 1 mirrors the panel's positions; each panel is then given the
        // other as its opposite.
        hud.leftBuyWeaponPanel = BuyPanel("LeftBuyPanel", hudGo, -1f);
        hud.rightBuyWeaponPanel = BuyPanel("RightBuyPanel", hudGo, 1f);
        hud.leftBuyWeaponPanel.oppositeBuyWeaponPanel = hud.rightBuyWeaponPanel;
        hud.rightBuyWeaponPanel.oppositeBuyWeaponPanel = hud.leftBuyWeaponPanel;
        Message("LeftBear", hudGo, hudGo, "LeftBearTapped");
        Message("RightBear", hudGo, hudGo, "RightBearTapped");

        hud.tipLabel = Label("Tip", hudGo);
        hud.tipTween = Add<TweenScale>(hud.tipLabel.gameObject, t => { t.from = Vector3.zero; t.to = Vector3.one; t.enabled = false; });
        hud.buyMoreButton = Message("BuyMore", hudGo, hudGo, "BuyMoreButtonClicked").transform;
        hud.buyMoreSprite = Sprite("BuyMoreIcon", hud.buyMoreButton.gameObject);
        // The button scales in from zero and then calls BuyMoreScaledIn on the HUD; its icon grows
        // from 1 to 1.2 over 4 s and then calls HideBuyMoreButton.
        hud.buyMoreTween1 = Add<TweenScale>(hud.buyMoreButton.gameObject, t => { t.from = Vector3.zero; t.to = Vector3.one; t.enabled = false; t.eventReceiver = hudGo; t.callWhenFinished = "BuyMoreScaledIn"; });
        hud.buyMoreTween2 = Add<TweenScale>(hud.buyMoreSprite.gameObject, t => { t.from = Vector3.one; t.to = Vector3.one * 1.2f; t.duration = 4f; t.enabled = false; t.eventReceiver = hudGo; t.callWhenFinished = "HideBuyMoreButton"; });
        hud.handSprite = Sprite("SwipeHand", hudGo);
        // The swipe hand moves from (-100, -200) to (100, 100) while it fades from 1 to 0; both
        // tweens wait disabled.
        Add<TweenPosition>(hud.handSprite.gameObject, t => { t.from = new Vector3(-100f, -200f, 0f); t.to = new Vector3(100f, 100f, 0f); t.enabled = false; });
        Add<TweenAlpha>(hud.handSprite.gameObject, t => { t.from = 1f; t.to = 0f; t.enabled = false; });
        hud.bossBearHealthBar = Add<UISlider>("BossHealth", hudGo);
        hud.lieSprite = Sprite("Lie", hudGo).gameObject;
        hud.lblTaskWord = Label("TaskWord", hudGo);
        hud.lblTaskInfo = Label("TaskInfo", hudGo);
        GameObject over = Obj("GameOverSign", hudGo);
        // The game-over sign scales in from zero, with its spin off until a script turns it on.
        hud.gameOverTween = Add<TweenScale>(over, t => { t.from = Vector3.zero; t.to = Vector3.one; t.enabled = false; });
        Add<SlowingSpin>(over, s => s.enabled = false);
        hud.overSprite = Sprite("GameOverText", over);
        // The four popups differ only in name and type.
        Popup(hudGo, "CoinPopup", HudPopup.PopupType.Coin);
        Popup(hudGo, "BigCoinPopup", HudPopup.PopupType.BigCoin);
        Popup(hudGo, "XPPopup", HudPopup.PopupType.XP);
        Popup(hudGo, "TextPopup", HudPopup.PopupType.Text);
        GameObject tap = Obj("HudTapManager", hudGo);
        Add<HudTapManager>(tap, h => h.tapHint = Label("TapHint", tap, "点击熊！").gameObject);

        GameObject menuGo = Obj("Menu", root);
        Menu menu = Add<Menu>(menuGo);
        Add<AudioSource>(menuGo);
        menu.hideWhenMenuUp = new GameObject[0];
        GameObject mainMenu = Obj("MainMenu", menuGo);
        menu.mainMenuRoot = mainMenu;
        Add<MainMenuTween>(mainMenu, m =>
        {
            // Group 0 slides the main menu up from 600 below to its place; group 1 slides it back
            // down, and the two players below target those groups.
            Slide(mainMenu, new Vector3(0f, -600f, 0f), Vector3.zero, 0);
            Slide(mainMenu, Vector3.zero, new Vector3(0f, -600f, 0f), 1);
            m.thisPlayTween = Player(mainMenu, mainMenu, 0);
            m.goBackTween = Player(mainMenu, mainMenu, 1);
        });
        Caption(Message("Play", mainMenu, menuGo, "PlayClicked"), "开始游戏");
        (menu.pauseButton = Message("PauseButton", hudGo, menuGo, "PauseClicked")).SetActive(false);
        menu.newPausePanel = PausePanel(root);
        menu.gaveOverPanel = GameOverPanel(root);

        GameObject skill = Obj("BossBlackSkill", root);
        Add<BossBlackSkill>(skill, b => b.spriteBlack = Sprite("Black", skill));
        GameObject spree = Obj("SpreeKill", root);
        Add<UISpreeKillManager>(spree, s => { s.spreeObj = Obj("Spree", spree); s.SkinSprite = Sprite("Skin", s.spreeObj); s.bgSprite = Sprite("SpreeBg", s.spreeObj); });
        // The UIPlayTween goes on the spree object the manager was just given.
        Add<UIPlayTween>(spree.GetComponent<UISpreeKillManager>().spreeObj);

        Dialogs(root);
        BossScene.Build(root, hud);
        Pickers.Build(root, hud);
        // Both lookups search only active objects; if either panel is missing or inactive the
        // lookup gives null and this line throws, so it has to come after the dialogs and the top
        // layer exist.
        root.GetComponentInChildren<UINoMoneyPanel>().zuanShiShop = root.GetComponentInChildren<TopLayer>().shopZuanshi;
        MissionsPart.Build(root);
        // Extras.Chase finds the Hud under this root, so it runs after the HUD has been built.
        Extras.Chase(root, mainMenu);
        CommonMessageBox(root);
    }

    static WeaponPreviewButton Preview(string name, GameObject parent)
    {
        GameObject go = Button(name, parent);
        // A preview button carries a tap-me label and a weapon sprite as children.
        return Add<WeaponPreviewButton>(go, w => { w.tapMeLabel = Label("TapMe", go); w.weaponSprite = Sprite("Weapon", go); });
    }

    /// <summary>A toolbox's ammo panel, built hidden: the count and price of its three bundles and its close button.</summary>
    static BuyWeaponPanel BuyPanel(string name, GameObject hud, float side)
    {
        GameObject go = Obj(name, hud, false);
        Add<TweenPosition>(go, t => { t.duration = 0.3f; t.enabled = false; });
        // The close button sends CloseClicked to the panel's own object.
        Message(name + "Close", go, go, "CloseClicked");
        return Add<BuyWeaponPanel>(go, p =>
        {
            // With side -1 the panel hides at x = -500 and shows at x = -130; with side 1 it is
            // 500 and 130.
            p.hiddenLocalPosition = new Vector3(side * 500f, 0f, 0f);
            p.shownLocalPosition = new Vector3(side * 130f, 0f, 0f);
            p.buyQtyLabel1 = Label(name + "Count1", go); p.buyQtyLabel2 = Label(name + "Count2", go); p.buyQtyLabel3 = Label(name + "Count3", go);
            p.buyCostLabel1 = Label(name + "Price1", go); p.buyCostLabel2 = Label(name + "Price2", go); p.buyCostLabel3 = Label(name + "Price3", go);
        });
    }

    static void Popup(GameObject hud, string name, HudPopup.PopupType type)
    {
        GameObject go = Obj(name, hud);
        Add<HudPopup>(go, p => { p.myType = type; p.label = Label(name + "Text", go); });
        // Each popup's tween moves it from its place to 80 units above it.
        Add<TweenPosition>(go, t => { t.from = Vector3.zero; t.to = new Vector3(0f, 80f, 0f); t.enabled = false; });
    }

    static GamePauseInfo PausePanel(GameObject root)
    {
        GameObject go = Obj("GamePauseInfo", root);
        GamePauseInfo p = Add<GamePauseInfo>(go);
        p.objpanels = Obj("PausePanels", go);
        Slide(p.objpanels, new Vector3(0f, -1000f, 0f), Vector3.zero, 0);
        // The pause panels slide up from 1000 below as group 0; group 1 slides them back down and
        // then calls TweenPositionFinish on the pause object.
        Slide(p.objpanels, Vector3.zero, new Vector3(0f, -1000f, 0f), 1, go, "TweenPositionFinish");
        p.ShowThisPlayTween = Player(go, p.objpanels, 0);
        p.HideThisPlayTween = Player(go, p.objpanels, 1);
        Label("PauseTitle", p.objpanels, "暂停");
        p.objNormalTask = Obj("PauseTask", p.objpanels);
        p.lblTaskContent = Label("PauseTaskText", p.objNormalTask);
        p.btnNormalStart = Caption(Button("Continue", p.objNormalTask), "继续");
        // The pause screen's reward panel has no buttons: only the drop icon and count.
        p.taskRewardPanel = RewardPanel(p.objNormalTask, "PauseDrop", false);
        GameObject boss = Obj("PauseBossPanel", p.objpanels);
        p.objboss1 = boss;
        p.btnBossStart = Caption(Button("BossContinue", boss), "继续");
        // The boss pause panel shows the boss's skill text and three drop items.
        p.objBossSelectPanel = Add<UIGamePause_BossPanel>(boss, b => { b.BossSkillDes = Label("BossSkill", boss); b.Item1 = DropItem("Item1", boss); b.Item2 = DropItem("Item2", boss); b.Item3 = DropItem("Item3", boss); });
        p.objEndlessPanel = Obj("PauseEndless", p.objpanels);
        p.lblMaxScore = Label("PauseBestScore", p.objEndlessPanel);
        p.btnEndlessStart = Caption(Button("EndlessContinue", p.objEndlessPanel), "继续");
        p.btnSetting = Caption(Button("Settings", p.objpanels), "设置");
        p.btnExit = Caption(Button("Exit", p.objpanels), "退出");
        return p;
    }

    static GameObject DropItem(string name, GameObject parent)
    {
        // A drop item is a plain object with an Icon sprite and a Text label under it.
        GameObject item = Obj(name, parent);
        Sprite("Icon", item);
        Label("Text", item);
        return item;
    }

    static UIGameTaskRewardPanel RewardPanel(GameObject parent, string name, bool withButtons)
    {
        GameObject go = Obj(name, parent);
        UIGameTaskRewardPanel r = go.AddComponent<UIGameTaskRewardPanel>();
        r.DropObject = Obj(name + "Item", go);
        r.iconSprite = Sprite(name + "Icon", r.DropObject);
        r.numsLabel = Label(name + "Count", r.DropObject);
        // Without buttons, the panel stops after its drop item.
        if (!withButtons) return r;
        // This background goes on the parent, not on the panel.
        Sprite("Background", parent);
        r.lblTaskContent = Label("NextTaskText", go);
        r.TitleSprite = Sprite("ResultTitle", go);
        r.WinObj = Obj("Win", go);
        // The win part holds the next-info button, the fail part holds retry and skip, and the
        // start and back buttons sit on the panel itself.
        r.showNextInfoButton = Add<UIButton>(Caption(Button("NextInfo", r.WinObj), "下一关"));
        r.nextLevelButton = Add<UIButton>(Caption(Button("NextLevel", go), "开始"));
        r.FailObj = Obj("Fail", go);
        r.RefarshLevelButton = Add<UIButton>(Caption(Button("Retry", r.FailObj), "重新挑战"));
        r.skipThisLevelButton = Add<UIButton>(Caption(Button("SkipLevel", r.FailObj), "跳过本关"));
        // The back button sends ReturnScenesSelect to the reward panel's own object.
        Caption(Message("BackToLevels", go, go, "ReturnScenesSelect"), "返回");
        return r;
    }

    static GameOverPanel GameOverPanel(GameObject root)
    {
        GameObject go = Obj("GameOverPanel", root);
        GameOverPanel p = Add<GameOverPanel>(go);
        p.lbTitle_sprite = Sprite("OverTitle", go);
        p.objNormalTask = Obj("OverTask", go);
        p.lblTaskContent = Label("OverTaskText", p.objNormalTask);
        // The game-over reward panel is the full one, with the win and fail buttons.
        p.GameOver_taskPanel = RewardPanel(p.objNormalTask, "OverReward", true);
        GameObject boss = Obj("OverBossPanel", go);
        // The boss result shows a text object and three drop items.
        p.objBossSelectPanel = Add<UIGameOver_BossPanel>(boss, b => { b.textObj = Label("BossResult", boss).gameObject; b.Item1 = DropItem("Item1", boss); b.Item2 = DropItem("Item2", boss); b.Item3 = DropItem("Item3", boss); });
        p.btnBossStart = Caption(Button("BossBack", boss), "返回");
        p.objEndlessPanel = Obj("OverEndless", go);
        p.lblMaxScore = Label("BestScore", p.objEndlessPanel);
        p.btnEndlessStart = Caption(Button("EndlessBack", p.objEndlessPanel), "返回");
        return p;
    }

    /// <summary>The dialogs hide themselves in Awake, so they are made active.</summary>
    static void Dialogs(GameObject root)
    {
        GameObject dialog = Obj("Dialog", root);
        Add<Dialog>(dialog, d =>
        {
            d.titleLabel = Label("DialogTitle", dialog); d.textLabel = Label("DialogText", dialog);
            // The dialog's ok, yes and no buttons are plain collider buttons; the Dialog script is
            // handed them, not message targets.
            d.okButton = Button("DialogOk", dialog); d.yesButton = Button("DialogYes", dialog); d.noButton = Button("DialogNo", dialog);
        });
        GameObject level = Obj("WeaponLevelDialog", root);
        Add<WeaponLevelDialog>(level);
        GameObject settings = Obj("SettingPanel", root);
        Add<SettingPanel>(settings, s => s.btnClose = Caption(Button("SettingClose", settings), "关闭"));
        // Both toggles are buttons under the settings panel; each ToggleMusic has its own type and
        // a slash sprite under it.
        GameObject music = Button("MusicToggle", settings), sounds = Button("SoundToggle", settings);
        Add<ToggleMusic>(music, t => { t.myType = ToggleMusic.ToggleType.Music; t.slash = Sprite("MusicOff", music); });
        Add<ToggleMusic>(sounds, t => { t.myType = ToggleMusic.ToggleType.Sounds; t.slash = Sprite("SoundOff", sounds); });
        GameObject noMoney = Obj("NoMoneyPanel", root);
        // The no-money panel's shop is set later in Hud, once the top layer exists.
        Add<UINoMoneyPanel>(noMoney, n => { n.btnBuy = Caption(Button("NoMoneyBuy", noMoney), "购买"); n.btnClose = Caption(Button("NoMoneyClose", noMoney), "关闭"); });
    }
}
