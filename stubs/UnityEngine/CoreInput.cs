// Stand-in for the engine's input, time and GUI events, written for this project. The start
// program (the driver) presses keys and buttons and moves the pointer; the scripts read them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The driver's Press, Release and SetMousePosition fill held, down and up sets that the
    /// scripts read; down and up last until EndFrame clears them, and each press or release also
    /// queues an Event for TakeEvents.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Event> events = new List<Event>();
        static Vector3 pointer;

        public static Vector3 mousePosition { get { return pointer; } }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Horizontal and Vertical jump straight to -1, 0 or 1 from held keys with no smoothing,
        /// and an axis never set reads 0, whereas Unity smooths GetAxis and throws for an axis it
        /// does not define.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
            }
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        static float Pair(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return };
                case "Cancel": return new[] { KeyCode.Escape };
                // An unknown button maps to no keys, so the button checks return false where Unity
                // throws.
                default: return new KeyCode[0];
            }
        }
        public static bool GetButton(string buttonName) { foreach (var k in ButtonKeys(buttonName)) if (held.Contains(k)) return true; return false; }
        public static bool GetButtonDown(string buttonName) { foreach (var k in ButtonKeys(buttonName)) if (down.Contains(k)) return true; return false; }
        public static bool GetButtonUp(string buttonName) { foreach (var k in ButtonKeys(buttonName)) if (up.Contains(k)) return true; return false; }

        // ---- the driver's side ------------------------------------------------------------
        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
            bool mouse = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
            events.Add(mouse ? new Event { type = EventType.MouseDown, button = key - KeyCode.Mouse0 }
                             : new Event { type = EventType.KeyDown, keyCode = key });
        }
        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
            bool mouse = key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
            events.Add(mouse ? new Event { type = EventType.MouseUp, button = key - KeyCode.Mouse0 }
                             : new Event { type = EventType.KeyUp, keyCode = key });
        }
        public static void SetMousePosition(Vector3 position) { pointer = position; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static List<Event> TakeEvents() { var list = new List<Event>(events); events.Clear(); return list; }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); events.Clear(); pointer = Vector3.zero; }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type;
        public KeyCode keyCode;
        public int button;
        public char character;
        public bool shift;
        public Vector2 mousePosition;
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
        public void Use() { type = EventType.Used; }
    }

    public static class Time
    {
        static float step = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get { return step; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void BeginFrame(float frameStep)
        {
            step = frameStep;
            frameCount++;
            deltaTime = frameStep * timeScale;
            time += deltaTime;
            unscaledTime += frameStep;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { time = 0f; unscaledTime = 0f; deltaTime = 0f; frameCount = 0; timeScale = 1f; levelLoadTime = 0f; }
    }
}
