// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

public static class Scenes
{
    public const string Title = "LoadScene";

    public static void Register()
    {
        Engine.RegisterScene(Title, BuildTitle);
        Engine.RegisterScene(SceneManager.LevelSelectScene, BuildLevelSelect);
    }

    /// <summary>The title: the managers that live on through every scene, and the tap-to-start prompt.</summary>
    static void BuildTitle()
    {
        Add<GameInitManager>("GameInitManager");
        Add<DataEyeIns>("DataEyeIns");
        Add<DataLogSDK>("DataLogSDK");
        Add<FetchPrices>("FetchPrices");
        Add<SceneManager>("SceneManager");
        Add<LevelTaskHolder>("LevelTaskHolder");
        Add<VersusStoreManager>("StoreManager");
        Add<InventoryManager>("InventoryManager");
        Add<SoundManager>("SoundManager", null, s =>
        {
            s.musicSource = Add<AudioSource>(s.gameObject);
            s.explicitlyLoadedSounds = new string[0];
        });
        Add<PaymentHelper>("PaymentHelper", null, p => p.PayWaiBg = Obj("PayWaitBg", p.gameObject));
        LoadingScript loading = Add<LoadingScript>("Loading");
        loading.loadingPanel = Add<LoadingPanel>(Obj("LoadingPanel", loading.gameObject, false));
        loading.loadingPanel.splashStyleBehaviours = new MonoBehaviour[0];
        loading.loadingPanel.adsStyleBehaviours = new MonoBehaviour[0];

        GameObject root = UIRoot();
        loading.tapToContinue = Label("TapToContinue", root);
        loading.tapTween = Add<TweenScale>(loading.tapToContinue.gameObject, t => { t.from = Vector3.one; t.to = Vector3.one * 1.1f; t.enabled = false; });
        Message("TapToStart", root, loading.gameObject, "Tapped");
    }

    /// <summary>Level select: stamina, coins and diamonds, the level buttons of every gate, the task and endless panels and the shops.</summary>
    static void BuildLevelSelect()
    {
        GameObject root = UIRoot();
        GameObject panel = Obj("LevelSelectPanel", root);
        LevelSelectPanel p = Add<LevelSelectPanel>(panel);
        p.btnTili = Button("BtnTili", panel);
        p.lblTili = Label("Tili", panel);
        p.lblOffTime = Label("TiliTime", panel);
        p.btnZuanshi = Button("BtnDiamonds", panel);
        p.lblZuanshi = Label("Diamonds", panel);
        p.lblCoins = Label("Coins", panel);
        p.btnEndless = Button("BtnEndless", panel);
        p.btnBoss = Button("BtnBoss", panel);

        p.objNormalTask = Obj("TaskPanel", panel);
        p.lblTaskContent = Label("TaskText", p.objNormalTask);
        p.btnNormalClose = Button("TaskClose", p.objNormalTask);
        p.btnNormalStart = Button("TaskStart", p.objNormalTask);
        GameObject drop = Obj("Drop", p.objNormalTask);
        p.TaskItemsSprite = Sprite("DropIcon", drop);
        p.TaskItemNums = Label("DropCount", drop);

        p.objEndlessPanel = Obj("EndlessPanel", panel);
        p.lblMaxScore = Label("BestScore", p.objEndlessPanel);
        p.btnEndlessClose = Button("EndlessClose", p.objEndlessPanel);
        p.btnEndlessStart = Button("EndlessStart", p.objEndlessPanel);

        GameObject gates = Obj("Gates", panel);
        for (int gate = 0; gate < 10; gate++)
        {
            GameObject g = Obj("Gate" + (gate + 1), gates);
            for (int level = 0; level < 10; level++)
            {
                LevelItem item = Add<LevelItem>(Message("Level" + (gate + 1) + "-" + (level + 1), g, panel, "LevelSelect"));
                item.gateIndex = gate;
                item.levelIndex = level;
                item.sceneType = Singleton<SceneManager>.GetInstance.GetSceneTypeByMapIndex(gate);
            }
        }

        p.tilishop = Add<ShopPanel>("TiliShop", root);
        p.coinsshop = Add<ShopPanel>("CoinShop", root);
        p.zuanShiShop = Add<ShopPanel>("DiamondShop", root);
        CommonMessageBox(root);
    }

    /// <summary>The short message box that CommonMessage.ShowMessage fills.</summary>
    static void CommonMessageBox(GameObject root)
    {
        GameObject box = Obj("Message", root);
        Add<UIPlayTween>(box, t => t.tweenTarget = box);
        Add<CommonMessage>(box, m =>
        {
            m.lblMessage = Label("MessageText", box);
            m.spriMessageBg = Sprite("MessageBg", box);
        });
    }
}
