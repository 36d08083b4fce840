// Stand-in for Unity's UnityEngine.Input (and Touch): reads the device state the host sets on EngineHost
// (mousePosition, mouseButton, touches, PressKey) and derives per-frame edges (GetMouseButtonDown, GetKeyDown,
// touch phases) at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static bool s_PrevMouse, s_MouseDown;
        static List<Touch> s_Touches = new List<Touch>();
        static Dictionary<int, Vector2> s_PrevTouches = new Dictionary<int, Vector2>();

        internal static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        internal static void ResetState()
        {
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            s_PrevMouse = s_MouseDown = false;
            s_Touches.Clear();
            s_PrevTouches.Clear();
        }

        internal static void BeginFrame()
        {
            s_KeysDown = s_PendingKeys;
            s_PendingKeys = new HashSet<KeyCode>();
            bool m = EngineHost.mouseButton;
            s_MouseDown = m && !s_PrevMouse;
            s_PrevMouse = m;

            var now = new List<Touch>();
            var seen = new Dictionary<int, Vector2>();
            foreach (Touch t in EngineHost.touches ?? new List<Touch>())
            {
                Touch c = t;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { now.Add(c); continue; }
                if (s_PrevTouches.TryGetValue(t.fingerId, out Vector2 prev))
                {
                    c.deltaPosition = t.position - prev;
                    c.phase = c.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                else { c.phase = TouchPhase.Began; c.deltaPosition = Vector2.zero; }
                now.Add(c);
                seen[t.fingerId] = t.position;
            }
            // fingers the host lifted end for one frame
            foreach (KeyValuePair<int, Vector2> kv in s_PrevTouches)
                if (!seen.ContainsKey(kv.Key) && !now.Exists(t => t.fingerId == kv.Key))
                    now.Add(new Touch { fingerId = kv.Key, position = kv.Value, phase = TouchPhase.Ended });
            s_Touches = now;
            s_PrevTouches = seen;
        }

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported as pressed in this stub, for both GetMouseButton and
        /// GetMouseButtonDown. Any other button gives false, whereas Unity also reports button 1
        /// (secondary) and button 2 (middle).
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && EngineHost.mouseButton;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];
    }
}
