// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;
using Type = GrenadeManager.GrenadeType;
using Item = InventoryManager.ComsumableType;

public static class Pickers
{
    /// <summary>
    /// The order of each array sets the carousel order. Dialog puts entry i at x = 200·i, so the
    /// 11th weapon, Plunger, sits at x 2000.
    /// </summary>
    static readonly Type[] Weapons = { Type.Basketball, Type.TNTs, Type.Molotov, Type.Wrench, Type.Bombs, Type.Grenades, Type.Haybale, Type.FlameBale, Type.NinjaStar, Type.Darts, Type.Plunger };
    static readonly Type[] Powers = { Type.RepairKit, Type.Nuke, Type.BossNuke, Type.ElectFence, Type.Mallet };

    /// <summary>The round's power-ups and pickers: the nukes that drop from the sky, the HUD's
    /// power-up slots and indicators, the repair button, the weapon and power pickers and the coin and diamond shops.</summary>
    public static void Build(GameObject root, Hud hud)
    {
        GrenadeManager grenades = Object.FindObjectOfType<GrenadeManager>();
        // A Nuke and a BossNuke prefab are loaded from Resources/Powerups, instantiated and
        // parented under the GrenadeManager's object.
        foreach (string nuke in new[] { "Nuke", "BossNuke" })
            Object.Instantiate(Resources.Load<GameObject>("Powerups/" + nuke)).transform.parent = grenades.transform;

        GameObject hudGo = hud.gameObject;
        GameObject slots = Obj("Powerups", hudGo);
        Add<PowerupManager>(slots, p =>
        {
            // The three slots are stacked 100 units apart, at local y 0, −100 and −200.
            p.slot1 = Slot("Slot1", slots, 0); p.slot2 = Slot("Slot2", slots, -100); p.slot3 = Slot("Slot3", slots, -200);
            p.nukeButton = Powerup("Nuke", slots, Item.Nukes);
            p.healthButton = Powerup("RepairKit", slots, Item.RepairKits);
            p.bossNukeButton = Powerup("BossNuke", slots, Item.BossNuke);
        });
        // The two indicators are typed Item.None, so Powerup gives them no cooldown bar. They
        // start hidden.
        hud.powerupIndicators = new[] { Powerup("Indicator1", hudGo, Item.None), Powerup("Indicator2", hudGo, Item.None) };
        foreach (PowerupActive p in hud.powerupIndicators) p.gameObject.SetActive(false);
        // The repair button is made on the HUD's bottom bar and given the caption "修理".
        Caption(Add<RepairButton>(Button("RepairTruck", hud.bottomHud)).gameObject, "修理");

        WeaponSelectDialog weapons = Dialog<WeaponSelectDialog>("WeaponSelectDialog", root, Weapons, (d, name, desc, list, buy, select) =>
        {
            d.ItemNameLab = name; d.ItemDesLab = desc; d.CenterOnChild = list; d.weaponBuyPanel = buy; d.selectButton = select;
        });
        GameObject go = weapons.gameObject;
        // The weapons sale sprite is made on the HUD's left toolbox, not on the dialog, and is
        // tied to the "Weapons" section.
        Add<SaleIcon>(Add<UISprite>("SaleWeapons", hud.leftToolbox.gameObject, s => s.spriteName = "sale").gameObject, i => i.saleSectionName = "Weapons");
        // This is the slide-in TweenPosition that Dialog added to the dialog's object.
        weapons.mTweenPos = go.GetComponent<TweenPosition>();
        // The background sprite is a child of the UI root, not of the dialog, and is hidden until
        // needed.
        weapons.BgSprite = Sprite("WeaponBg", root).gameObject;
        weapons.BgSprite.SetActive(false);
        GameObject upgrade = Obj("Upgrade", go);
        weapons.upgradeDisplay = Add<GrenadeUpgradeDisplay>(upgrade, u =>
        {
            // There are four level stars, Star1 to Star4, as children of the Upgrade object.
            u.levelStars = new UISprite[4];
            for (int i = 0; i < 4; i++) u.levelStars[i] = Sprite("Star" + (i + 1), upgrade);
            u.progressBar = Sprite("UpgradeProgress", upgrade);
            u.upgradeButton = Obj("UpgradeOffer", upgrade);
            u.priceLabel = Label("UpgradePrice", u.upgradeButton);
        });
        // The upgrade button sits inside the UpgradeOffer object. Its message, "UpgradeClicked",
        // goes to the weapon dialog's object.
        weapons.UpgradeButtonButton = Add<UIButton>(Caption(Message("UpgradeButton", weapons.upgradeDisplay.upgradeButton, go, "UpgradeClicked"), "升级"));

        // The power picker is built the same way as the weapon picker, and its buy panel also
        // lands in the field named weaponBuyPanel.
        PowerSelectDialog powers = Dialog<PowerSelectDialog>("PowerSelectDialog", root, Powers, (d, name, desc, list, buy, select) =>
        {
            d.ItemNameLab = name; d.ItemDesLab = desc; d.CenterOnChild = list; d.weaponBuyPanel = buy; d.selectButton = select;
        });
        powers.mTweenPos = powers.GetComponent<TweenPosition>();
        powers.BgSprite = Sprite("PowerBg", root).gameObject;
        powers.BgSprite.SetActive(false);

        GameObject top = Obj("TopLayer", root);
        TopLayer layer = Add<TopLayer>(top);
        // The top layer holds its own coin and diamond shops, separate from any made elsewhere.
        layer.shopJinBi = CoinShop(top);
        layer.shopZuanshi = DiamondShop(top);
        // The coins entry sends "CoinsClicked" to the HUD object. The diamonds entry sends
        // "OnClickZuanshi" to the top layer itself.
        Message("TopCoins", top, hudGo, "CoinsClicked");
        Message("TopDiamonds", top, top, "OnClickZuanshi");
        // The diamond count label follows the Bucks item.
        Add<InventoryLabel>(Label("TopDiamondCount", top).gameObject, l => l.consumableType = Item.Bucks);
    }

