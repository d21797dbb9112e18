// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

public static class LevelSelectScene
{
    /// <summary>Level select: stamina, coins and diamonds, the level buttons of every gate, the task and endless panels and the shops.</summary>
    public static void Build()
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

        // A full stamina bar for 1 diamond a point; the diamond pack is the billing product of diamonds (ProId 102).
        p.tilishop = Shop("TiliShop", root, "TiliClose", Goods("BuyTili", InventoryManager.ComsumableType.Tili, SYNONIAGameParameters.MaxTiLi, SYNONIAGameParameters.MaxTiLi, 0));
        p.coinsshop = Add<ShopPanel>("CoinShop", root);
        p.zuanShiShop = Shop("DiamondShop", root, "DiamondClose", Goods("BuyDiamonds", InventoryManager.ComsumableType.Bucks, 100, 0, 102));
        CommonMessageBox(root);
        Extras.LoginPanel(root);
    }

    static ShopPanel Shop(string name, GameObject root, string close, params ShopPanel.Goods[] goods)
    {
        GameObject go = Obj(name, root);
        foreach (ShopPanel.Goods g in goods) g.button.transform.SetParent(go.transform, false);
        return Add<ShopPanel>(go, s => { s.goods = goods; s.btnClose = Button(close, go); });
    }

    static ShopPanel.Goods Goods(string button, InventoryManager.ComsumableType type, int count, int price, int payId)
    {
        return new ShopPanel.Goods { button = Button(button, null), type = type, count = count, price = price, payId = payId };
    }
}
