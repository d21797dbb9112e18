// How each scene is built: the objects and inspector fields that the scene's scripts use.
using UnityEngine;
using static Build;

public static class TitleScene
{
    /// <summary>The title: the managers that live on through every scene, and the tap-to-start prompt.</summary>
    public static void Build()
    {
        Add<GameInitManager>("GameInitManager");
        Add<DataEyeIns>("DataEyeIns");
        Add<DataLogSDK>("DataLogSDK");
        Add<FetchPrices>("FetchPrices");
        Add<SceneManager>("SceneManager");
        Add<LevelTaskHolder>("LevelTaskHolder");
        Add<InventoryManager>(Add<VersusStoreManager>("StoreManager").gameObject);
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
}
