// Stand-in for iTween: a component added to the target that moves or rotates its transform over time along an ease curve.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only two ease curves exist in this stub, unlike iTween, which offers many more.
    /// </summary>
    public enum EaseType { easeInOutCubic, easeOutExpo }

    enum Kind { Move, Rotate }

    Kind kind;
    bool by, isLocal, started, stopped;
    Vector3 value, from, to;
    float time, elapsed;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, false, (Vector3)args["position"], args);
    }

    public static void MoveBy(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Move, true, amount, Hash("time", time));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Launch(target, Kind.Rotate, false, rotation, Hash("time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, false, (Vector3)args["rotation"], args);
    }

    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.Rotate, true, amount * 360f, Hash("time", time));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Halt();
        }
    }

    /// <summary>
    /// Only time, easetype, islocal, position and rotation are read from the hash. Keys such as
    /// delay, looptype or oncomplete are ignored here, unlike iTween, which honours them.
    /// </summary>
    static void Launch(GameObject target, Kind kind, bool by, Vector3 value, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.kind == kind)
            {
                old.Halt();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.by = by;
        tween.value = value;
        tween.time = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
        tween.isLocal = by || (args["islocal"] is bool local && local);
    }

    void Halt()
    {
        if (!stopped)
        {
            stopped = true;
            enabled = false;
            Destroy(this);
        }
    }

    Vector3 Current
    {
        get
        {
            Transform tr = transform;
            if (kind == Kind.Move)
            {
                return isLocal ? tr.localPosition : tr.position;
            }
            return isLocal ? tr.localEulerAngles : tr.eulerAngles;
        }
        set
        {
            Transform tr = transform;
            if (kind == Kind.Move)
            {
                if (isLocal) tr.localPosition = value; else tr.position = value;
            }
            else
            {
                if (isLocal) tr.localEulerAngles = value; else tr.eulerAngles = value;
            }
        }
    }

    static float Ease(EaseType type, float t)
    {
        if (type == EaseType.easeInOutCubic)
            return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
        return 1f - Mathf.Pow(2f, -10f * t);
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        if (!started)
        {
            started = true;
            from = Current;
            if (kind == Kind.Move)
            {
                to = by ? from + transform.localRotation * value : value;
            }
            else
            {
                to = by ? from + value : from + new Vector3(Mathf.DeltaAngle(from.x, value.x), Mathf.DeltaAngle(from.y, value.y), Mathf.DeltaAngle(from.z, value.z));
            }
        }
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            Current = by ? to : value;
            Halt();
            return;
        }
        Current = from + (to - from) * Ease(ease, elapsed / time);
    }
}
