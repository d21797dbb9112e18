using System.Collections;
using UnityEngine;

/// <summary>
/// Floating HUD text (coins, XP, messages): shows a string, plays its tweens and hides again after
/// its lifetime. Hud keeps a pool of them per PopupType.
/// </summary>
public class HudPopup : MonoBehaviour
{
	public enum PopupType
	{
		Coin,
		BigCoin,
		CoinWorld,
		XP,
		Text
	}

	public PopupType myType;
	public UILabel label;

	UIWidget[] widgets;
	UITweener[] tweens;
	TweenPosition tweenPos;
	Vector3 tweenMove;

	void Awake()
	{
		widgets = GetComponentsInChildren<UIWidget>();
		tweens = GetComponentsInChildren<UITweener>();
		tweenPos = GetComponent<TweenPosition>();
		if (tweenPos != null)
		{
			tweenMove = tweenPos.to - tweenPos.from;
		}
		SetVisible(false);
	}

	/// <summary>
	/// Plays the popup where it stands; returns its lifetime, the longest tween.
	/// </summary>
	public float PlayTweensFixedX(string s)
	{
		float lifetime = 0f;
		foreach (UITweener tween in tweens)
		{
			lifetime = Mathf.Max(lifetime, tween.duration);
		}
		Begin(s, lifetime, true);
		return lifetime;
	}

	/// <summary>
	/// Shows s at pos (a world position, or a local HUD one when localPos) for duration seconds,
	/// moving by its position tween from there.
	/// </summary>
	public void Show(Vector3 pos, string s, float duration, bool localPos)
	{
		PlaceAt(pos, localPos);
		if (tweenPos != null)
		{
			tweenPos.from = transform.localPosition;
			tweenPos.to = transform.localPosition + tweenMove;
		}
		Begin(s, duration, true);
	}

	/// <summary>
	/// Shows s standing still at the world position pos for duration seconds.
	/// </summary>
	public void ShowTapMe(Vector3 pos, string s, float duration)
	{
		PlaceAt(pos, false);
		Begin(s, duration, false);
	}

	void PlaceAt(Vector3 pos, bool localPos)
	{
		if (!localPos && GameController.instance != null && Hud.instance != null)
		{
			transform.position = Hud.instance.hudCamera.ViewportToWorldPoint(GameController.instance.mainGameCamera.WorldToViewportPoint(pos));
			pos = transform.localPosition;
		}
		pos.z = 0f;
		transform.localPosition = pos;
	}

	void Begin(string s, float lifetime, bool playTweens)
	{
		StopCoroutine("Hide");
		if (label != null)
		{
			label.text = s;
		}
		SetVisible(true);
		if (playTweens)
		{
			foreach (UITweener tween in tweens)
			{
				tween.ResetToBeginning();
				tween.Play(true);
			}
		}
		StartCoroutine("Hide", lifetime);
	}

	IEnumerator Hide(float lifetime)
	{
		yield return new WaitForSeconds(lifetime);
		SetVisible(false);
	}

	void SetVisible(bool visible)
	{
		foreach (UIWidget widget in widgets)
		{
			widget.enabled = visible;
		}
	}
}
