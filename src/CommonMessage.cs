/*
 * Shows a short on-screen message. A static entry point forwards the text to the one live
 * instance. That instance sets the label, makes the label and background fully opaque, and replays
 * the attached tween from its start. The instance registers itself in Start and clears itself in
 * OnDestroy, so a message sent before Start or after destruction is only logged as an error. A
 * coroutine helper can also drive an animation clip on real time, so the clip keeps running while
 * the game's time scale is changed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

class CommonMessage : MonoBehaviour
{
	public static CommonMessage m_instance;
	public UILabel lblMessage;
	public UISprite spriMessageBg;
	public Animation animation;
	private UIPlayTween myPlayTween;
	
	private string animationName = "messageShowAnimation";
	void Start()
	{
	    m_instance = this;
        myPlayTween = GetComponent<UIPlayTween>();
    }

	private void Show(string msg)
	{
		lblMessage.text = msg;	
		lblMessage.alpha=1f;
		spriMessageBg.alpha=1f;
		myPlayTween.resetOnPlay = true;
		myPlayTween.Play(true);
	}
	
	private IEnumerator ShowTweenAlpha()
	{
		// Holds full opacity for one second, then fades the label and background to zero over half
		// a second on unscaled time.
		yield return new WaitForSeconds(1);
		TweenAlpha ta = TweenAlpha.Begin(lblMessage.gameObject,0.5f,0.0f);
		ta.ignoreTimeScale = true;
		TweenAlpha.Begin(spriMessageBg.gameObject,0.5f,0.0f).ignoreTimeScale = true;
	}
	
	private static IEnumerator Play(Animation animation, string clipName, bool useTimeScale, Action onComplete)
	{
		if (!useTimeScale)
		{
			var _currState = animation[clipName];
	        bool isPlaying = true;
	        var _startTime = 0f;
	        var _progressTime = 0f;
	        var _timeAtLastFrame = 0f;
	        var _timeAtCurrentFrame = 0f;
	        float deltaTime = 0f;
	 
	        animation.Play(clipName);
	        _timeAtLastFrame = Time.realtimeSinceStartup;
	        while (isPlaying)
			{
	            _timeAtCurrentFrame = Time.realtimeSinceStartup;
	            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
	            _timeAtLastFrame = _timeAtCurrentFrame;
	 
	            _progressTime += deltaTime;
	            // Progress is counted in real seconds played; for example, 0.3 s into a 1.2 s clip
	            // samples normalizedTime 0.25.
	            _currState.normalizedTime = _progressTime / _currState.length;
	            animation.Sample();
	 
	            if (_progressTime >= _currState.length) 
				{						
	                if (_currState.wrapMode != WrapMode.Loop)
					{
	                    isPlaying = false;
	                }
					else
					{
	                    _progressTime = 0.0f;
	                }
	            }
	 
	            yield return new WaitForEndOfFrame();
	        }

			yield return null;
			if (onComplete != null)
			{
				onComplete();
			}
		}
		else
		{
			animation.Play(clipName);
	    }		
	}
	void OnDestroy()
	{
		m_instance = null;
	}
	
	public static void ShowMessage(string msg)
	{
		 if (m_instance != null)
		 	m_instance.Show(msg);
		 else
		 	Debug.LogError("CommonMessage is null");
	}
}
