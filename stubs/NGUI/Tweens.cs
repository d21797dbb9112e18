// Stand-in for NGUI's tweens (IgnoreTimeScale, UITweener, TweenPosition/Scale/Alpha/Color/Rotation, UIPlayTween): values move over time in Update and report when done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    protected float UpdateRealTimeDelta()
    {
        return Time.realDeltaTime;
    }
}

/// <summary>
/// Each tween plays once and stops by disabling itself; NGUI's tweener also has a play style (loop,
/// ping-pong), a start delay and an animation curve, none of which exist here.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public Method method = Method.Linear;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor;
    float mDirection = 1f;

    protected void Update()
    {
        float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
        mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
        if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            Sample(mFactor);
        }
    }

    protected void Sample(float factor)
    {
        float f = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f);
                break;
            case Method.EaseOut:
                f = Mathf.Sin(f * Mathf.PI * 0.5f);
                break;
            case Method.EaseInOut:
                f = 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
                break;
            case Method.BounceIn:
                f = 1f - Bounce(1f - f);
                break;
            case Method.BounceOut:
                f = Bounce(f);
                break;
        }
        OnUpdate(f);
    }

    // A ball dropped from 1 to 0 that bounces three times with shrinking height, as a 0..1 curve.
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f)
        {
            return k * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float f);

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void Play()
    {
        Play(true);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.enabled = true;
        return comp;
    }

    // Ends a zero-length tween at once, as its first frame would.
    protected static T Finish<T>(T comp) where T : UITweener
    {
        if (comp.duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

// TweenPosition and TweenScale: a Vector3 of the transform moves from one value to the other.
public abstract class TweenVector3 : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public abstract Vector3 value { get; set; }

    protected override void OnUpdate(float f)
    {
        value = from * (1f - f) + to * f;
    }

    protected static T Begin<T>(GameObject go, float duration, Vector3 target) where T : TweenVector3
    {
        T comp = Begin<T>(go, duration);
        comp.from = comp.value;
        comp.to = target;
        return Finish(comp);
    }
}

public class TweenPosition : TweenVector3
{
    public override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin<TweenPosition>(go, duration, pos);
    }
}

public class TweenScale : TweenVector3
{
    public TweenScale()
    {
        from = to = Vector3.one;
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, scale);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f);
    }
}

/// <summary>
/// Only a UIWidget on this object takes the colour here; NGUI's version can also colour a Light or
/// a renderer's material.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            w.color = Color.Lerp(from, to, f);
        }
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // The widget on this object, else a panel here, else every widget below.
    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                return w.alpha;
            }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null)
            {
                return p.alpha;
            }
            w = GetComponentInChildren<UIWidget>();
            return w != null ? w.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            UIPanel p = GetComponent<UIPanel>();
            if (w != null)
            {
                w.alpha = value;
            }
            else if (p != null)
            {
                p.alpha = value;
            }
            else
            {
                foreach (UIWidget child in GetComponentsInChildren<UIWidget>(true))
                {
                    child.alpha = value;
                }
            }
        }
    }

    protected override void OnUpdate(float f)
    {
        value = from + (to - from) * f;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return Finish(comp);
    }
}

/// <summary>
/// Only a click triggers here, always forward; NGUI's version also offers hover, press and other
/// triggers, a chosen play direction and tweens on children.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    public enum Trigger { None, OnClick }

    public GameObject tweenTarget;
    public int tweenGroup;
    public bool resetOnPlay;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            Play(true);
        }
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy) return;
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup)
            {
                continue;
            }
            tw.Play(forward);
            if (resetOnPlay)
            {
                tw.ResetToBeginning();
            }
        }
    }
}
