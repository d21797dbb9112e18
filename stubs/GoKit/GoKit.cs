// Stand-in for GoKit (Go, Tween, TweenChain, TweenConfig, Transform tween extensions): tweens of transform properties advanced each frame by a hidden runner.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractTween
{
    public float duration;
    public bool isReversed;
    internal float elapsed;
    internal bool running;

    public void play()
    {
        running = true;
        GoTweenRunner.Add(this);
    }

    public void pause()
    {
        running = false;
    }

    public void playBackwards()
    {
        isReversed = true;
        play();
    }

    internal bool Step(float dt)
    {
        elapsed = Mathf.Clamp(elapsed + (isReversed ? -dt : dt), 0f, duration);
        Apply(elapsed);
        if (isReversed ? elapsed <= 0f : elapsed >= duration)
        {
            running = false;
        }
        return running;
    }

    internal abstract void Apply(float t);
    internal abstract bool IsAlive();
}

/// <summary>
/// Only these three properties are recorded; GoKit's config also carries ease type, delay and
/// iteration settings, which this stub lacks, so every tween here runs once at a steady rate.
/// </summary>
public class TweenConfig
{
    internal enum Prop { LocalPosition, LocalEulerAngles, LocalRotation }
    internal readonly List<(Prop prop, Vector3 end, bool relative)> props = new List<(Prop, Vector3, bool)>();

    public TweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        props.Add((Prop.LocalPosition, endValue, isRelative));
        return this;
    }

    public TweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
    {
        props.Add((Prop.LocalEulerAngles, endValue, isRelative));
        return this;
    }

    public TweenConfig localRotation(Vector3 endValue, bool isRelative = false)
    {
        props.Add((Prop.LocalRotation, endValue, isRelative));
        return this;
    }
}

public class Tween : AbstractTween
{
    readonly object target;
    readonly TweenConfig config;
    Vector3[] from, to;
    Quaternion[] qFrom, qTo;

    public Tween(object target, float duration, TweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    internal override bool IsAlive()
    {
        return target is UnityEngine.Object o ? o != null : target != null;
    }

    void Begin(Transform tr)
    {
        int n = config.props.Count;
        from = new Vector3[n];
        to = new Vector3[n];
        qFrom = new Quaternion[n];
        qTo = new Quaternion[n];
        for (int i = 0; i < n; i++)
        {
            var (prop, end, relative) = config.props[i];
            if (prop == TweenConfig.Prop.LocalPosition)
            {
                from[i] = tr.localPosition;
                to[i] = relative ? from[i] + end : end;
            }
            else if (prop == TweenConfig.Prop.LocalEulerAngles)
            {
                Vector3 f = tr.localEulerAngles;
                from[i] = f;
                to[i] = relative ? f + end : f + new Vector3(Mathf.DeltaAngle(f.x, end.x), Mathf.DeltaAngle(f.y, end.y), Mathf.DeltaAngle(f.z, end.z));
            }
            else
            {
                qFrom[i] = tr.localRotation;
                qTo[i] = relative ? qFrom[i] * Quaternion.Euler(end) : Quaternion.Euler(end);
            }
        }
    }

    internal override void Apply(float t)
    {
        Transform tr = target as Transform;
        if (tr == null)
        {
            return;
        }
        if (from == null)
        {
            Begin(tr);
        }
        float k = duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
        for (int i = 0; i < from.Length; i++)
        {
            var (prop, end, relative) = config.props[i];
            if (prop == TweenConfig.Prop.LocalRotation)
            {
                tr.localRotation = k >= 1f ? qTo[i] : Quaternion.Slerp(qFrom[i], qTo[i], k);
                continue;
            }
            Vector3 v = k >= 1f ? (relative ? to[i] : end) : from[i] + (to[i] - from[i]) * k;
            if (prop == TweenConfig.Prop.LocalPosition)
            {
                tr.localPosition = v;
            }
            else
            {
                tr.localEulerAngles = v;
            }
        }
    }
}

public class TweenChain : AbstractTween
{
    readonly List<AbstractTween> items = new List<AbstractTween>();
    readonly List<float> starts = new List<float>();

    public TweenChain append(AbstractTween tween)
    {
        tween.running = false;
        items.Add(tween);
        starts.Add(duration);
        duration += tween.duration;
        return this;
    }

    internal override bool IsAlive()
    {
        foreach (AbstractTween t in items)
        {
            if (t.IsAlive())
            {
                return true;
            }
        }
        return false;
    }

    internal override void Apply(float t)
    {
        int n = items.Count;
        for (int j = 0; j < n; j++)
        {
            int i = isReversed ? n - 1 - j : j;
            AbstractTween item = items[i];
            float local = Mathf.Clamp(t - starts[i], 0f, item.duration);
            if (local != item.elapsed)
            {
                item.isReversed = isReversed;
                item.elapsed = local;
                item.Apply(local);
            }
        }
    }
}

public static class Go
{
    public static Tween to(object target, float duration, TweenConfig config)
    {
        Tween tween = new Tween(target, duration, config);
        tween.play();
        return tween;
    }
}

public static class GoKitTweenExtensions
{
    public static Tween localEularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new TweenConfig().localEulerAngles(endValue, isRelative));
    }

    public static Tween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new TweenConfig().localPosition(endValue, isRelative));
    }
}

internal class GoTweenRunner : MonoBehaviour
{
    static GoTweenRunner instance;
    readonly List<AbstractTween> tweens = new List<AbstractTween>();

    internal static void Add(AbstractTween tween)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("GoKitTweenRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<GoTweenRunner>();
        }
        if (!instance.tweens.Contains(tween))
        {
            instance.tweens.Add(tween);
        }
    }

    void Update()
    {
        float dt = Time.deltaTime;
        foreach (AbstractTween tween in tweens.ToArray())
        {
            if (!tween.running || !tween.IsAlive() || !tween.Step(dt))
            {
                tweens.Remove(tween);
            }
        }
    }
}
