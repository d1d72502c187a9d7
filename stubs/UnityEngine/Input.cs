// Stand-in for Unity's engine: Input, whose keys, mouse button and fingers on the screen are set by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        I = 105, U = 117,
        Mouse0 = 323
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
        static Touch[] frameTouches = new Touch[0];
        static Dictionary<int, Vector2> nextFingers = new Dictionary<int, Vector2>();
        static Dictionary<int, Vector2> heldFingers = new Dictionary<int, Vector2>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        // Host: key (or KeyCode.Mouse0) state from the next frame on; GetKeyDown is true for one frame
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) next.Add(key);
            else next.Remove(key);
        }
        // Host: a finger on the screen at a point (pixels from the bottom left) from the next frame
        // on, or lifted when the point is null
        public static void SetFinger(int fingerId, Vector2? position)
        {
            if (position.HasValue) nextFingers[fingerId] = position.Value;
            else nextFingers.Remove(fingerId);
        }
        // A pointer's finger: held in this frame already, and from the next frame on
        internal static void HoldNow(KeyCode key, bool isDown)
        {
            SetKey(key, isDown);
            if (isDown) held.Add(key);
            else held.Remove(key);
        }

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(next.Except(held));
            up = new HashSet<KeyCode>(held.Except(next));
            held = new HashSet<KeyCode>(next);
            // A finger begins, moves or stays, and ends in the frame after it is lifted.
            var touches = new List<Touch>();
            foreach (var finger in nextFingers)
            {
                Vector2 last;
                bool wasDown = heldFingers.TryGetValue(finger.Key, out last);
                Vector2 delta = wasDown ? finger.Value - last : Vector2.zero;
                TouchPhase phase = !wasDown ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                touches.Add(new Touch { fingerId = finger.Key, position = finger.Value, deltaPosition = delta, phase = phase });
            }
            foreach (var finger in heldFingers.Where(f => !nextFingers.ContainsKey(f.Key)))
                touches.Add(new Touch { fingerId = finger.Key, position = finger.Value, phase = TouchPhase.Ended });
            frameTouches = touches.ToArray();
            heldFingers = new Dictionary<int, Vector2>(nextFingers);
        }

        internal static void Reset()
        {
            next.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            nextFingers.Clear();
            heldFingers.Clear();
            frameTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
