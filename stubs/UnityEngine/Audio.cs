// Stand-in for Unity's audio (AudioSource, AudioClip): a source keeps its clip, volume, pitch and loop and reports playing while its clip's length (over real time, at its pitch) has not run out, or for ever when looping; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour, IEngineTick
    {
        bool playing, paused;
        float position;
        List<float> oneShots = new List<float>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return !paused && (playing || oneShots.Count > 0) && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts the clip from the beginning, or resumes it after Pause.</summary>
        public void Play()
        {
            if (paused)
            {
                paused = false;
                if (playing) return;
            }
            playing = clip != null;
            position = 0f;
        }

        public void Stop()
        {
            playing = paused = false;
            position = 0f;
            oneShots.Clear();
        }

        public void Pause()
        {
            if (playing || oneShots.Count > 0) paused = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && clip.length > 0f) oneShots.Add(clip.length);
        }

        void IEngineTick.EngineTick()
        {
            if (paused) return;
            float dt = Time.realDeltaTime * Math.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing) return;
            position += dt;
            float len = clip != null ? clip.length : 0f;
            if (position < len) return;
            if (loop && len > 0f) position %= len;
            else
            {
                playing = false;
                position = 0f;
            }
        }
    }
}
