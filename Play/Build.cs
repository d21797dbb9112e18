// Small helpers the scene builders use to lay out objects and set their inspector fields.
using System;
using UnityEngine;
using Item = InventoryManager.ComsumableType;

public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    public static T Add<T>(string name, GameObject parent = null, Action<T> init = null) where T : Component
    {
        return Add(Obj(name, parent), init);
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        return Add<UILabel>(name, parent, l => l.text = text);
    }

    public static UISprite Sprite(string name, GameObject parent)
    {
        return Add<UISprite>(name, parent);
    }

    /// <summary>A button: an object with a collider that NGUI's camera sends clicks to.</summary>
    public static GameObject Button(string name, GameObject parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        Add<BoxCollider>(go);
        return go;
    }

    /// <summary>A button whose click sends a message to a target, as UIButtonMessage does.</summary>
    public static GameObject Message(string name, GameObject parent, GameObject target, string function)
    {
        GameObject go = Button(name, parent);
        Add<UIButtonMessage>(go, m => { m.target = target; m.functionName = function; });
        return go;
    }

    /// <summary>A button's own text, on a label under it.</summary>
    public static GameObject Caption(GameObject button, string text)
    {
        Label(button.name + "Text", button, text);
        return button;
    }

    /// <summary>A shop popup: the buttons of its goods and its close button.</summary>
    public static ShopPanel Shop(string name, GameObject parent, string close, params ShopPanel.Goods[] goods)
    {
        GameObject go = Obj(name, parent);
        foreach (ShopPanel.Goods g in goods) g.button.transform.SetParent(go.transform, false);
        return Add<ShopPanel>(go, s => { s.goods = goods; s.btnClose = Caption(Button(close, go), "关闭"); });
    }

    /// <summary>One of a shop's goods: its button, what it gives and its price, or the billing product id of a real-money pack.</summary>
    public static ShopPanel.Goods Goods(string button, string caption, Item type, int count, int price, int payId = 0)
    {
        return new ShopPanel.Goods { button = Caption(Button(button, null), caption), type = type, count = count, price = price, payId = payId };
    }

    /// <summary>The coin shop: coins for diamonds at GameParameters.coinsPerRuby; short of diamonds, its owner opens the diamond shop.</summary>
    public static ShopPanel CoinShop(GameObject parent)
    {
        return Shop("CoinShop", parent, "CoinClose", Goods("BuyCoins1", "1钻石", Item.Coins, GameParameters.coinsPerRuby, 1),
            Goods("BuyCoins10", "10钻石", Item.Coins, GameParameters.coinsPerRuby * 10, 10));
    }

    /// <summary>The diamond shop: the billing product of 100 diamonds (ProId 102).</summary>
    public static ShopPanel DiamondShop(GameObject parent)
    {
        return Shop("DiamondShop", parent, "DiamondClose", Goods("BuyDiamonds", "100钻石", Item.Bucks, 100, 0, 102));
    }

    /// <summary>The UI root: an orthographic camera with NGUI's UICamera.</summary>
    public static GameObject UIRoot()
    {
        GameObject root = Obj("UI Root");
        GameObject cam = Obj("Camera", root);
        Add<Camera>(cam, c => c.orthographic = true);
        Add<UICamera>(cam);
        return root;
    }

    /// <summary>The short message box that CommonMessage.ShowMessage fills.</summary>
    public static void CommonMessageBox(GameObject root)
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
