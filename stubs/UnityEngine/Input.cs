// Stand-in for Unity's engine: Input, whose keys, mouse and touches are set by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static List<Touch> nextTouches = new List<Touch>();
        static Touch[] frameTouches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        // Host: key (or KeyCode.Mouse0..2) state from the next frame on; GetKeyDown is true for one frame
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) next.Add(key);
            else next.Remove(key);
        }
        public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }
        // A pointer's finger: held in this frame already, and from the next frame on
        internal static void HoldNow(KeyCode key, bool isDown)
        {
            SetKey(key, isDown);
            if (isDown) held.Add(key);
            else held.Remove(key);
        }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        // Host: a touch seen in the next frame only
        public static void SetTouch(Touch touch) { nextTouches.Add(touch); }

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(next.Except(held));
            up = new HashSet<KeyCode>(held.Except(next));
            held = new HashSet<KeyCode>(next);
            frameTouches = nextTouches.ToArray();
            nextTouches.Clear();
        }

        internal static void Reset()
        {
            next.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            nextTouches.Clear();
            frameTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
