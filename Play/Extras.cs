// The extra panels each scene carries: the daily login calendar, world select, tutorial, outfits, options and debug buttons.
using UnityEngine;
using static Build;

/// <summary>
/// Builds panels beyond the core HUD: LoginPanel makes a four-frame comic and a seven-day login
/// calendar that holds it; Chase adds the world picker, the options, gifting and offer-wall
/// dialogs, the tutorial steps and the next-unlock teaser. Options, gifting and the offer wall open
/// through EventDelegate handlers that call their Show when their main-menu button is clicked. Box
/// fills a dialog's title, text and buttons, and Step builds tutorial steps whose buttons can send
/// two messages in turn. Chase expects a Hud under the root and WeaponSelectDialog.Instance to be
/// set before it runs.
/// </summary>
public static class Extras
{
    /// <summary>Level select: the four-panel comic, then the seven-day login calendar over it.</summary>
    public static void LoginPanel(GameObject root)
    {
        GameObject sige = Button("SigeAnimation", root);
        SigeAnimationPanel comic = Add<SigeAnimationPanel>(sige);
        comic.frames = new GameObject[4];
        // The four frames are sprites named Sige1 to Sige4 under the comic's button.
        for (int i = 0; i < 4; i++) comic.frames[i] = Sprite("Sige" + (i + 1), sige).gameObject;

        UILoginTaskPanel login = Add<UILoginTaskPanel>("LoginTask", root);
        login.SigeInstance = comic;
        login.UILoginTaskObject = Obj("LoginTaskPanel", login.gameObject);
        for (int day = 1; day <= 7; day++)
        {
            GameObject cell = Obj("Day" + day, login.UILoginTaskObject);
            // The init callback runs inside Add, during the same loop pass, so its captured day is
            // still that cell's day (Day3Count for day 3).
            login.taskDay.Add(Add<UITask_Day>(cell, d =>
            {
                d.itemNums_label = Label("Day" + day + "Count", cell);
                d.itemIcon = Sprite("Day" + day + "Icon", cell);
                d.TickObj = Label("Day" + day + "Tick", cell, "✓").gameObject;
                Add<TweenScale>(d.TickObj, t => { t.from = Vector3.one; t.to = Vector3.one * 1.2f; t.enabled = false; });
            }));
        }
        // The close button sends CloseThisPanel to the login panel's object.
        Message("LoginTaskClose", login.UILoginTaskObject, login.gameObject, "CloseThisPanel");
    }

