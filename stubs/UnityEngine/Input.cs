// Stand-in for Unity's Input: touches, the mouse and keys come from the start program's typed commands, one queued state a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Feeds Input from queued frames, one per frame; unlike Unity, TouchPhase here has no
    /// Stationary phase.
    /// </summary>
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public enum KeyCode { None, Escape, S }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        class FrameInput
        {
            public TouchPhase? phase;
            public Vector2 position;
            public KeyCode key;
        }

        static Queue<FrameInput> queued = new Queue<FrameInput>();
        static FrameInput current = new FrameInput();

        /// <summary>Queues one frame of a single finger (also the left mouse button) at a screen point.</summary>
        public static void QueueTouch(TouchPhase phase, Vector2 position) { queued.Enqueue(new FrameInput { phase = phase, position = position }); }

        /// <summary>Queues one frame with the key held down.</summary>
        public static void QueueKey(KeyCode key) { queued.Enqueue(new FrameInput { key = key }); }

        public static bool HasQueued { get { return queued.Count > 0; } }

        internal static void BeginFrame()
        {
            current = queued.Count > 0 ? queued.Dequeue() : new FrameInput();
            if (current.phase.HasValue) mousePosition = current.position;
        }

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// At most one touch a frame, where Unity reports every finger.
        /// </summary>
        public static int touchCount { get { return current.phase.HasValue ? 1 : 0; } }

        public static Touch[] touches { get { return current.phase.HasValue ? new[] { GetTouch(0) } : new Touch[0]; } }

        public static Touch GetTouch(int index)
        {
            if (!current.phase.HasValue || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch
            {
                fingerId = 0,
                position = current.position,
                phase = current.phase.Value
            };
        }

        /// <summary>
        /// Other mouse buttons always give false here; Unity reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.phase == TouchPhase.Ended; }

        public static bool GetKey(KeyCode key) { return key != KeyCode.None && current.key == key; }
    }
}