    static Transform Slot(string name, GameObject parent, float y)
    {
        Transform slot = Obj(name, parent).transform;
        // Only local y is set; x and z are 0.
        slot.localPosition = new Vector3(0f, y, 0f);
        return slot;
    }

    /// <summary>A HUD power-up button: its icon, count and cooldown bar, tweened in from the side to its slot.</summary>
    static PowerupActive Powerup(string name, GameObject parent, Item type)
    {
        GameObject go = Button(name + "Powerup", parent);
        // The button slides in from 200 units to the right to its slot in 0.3 s. The scale tween,
        // up to 1.2×, has no duration set here. Both start disabled.
        Add<TweenPosition>(go, t => { t.from = new Vector3(200f, 0f, 0f); t.to = Vector3.zero; t.duration = 0.3f; t.enabled = false; });
        Add<TweenScale>(go, t => { t.from = Vector3.one; t.to = Vector3.one * 1.2f; t.enabled = false; });
        return Add<PowerupActive>(go, p =>
        {
            p.onlyConsumableType = type;
            p.powerupSprite = Sprite(name + "Icon", go);
            p.remainingLabel = Label(name + "Count", go);
            // Only a real consumable gets a cooldown bar, so the Item.None indicators have none.
            if (type != Item.None) p.cooldown = Add<CooldownProgressBar>(Sprite(name + "Cooldown", go).gameObject);
        });
    }

    /// <summary>A picker: the name and description of the centred item, the carousel (a tap centres an item), the
    /// three ammo packs, select and close; it slides in from below.</summary>
    static T Dialog<T>(string name, GameObject root, Type[] items, System.Action<T, UILabel, UILabel, UICenterOnChild, BuyWeaponPanelNew, GameObject> init) where T : MonoBehaviour
    {
        // The prefix is the text before "Select": "WeaponSelectDialog" gives "Weapon". A name
        // without "Select" makes IndexOf return −1, and Substring then throws.
        string prefix = name.Substring(0, name.IndexOf("Select"));
        GameObject go = Obj(name, root);
        Add<AudioSource>(go);
        // The dialog slides up from y −1000 to its place in 0.3 s, disabled until played.
        Add<TweenPosition>(go, t => { t.from = new Vector3(0f, -1000f, 0f); t.to = Vector3.zero; t.duration = 0.3f; t.enabled = false; });
        GameObject list = Obj(prefix + "List", go);
        for (int i = 0; i < items.Length; i++)
        {
            // Each item is named from the prefix and the enum name, such as "Weapon_Basketball".
            GameObject item = Button(prefix + "_" + items[i], list);
            item.transform.localPosition = new Vector3(200f * i, 0f, 0f);
            Add<UICenterOnClick>(item);
            // Basketball has no ammo item, so it gets Item.None and no count label. Every other
            // type takes its consumable from InventoryManager.ReturnComType.
            Item ammo = items[i] == Type.Basketball ? Item.None : InventoryManager.ReturnComType(items[i]);
            Add<WeaponButtonNew>(item, b => { b.grenadeType = items[i]; b.consumableType = ammo; b.newSprite = Sprite(prefix + "_" + items[i] + "New", item); });
            if (ammo != Item.None) Add<InventoryLabel>(Label(prefix + "_" + items[i] + "Count", item).gameObject, l => l.consumableType = ammo);
        }
        // The dialog component is added after the whole list is built. The init arguments are then
        // evaluated from left to right, so the name, description, centring, buy panel and select
        // button are made in that order.
        T dialog = Add<T>(go);
        init(dialog, Label(prefix + "Name", go), Label(prefix + "Desc", go), Add<UICenterOnChild>(list), BuyPanel(prefix, go),
            Caption(Message(prefix + "Select", go, go, "SelectClicked"), "选择"));
        // Close sends "CloseThis" to the dialog's own object.
        Caption(Message(prefix + "Close", go, go, "CloseThis"), "关闭");
        return dialog;
    }

    static BuyWeaponPanelNew BuyPanel(string prefix, GameObject parent)
    {
        GameObject go = Obj(prefix + "Buy", parent);
        BuyWeaponPanelNew b = Add<BuyWeaponPanelNew>(go);
        UILabel[] qty = new UILabel[3], cost = new UILabel[3];
        UISprite[] coin = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            // The three buy slots are named with the prefix, such as "WeaponBuy1", and send
            // "BuySlot1" to "BuySlot3" to the buy panel. Their parts are named after the slot,
            // such as "WeaponBuy1Qty".
            GameObject slot = Message(prefix + "Buy" + (i + 1), go, go, "BuySlot" + (i + 1));
            qty[i] = Label(slot.name + "Qty", slot);
            cost[i] = Label(slot.name + "Cost", slot);
            coin[i] = Sprite(slot.name + "Currency", slot);
        }
        // The arrays only exist to build the slots in a loop. Entry i fills field i+1 of the
        // panel.
        b.buyQtyLabel1 = qty[0]; b.buyQtyLabel2 = qty[1]; b.buyQtyLabel3 = qty[2];
        b.buyCostLabel1 = cost[0]; b.buyCostLabel2 = cost[1]; b.buyCostLabel3 = cost[2];
        b.coinSprite1 = coin[0]; b.coinSprite2 = coin[1]; b.coinSprite3 = coin[2];
        return b;
    }
}
