// The round's weapons, as ChaseScene's parts: the grenade pools under GrenadeManager and the explosion pools under
// ExplosionManager, made from their prefabs, the scorch decals, the combo badge, the buy-more button's text and the
// HUD crate that bursts open before a crate's reward flies to its toolbox.
using UnityEngine;
using static Build;

public static class WeaponsScene
{
    public static void Build()
    {
        // A throw falls from the spawn point below y -10 (where Grenade.Update collects it) in 2.4 s at the most (thrown up at
        // LaunchBombs.maxYForce), and the next is ready 0.1 s after a throw: 24 in the air and one in hand.
        Pool(Object.FindObjectOfType<GrenadeManager>().gameObject, "Grenades", 25, "Cluster", 8);
        Pool(Object.FindObjectOfType<ExplosionManager>().gameObject, "Explosions", 3, "Cluster", 8);
        GameObject decals = Object.FindObjectOfType<DecalPool>().gameObject;
        for (int i = 0; i < 4; i++) Add<MeshRenderer>("Decal", decals);
        Hud hud = Object.FindObjectOfType<Hud>();
        Label("BuyMoreText", hud.buyMoreButton.gameObject, "购买");
        GameObject combo = Obj("ComboPopup", hud.gameObject);
        Add<ComboPopup>(combo, c => { c.mUICam = hud.hudCamera; c.myTexture = Add<UITexture>("ComboBadge", combo); });
        Add<TweenPosition>(combo, t => t.enabled = false);
        Add<TweenScale>(combo, t => { t.from = Vector3.zero; t.to = Vector3.one; t.enabled = false; });
        Add<TweenRotation>(combo, t => t.enabled = false);
        Add<TweenAlpha>(combo, t => { t.from = 1f; t.to = 0f; t.enabled = false; });
        GameObject crate = Obj("PopupCrate", hud.gameObject, false), planks = Obj("CratePlanks", crate);
        for (int i = 0; i < 4; i++) Add<MeshRenderer>(Add<Rigidbody>("Plank", planks, r => r.isKinematic = true).gameObject);
        Add<AudioSource>(crate);
        Add<PopupCrate>(crate, p => { p.nonExplodeRenderer = Add<MeshRenderer>(crate); p.exploder = Add<ModelExploder>(planks); });
        crate.SetActive(true);
    }

    /// <summary>Copies of every prefab in a Resources folder, as children of the pool's owner.</summary>
    static void Pool(GameObject owner, string folder, int copies, string big, int bigCopies)
    {
        foreach (GameObject prefab in Resources.LoadAll<GameObject>(folder))
            for (int i = 0; i < (prefab.name == big ? bigCopies : copies); i++)
                Object.Instantiate(prefab).transform.parent = owner.transform;
    }
}
