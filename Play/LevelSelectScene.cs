// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

public static class LevelSelectScene
{
    /// <summary>Level select: stamina, coins and diamonds, the level buttons of every gate, the task and endless panels and the shops.</summary>
    public static void Build()
    {
        // Every object below hangs under this UI root; the tili, coin and diamond shops, the
        // message box and the login panel are attached to the root as well, not to the
        // level-select panel.
        GameObject root = UIRoot();
        GameObject panel = Obj("LevelSelectPanel", root);
        LevelSelectPanel p = Add<LevelSelectPanel>(panel);
        p.btnTili = Button("BtnTili", panel);
        p.lblTili = Label("Tili", panel);
        p.lblOffTime = Label("TiliTime", panel);
        p.btnZuanshi = Button("BtnDiamonds", panel);
        // The sale sprite is made under the diamonds button, and its SaleIcon is set to the
        // "Bundles" section with showOnStarterBundleAvailable on.
        Add<SaleIcon>(Add<UISprite>("SaleBundles", p.btnZuanshi, s => s.spriteName = "sale").gameObject, i => { i.saleSectionName = "Bundles"; i.showOnStarterBundleAvailable = true; });
        p.lblZuanshi = Label("Diamonds", panel);
        p.lblCoins = Label("Coins", panel);
        p.btnEndless = Button("BtnEndless", panel);
        p.btnBoss = Button("BtnBoss", panel);

        // The task panel's close and start buttons and its drop icon and count are all parented to
        // the task panel, not to the level-select panel.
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
        // One object per gate and one LevelItem per level in it, GateCount × LevelsPerGate in all.
        // The object names count from 1 and the indices from 0: gate 0, level 2 is named
        // "Level1-3" with gateIndex 0 and levelIndex 2.
        for (int gate = 0; gate < LevelTaskHolder.GateCount; gate++)
        {
            GameObject g = Obj("Gate" + (gate + 1), gates);
            for (int level = 0; level < LevelTaskHolder.LevelsPerGate; level++)
            {
                LevelItem item = Add<LevelItem>(Message("Level" + (gate + 1) + "-" + (level + 1), g, panel, "LevelSelect"));
                item.gateIndex = gate;
                item.levelIndex = level;
                // The scene type comes from the gate index alone, so every level of one gate gets
                // the same scene type.
                item.sceneType = Singleton<SceneManager>.GetInstance.GetSceneTypeByMapIndex(gate);
            }
        }

        // A full stamina bar for 1 diamond a point.
        p.tilishop = Shop("TiliShop", root, "TiliClose", Goods("BuyTili", "体力", InventoryManager.ComsumableType.Tili, SYNONIAGameParameters.MaxTiLi, SYNONIAGameParameters.MaxTiLi));
        p.coinsshop = CoinShop(root);
        // The coin shop is hidden as soon as it is made, while the tili and diamond shops are left
        // as built.
        p.coinsshop.gameObject.SetActive(false);
        p.zuanShiShop = DiamondShop(root);
        CommonMessageBox(root);
        Extras.LoginPanel(root);
    }
}
