/*
 * Plays an intro slideshow while game time is stopped. The slides in lstItem fade in one at a
 * time, and after each fade-in a wait of duriation seconds of real time passes before the next.
 * Tweens ignore the time scale and Update measures with realtimeSinceStartup, because timeScale is
 * 0 throughout. When the slides run out, FinishAnimation restores sound if it was on, sets
 * timeScale back to 1, destroys topParent and clears the static showing flag that Menu.PlayClicked
 * checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpeningAnimation : MonoBehaviour
{

    public GameObject topParent;
    public List<OpeningAnimationItem> lstItem;
    public GameObject btnStart;
    public float duriation = 2.0f;

    private int m_currentShowIndex = -1;
    private bool beShowing = false;
    /// <summary>
    /// Real time when the last fade finished. It starts at 0, so the first ShowNext waits until
    /// duriation seconds after startup.
    /// </summary>
    private float fomerTime = 0;

	private bool beSoundOpen = false;
	public static bool showing = false;
	
	void Update()
	{
		// beShowing blocks this while a fade is running and after the animation has finished.
		if (!beShowing && Time.realtimeSinceStartup - fomerTime > duriation)
		{
			beShowing = true;
			ShowNext();
		}
	}
	
    void Awake()
    {
        // Starts at index 1: the first slide keeps its alpha, and every later slide starts
        // transparent.
        for (int i = 1; i < lstItem.Count; i++)
        {
            UISprite comp = lstItem[i].gameObject.GetComponent<UISprite>();
            comp.alpha = 0;
        }
        NGUITools.SetActive(btnStart, false);
        UIEventListener.Get(btnStart).onClick = OnClickStart;
        Time.timeScale = 0;
        this.m_currentShowIndex = -1;
        this.beShowing = false;
        OpeningAnimation.showing = true;
		// A missing sound manager throws here and is swallowed, muting nothing; the other sound
		// owners are muted where they are present.
		try
		{
			beSoundOpen = SoundManager.instance.SoundEnabled();
			SoundManager.instance.SetSoundEnabled (false);
			if (EnemyManager.instance != null)
				EnemyManager.instance.EnableSounds(false);
			if (Truck.instance != null)
				Truck.instance.EnableSounds(false);
			if (GrenadeManager.instance != null)
				GrenadeManager.instance.EnableSounds(false);
			if (ElectricFence.instance != null)
				ElectricFence.instance.EnableSounds(false);
		}
		catch (Exception)
		{
			
		}
    }

    /// <summary>
    /// Restarts from the first slide with every slide transparent.
    /// </summary>
    void OnClickStart(GameObject go)
    {
        foreach (OpeningAnimationItem item in lstItem)
        {
            UISprite comp = item.gameObject.GetComponent<UISprite>();
            comp.alpha = 0;
        }
        this.m_currentShowIndex = -1;
        ShowNext();
        NGUITools.SetActive(btnStart, false);
    }

    void Start()
    {

    }

    void ShowNext()
    {

        float timeToShowPre = 1;
        OpeningAnimationItem preItem = null;
        // On the first step there is no previous slide, so nothing fades out.
        if (m_currentShowIndex >= 0)
        {
            preItem = lstItem[m_currentShowIndex];
            timeToShowPre = preItem.showTime;
        }
        m_currentShowIndex++;
        if (m_currentShowIndex >= lstItem.Count)
        {
            FinishAnimation();
        }
        else
        {
            int index = m_currentShowIndex;


            if (index > 0)
            {
                TweenAlpha TA = TweenAlpha.Begin(preItem.gameObject, duriation, 0);
                TA.method = UITweener.Method.EaseInOut;

                TA.ignoreTimeScale = true;
            }


            OpeningAnimationItem item = lstItem[index];

            TweenAlpha TA2 = TweenAlpha.Begin(item.gameObject, duriation, 1);
            TA2.method = UITweener.Method.EaseInOut;
            // The end of the fade-in restarts the real-time wait in Update.
            EventDelegate.Add(TA2.onFinished, new EventDelegate.Callback(TweenFinish));

            TA2.ignoreTimeScale = true;
        }

    }

    void TweenFinish()
    {
        fomerTime = Time.realtimeSinceStartup;
        beShowing = false;
    }


    void FinishAnimation()
    {
		if(beSoundOpen)
		{
			SoundManager.instance.SetSoundEnabled (true);
			if (EnemyManager.instance != null)
				EnemyManager.instance.EnableSounds(true);
			if (Truck.instance != null)
				Truck.instance.EnableSounds(true);
			if (GrenadeManager.instance != null)
				GrenadeManager.instance.EnableSounds(true);
			if (ElectricFence.instance != null)
				ElectricFence.instance.EnableSounds(true);
		}
        // Keeps Update from calling ShowNext again.
        beShowing = true;
        NGUITools.SetActive(btnStart, true);
        Debug.Log("Finished");
        Time.timeScale = 1;
        Destroy(topParent);
        OpeningAnimation.showing = false;
    }
}
