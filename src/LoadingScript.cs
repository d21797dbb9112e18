/*
 * Runs the tap-to-start screen. Start waits one second, shows the prompt and enables taps, unless
 * a Menu instance already exists; Tapped then plays a click sound and loads the level-select
 * scene. Display toggles the loading panel only after a tap has set continueLoading, so earlier
 * calls have no effect.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This is the main loading script, it still has some old functionality that's not being called anymore.
/// It is responsible for the initial loading input (tap to start game).
/// </summary>

public class LoadingScript:Singleton<LoadingScript>
{
    
	public LoadingPanel loadingPanel;
    
    public UILabel tapToContinue;
    public TweenScale tapTween;

    public bool continueLoading = false;
    bool pullAlreadyShownOnStart = false;

    public Dialog quitDialog;
    public GameObject obj;
    public bool startSplashActive = true;
    bool beCanTouched = false;


    void Awake()
    {
        
        // A LoadingScript that already exists is told to show its loading display before this one
        // runs its own singleton check.
        if (null != Singleton<LoadingScript>.GetInstance)
        {
            Singleton<LoadingScript>.GetInstance.Display(true);
        }
        if(SingletonFailure ()){
			return;
		} 
	}


    public void Tapped()
    {
        // Taps are ignored until beCanTouched is set, which Start does after its one-second delay.
        if (!beCanTouched)
        {
            return;
        }
        continueLoading = true;

        startSplashActive = false;

        if ((SoundManager.instance) != null)
        {
            //播放音效
            SoundManager.instance.PlaySoundFromResources("Sounds/GUI/SndGUI_select", true, 1, false);
        }
        //开启游戏
        Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_LevelSelect);
    }

    IEnumerator Start()
    {
        //判断菜单实例是否存在
        if (null != Menu.instance)
        {
            // When a menu already exists, taps are never enabled here.
            yield break;
        }

        //等待一秒之后对主界面做开关
        yield return new WaitForSeconds(1f);

        tapToContinue.text = "点击开始游戏";

        tapTween.Play(true);
        //设置界面可触碰设置
        beCanTouched = true;
    }

    public void RunAds(bool useAdsStyle = true)
    {

    }

    public void Display(bool enabled)
    {
        if (continueLoading)
        {
            this.loadingPanel.gameObject.SetActive(enabled);
            //取消loading界面
            LoadSplash(enabled);
            //设置游戏可触碰
            beCanTouched = true;
        }
    }

    /// <summary>
    /// Only writes the requested state to the log.
    /// </summary>
    public void LoadSplash(bool enabled)
    {
        Debug.Log ("LoadingScript.LoadSplash ( " + enabled + ")");
    }

    public bool IsStartSplashActive()
    {
        return startSplashActive;
    }
    void Update()
    {
    }

}
