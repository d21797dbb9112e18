// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip, AnimationEvent): named clips play over scaled time by their length and wrap mode, crossfade and blend by weight, and send their events as messages to the GameObject when playback passes them; no poses are computed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public enum AnimationBlendMode { Blend = 0 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// A settable length, one second unless set; in Unity a clip's length is read-only and
        /// follows from its keyframes.
        /// </summary>
        public float length = 1f;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt)
        {
            var list = new List<AnimationEvent>(events) { evt };
            list.Sort((a, b) => a.time.CompareTo(b.time));
            events = list.ToArray();
        }
    }

    [Serializable]
    public class AnimationState
    {
        internal float fadeTarget, fadeRate;
        internal List<Transform> mixingTransforms = new List<Transform>();

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            set { time = value * length; }
        }

        /// <summary>
        /// Only keeps the transform: the recursive flag is ignored and the list changes nothing,
        /// whereas in Unity a mixing transform limits the state to that transform, and with
        /// recursive to its children too.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }
    }

    public class Animation : Behaviour, IEnumerable, IEngineTick
    {
        List<AnimationState> states = new List<AnimationState>();
        bool autoPlayDone;

        public AnimationClip clip { get; set; }

        public AnimationState this[string name] { get { return Find(name); } }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in states) if (s.name == name) return s;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = Find(newName);
            if (old != null) states.Remove(old);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        public bool Play()
        {
            if (clip == null) return false;
            foreach (AnimationState s in states) if (s.clip == clip) return Play(s.name);
            return false;
        }

        /// <summary>Plays at once, stopping the others; a clip that is already playing goes on from where it is.</summary>
        public bool Play(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null) return false;
            foreach (AnimationState o in states)
                if (o != s) Halt(o);
            Begin(s);
            s.weight = 1f;
            s.fadeRate = 0f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            AnimationState s = Find(animation);
            if (s == null) return;
            foreach (AnimationState o in states)
                if (o != s && o.enabled) FadeTo(o, 0f, fadeLength);
            Begin(s);
            FadeTo(s, 1f, fadeLength);
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState s = Find(animation);
            if (s == null) return;
            Begin(s);
            FadeTo(s, targetWeight, fadeLength);
        }

        public void Stop() { foreach (AnimationState s in states) Halt(s); }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null) Halt(s);
        }

        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

        /// <summary>Would pose the model at the states' current times; there is no pose to compute here.</summary>
        public void Sample() { }

        static void Begin(AnimationState s)
        {
            if (s.enabled) return;
            s.enabled = true;
            s.time = 0f;
            s.weight = 0f;
        }

        static void Halt(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.weight = 0f;
            s.fadeRate = 0f;
        }

        static void FadeTo(AnimationState s, float target, float fadeLength)
        {
            s.fadeTarget = target;
            s.fadeRate = fadeLength > 0f ? Math.Abs(target - s.weight) / fadeLength : 0f;
            if (s.fadeRate > 0f) return;
            s.weight = target;
            if (target <= 0f) Halt(s);
        }

        static WrapMode Mode(AnimationState s)
        {
            return s.wrapMode != WrapMode.Default ? s.wrapMode : WrapMode.Once;
        }

        void IEngineTick.EngineTick()
        {
            // There is no playAutomatically switch: the default clip is started on the first tick,
            // after LateUpdate, unless something already plays; in Unity a script can turn that
            // off.
            if (!autoPlayDone)
            {
                autoPlayDone = true;
                if (!isPlaying) Play();
            }
            float dt = Time.deltaTime;
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled) continue;
                if (s.fadeRate > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeRate * dt);
                    if (s.weight == s.fadeTarget)
                    {
                        s.fadeRate = 0f;
                        if (s.fadeTarget <= 0f) { Halt(s); continue; }
                    }
                }
                Advance(s, dt * s.speed);
            }
        }

        void Advance(AnimationState s, float step)
        {
            float from = s.time, to = from + step, len = s.length;
            s.time = to;
            if (step <= 0f) return;
            WrapMode mode = Mode(s);
            if (mode == WrapMode.Loop)
            {
                if (len <= 0f || step > len * 100f) return;
                for (int k = (int)Math.Floor(from / len); k * len < to; k++)
                {
                    float start = k * len, a = Math.Max(from, start), b = Math.Min(to, start + len);
                    if (b > a) Fire(s, a - start, b - start, b >= start + len);
                }
                return;
            }
            if (from < len) Fire(s, from, Math.Min(to, len), to >= len);
            if (to < len || !s.enabled) return;
            if (mode == WrapMode.ClampForever) s.time = len;
            else Halt(s);
        }

        void Fire(AnimationState s, float from, float to, bool throughEnd)
        {
            if (s.clip == null) return;
            foreach (AnimationEvent e in s.clip.events)
            {
                if (e.time < from || e.time > to || (e.time == to && !throughEnd)) continue;
                // The event's parameter is never passed and a missing receiver stays silent, while
                // Unity passes the event's parameter and reports an event with no receiver as an
                // error.
                gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
