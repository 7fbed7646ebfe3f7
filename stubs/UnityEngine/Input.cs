// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode (state set by the host, edges per frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<object> held = new HashSet<object>();
        static readonly HashSet<object> pendingDown = new HashSet<object>(), pendingUp = new HashSet<object>();
        static HashSet<object> down = new HashSet<object>(), up = new HashSet<object>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        public static bool GetMouseButton(int button) { return held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Every axis name gives 0 here, even a name that Unity would reject with an
        /// ArgumentException because no such axis is set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; } // no wheel or stick here

        // ---- host setters (take effect from the next Engine.Frame) ----
        public static void SetTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetMouseButton(int button, bool pressed) { Set(button, pressed); }
        public static void SetKey(KeyCode key, bool pressed) { Set(key, pressed); }

        static void Set(object k, bool pressed)
        {
            if (pressed && held.Add(k)) pendingDown.Add(k);
            if (!pressed && held.Remove(k)) pendingUp.Add(k);
        }

        internal static void NextFrame()
        {
            down = new HashSet<object>(pendingDown);
            up = new HashSet<object>(pendingUp);
            pendingDown.Clear();
            pendingUp.Clear();
        }

        internal static void Reset()
        {
            _touches = new Touch[0];
            held.Clear(); pendingDown.Clear(); pendingUp.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
