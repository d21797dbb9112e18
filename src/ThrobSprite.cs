/*
 * Pulses a widget by playing forward every UITweener on the object, with any scale tween set to
 * grow from the starting scale to 1.4 times that scale; the scale is restored when a tween
 * finishes.
 */
using UnityEngine;

public class ThrobSprite : MonoBehaviour
{
	
	public bool disableWhenNotThrobbing = false;
	private UITweener[] tweens;
	private UIWidget sprite;
	private Vector3 startSize;
	
	/// <summary>
	/// Tweens stay disabled until DoThrob, and each reports completion to DoneThrob on this object;
	/// with disableWhenNotThrobbing set, the widget stays hidden between throbs.
	/// </summary>
	void Awake ()
	{
		startSize = transform.localScale;
		tweens = GetComponents<UITweener>();
		sprite = GetComponent<UIWidget>();
		if (disableWhenNotThrobbing)
		{
			sprite.enabled = false;
		}
		foreach(UITweener t in tweens)
		{
			t.eventReceiver = gameObject;
			t.callWhenFinished = "DoneThrob";
			t.enabled = false;
			
			if (t is TweenScale)
			{
				((TweenScale)t).from = startSize;
				((TweenScale)t).to = startSize * 1.4f;
			}
		}
	}
	
	/// <summary>
	/// speed becomes each tween's duration in seconds.
	/// </summary>
	public void DoThrob (float dur = 3, float speed = 0.5f)
	{
		sprite.enabled = true;
		foreach(UITweener t in tweens)
		{
			t.duration = speed;
			t.Play(true);
		}
	}
	
	
	public void DoneThrob ()
	{
		if (sprite.enabled && disableWhenNotThrobbing)
		{
			sprite.enabled = false;
		}
		transform.localScale = startSize;
	}
	
}
