// Stand-in for Unity's engine (UnityEngine): Input. No device: the read members return what tests and drivers set through the
// stand-in-only setters SetKey, SetMousePosition and SetTouches. Values stay until set again; GetKeyDown compares with the keys
// held at the end of the previous frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static bool anyKey => s_Keys.Count > 0;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);

        /// <summary>Stand-in only: holds (true) or releases (false) a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_Keys.Add(key);
            else s_Keys.Remove(key);
        }

        /// <summary>Stand-in only: pixels, origin bottom-left.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Stand-in only: the touches of the coming frames (phases as given); none clears them.</summary>
        public static void SetTouches(params Touch[] touches) => s_Touches = (Touch[])touches.Clone();

        internal static void EndFrame()
        {
            s_PrevKeys.Clear();
            s_PrevKeys.UnionWith(s_Keys);
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_PrevKeys.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