    /// <summary>Chase scene: the world picker, options, gifting and offer-wall panels on the main menu, the TNT tutorial,
    /// and the next-unlock teaser with its level dialog.</summary>
    public static void Chase(GameObject root, GameObject mainMenu)
    {
        GameObject world = Obj("WorldSelect", mainMenu);
        Add<WorldSelectPanel>(world, w =>
        {
            w.fadeToBlack = Add<TweenColor>(Button("FadeToBlack", world), t => t.enabled = false);
            w.loadingText = Label("WorldLoading", world);
            // Each world button is a texture on a message button that sends SelectDefault or
            // SelectEgypt to the world panel.
            w.buttonDefault = Add<UITexture>(Message("WorldDefault", world, world, "SelectDefault"));
            w.buttonEgypt = Add<UITexture>(Message("WorldEgypt", world, world, "SelectEgypt"));
            w.defaultSelectedSprite = Sprite("DefaultSelected", w.buttonDefault.gameObject);
            w.egyptSelectedSprite = Sprite("EgyptSelected", w.buttonEgypt.gameObject);
            w.unlockSprite = Sprite("EgyptLock", w.buttonEgypt.gameObject);
            w.unlockSprite2 = Sprite("EgyptLockBg", w.buttonEgypt.gameObject);
            w.unlockPrice = Label("EgyptPrice", w.buttonEgypt.gameObject);
            w.playSprite1 = Sprite("EgyptPlay", w.buttonEgypt.gameObject);
            w.playSprite2 = Sprite("EgyptPlayBg", w.buttonEgypt.gameObject);
        });

        // Options uses an ok button; its two reset buttons sit inside the options dialog.
        OptionsPanel options = Add<OptionsPanel>("OptionsPanel", root, o => Box(o, true));
        Add<ResetCoinsButton>(Button("ResetCoins", options.gameObject));
        Add<ResetUpgradesButton>(Button("ResetUpgrades", options.gameObject));
        EventDelegate.Add(Add<UIButton>(Button("Options", mainMenu)).onClick, options.Show);
        RubyGiftingPanel gifting = Add<RubyGiftingPanel>("RubyGiftingPanel", root, g => { Box(g, true); g.fbLogoutButton = Button("FbLogout", g.gameObject); });
        EventDelegate.Add(Add<UIButton>(Button("Gifting", mainMenu)).onClick, gifting.Show);
        // The offer-wall dialog is created inactive; its main-menu button calls Show.
        GameObject offer = Obj("OfferwallDialog", root, false);
        OfferwallDialog wall = Add<OfferwallDialog>(offer, o => { o.offerButton = Message("OfferButton", offer, offer, "OfferClicked"); o.videoButton = Message("VideoButton", offer, offer, "VideoClicked"); });
        Label("OfferText", offer, "免费钻石");
        Message("OfferClose", offer, offer, "CloseClicked");
        EventDelegate.Add(Add<UIButton>(Button("FreeRubies", mainMenu)).onClick, wall.Show);

        GameObject tutorial = Obj("Tutorial", root);
        Add<UITutorialPanel>(tutorial, t =>
        {
            // Step 0 sits under the tutorial object itself; steps 1 to 3 sit under this overlay,
            // which starts hidden.
            t.OtherTutorialPanel = Obj("TutorialOverlay", tutorial, false);
            t.Step0Obj = Step(tutorial, "TutorialStep0", "点这里挑选武器", "Step1Func");
            // Step 1's button first sends LeftToolBoxTapped to the Hud, then Step2Func to the
            // tutorial.
            t.Step1Obj = Step(t.OtherTutorialPanel, "TutorialStep1", "打开武器库", "Step2Func", root.GetComponentInChildren<Hud>().gameObject, "LeftToolBoxTapped");
            Sprite("Sprite", t.Step1Obj);
            Sprite("Background", t.Step1Obj);
            // WeaponSelectDialog.Instance has to be set already, or this line throws.
            t.Step2Obj = Step(t.OtherTutorialPanel, "TutorialStep2", "选择TNT炸弹", "Step3Func", WeaponSelectDialog.Instance.gameObject, "SelectClicked");
            t.Step3Obj = Step(t.OtherTutorialPanel, "TutorialStep3", "滑动屏幕扔出TNT", "StepOver");
        });

        GameObject unlock = Obj("NextUnlock", mainMenu);
        Add<NextUnlockManager>(unlock, n =>
        {
            n.myText = Label("NextUnlockText", unlock);
            n.head = Add<MeshRenderer>(Obj("Head", unlock));
            n.headLocator = Obj("HeadLocator", n.head.gameObject).transform;
            n.unlockSpecific = Obj("UnlockSpecific", unlock);
            n.unlockButton = Button("UnlockNow", unlock);
            // The input dialog uses yes and no buttons, and its label gets a collider and a
            // UIInput that writes into that same label.
            n.inputDialog = Add<InputDialog>("InputDialog", root, d => { Box(d, false); d.inputLabel = Label("InputLevel", d.gameObject); Add<BoxCollider>(d.inputLabel.gameObject); Add<UIInput>(d.inputLabel.gameObject, i => i.label = d.inputLabel); });
        });
    }

    /// <summary>A dialog's title, text and buttons; the dialogs hide themselves in Awake, so they are made active.</summary>
    static void Box(Dialog d, bool ok)
    {
        string n = d.gameObject.name;
        d.titleLabel = Label(n + "Title", d.gameObject);
        d.textLabel = Label(n + "Text", d.gameObject);
        // A dialog gets either an ok button or a yes and a no button, named after the dialog
        // object.
        if (ok) d.okButton = Button(n + "Ok", d.gameObject);
        else { d.yesButton = Button(n + "Yes", d.gameObject); d.noButton = Button(n + "No", d.gameObject); }
    }

    /// <summary>A tutorial step: its hint and a button that first does the game's own action (opening the picker, selecting), then moves the tutorial on.</summary>
    static GameObject Step(GameObject parent, string name, string hint, string next, GameObject target = null, string action = null)
    {
        GameObject step = Obj(name, parent, false);
        Label(name + "Text", step, hint);
        // The panel is the parent when it holds UITutorialPanel (already added, since this runs in
        // its init), otherwise the parent's parent, as for steps under the overlay.
        GameObject panel = parent.GetComponent<UITutorialPanel>() != null ? parent : parent.transform.parent.gameObject;
        GameObject button = Message(name + "Next", step, target ?? panel, action ?? next);
        // With a target the button carries two UIButtonMessage components, one sending the action
        // to the target and one sending the next step to the panel; without one, a single message
        // sends the next step, as Step0 sends Step1Func.
        if (target != null) Add<UIButtonMessage>(button, m => { m.target = panel; m.functionName = next; });
        return step;
    }
}
