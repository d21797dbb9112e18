/*
 * Tweens a panel in by playing forward every UITweener on this object and its children, or out by
 * playing them backward. EnableAnchors is called with false before each tween, and with true from
 * TweenInFinished.
 */
using UnityEngine;

public class TweenWithAnchors : MonoBehaviour
{
	public UIAnchor[] childAnchors;

	public bool startAnchorsDisabled = true;
	
	private UITweener[] tweens;
	private TweenPosition positionTween;
	
	/// <summary>
	/// When anchors start disabled, the object is placed at the position tween's starting point
	/// before the first DoTweenIn.
	/// </summary>
	void Awake ()
	{
		tweens = GetComponentsInChildren<UITweener>();
		positionTween = GetComponent<TweenPosition>();
		if (startAnchorsDisabled)
		{
			EnableAnchors(false);
			if (positionTween != null)
			{
				transform.localPosition = positionTween.from;
			}
		}
	}

	void EnableAnchors (bool anchorsEnabled)
	{
		foreach (UIAnchor anchor in childAnchors)
		{
		}
	}

	void TweenInFinished ()
	{
		EnableAnchors(true);
	}
	
	public void DoTweenIn ()
	{
		EnableAnchors(false);
		foreach (UITweener t in tweens)
		{
			t.Play(true);
		}
	}
	
	public void DoTweenOut ()
	{
		EnableAnchors(false);
		foreach (UITweener t in tweens)
		{
			t.Play(false);
		}
	}
	
}
