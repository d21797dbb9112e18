// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

public static class BossScene
{
    /// <summary>The round's boss parts: the skill name banner, the two boss mini-games, the thrown barrel and the
    /// touch spark that follows a swipe through it, the background character the barrel's hit shows, and the crate the boss's reward hides.</summary>
    public static void Build(GameObject root, Hud hud)
    {
        GameObject name = Obj("BossSkillName", root);
        Add<BossSkillNameShowManager>(name, b => b.sprite_SkillName = Sprite("SkillName", name));

        GameObject num = Obj("BossNumSkill", root);
        Add<BossNumSkill>(num, b =>
        {
            b.m_skillPanel = Obj("NumPanel", num);
            b.m_TweenScale = Add<TweenScale>(b.m_skillPanel, t => t.enabled = false);
            b.m_lblTime = Label("NumTime", b.m_skillPanel);
            b.m_sprites = new System.Collections.Generic.List<UISprite>();
            for (int i = 1; i <= 9; i++) b.m_sprites.Add(Sprite("Number", Button("Num" + i, b.m_skillPanel)));
            b.m_contents = new System.Collections.Generic.List<UILabel>();
            for (int i = 1; i <= 4; i++) b.m_contents.Add(Label("Target" + i, b.m_skillPanel));
        });

        GameObject touch = Obj("BossTouchSkill", root);
        Add<BossTouchSkill>(touch, b =>
        {
            b.m_skillPanel = Obj("ArrowPanel", touch);
            b.mTweenScale = Add<TweenScale>(b.m_skillPanel, t => t.enabled = false);
            b.m_lblTime = Label("ArrowTime", b.m_skillPanel);
            b.lstSprite = new System.Collections.Generic.List<UISprite>();
            for (int i = 1; i <= 4; i++) b.lstSprite.Add(Sprite("Arrow" + i, b.m_skillPanel));
        });

        hud.touchParSpark = Obj("TouchSpark", hud.gameObject, false);
        Object.FindObjectOfType<GrenadeManager>().jiutong = Resources.Load<GameObject>("BossPrefabs/Jiutong");
        Add<BeiKenShowManager>("BeiKen");
        GameObject crate = Obj("PopupCrate", root);
        Add<AudioSource>(crate);
        Add<PopupCrate>(crate, c => { c.nonExplodeRenderer = Add<MeshRenderer>(crate); c.exploder = Add<ModelExploder>("CratePieces", crate); });
    }
}
