// Stand-in for the Unity engine API (UnityEngine): Input with one touch finger (also read as the mouse, as on a phone),
// keys and acceleration, all fed by the host. Plain version for running the game's scripts outside the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { Escape = 27, Space = 32, F12 = 293, Menu = 319 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public sealed class TouchScreenKeyboard
    {
        private TouchScreenKeyboard() { }
    }

    public static class Input
    {
        internal enum Kind { Down, Move, Up }

        private static readonly List<(Kind kind, Vector2 pos)> queued = new List<(Kind, Vector2)>();
        private static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        private static Touch[] current = new Touch[0];
        private static bool down;
        private static Vector2 pos, began;

        public static Touch[] touches => (Touch[])current.Clone();
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; internal set; } = new Vector3(0, 0, -1);

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended;

        internal static void Queue(Kind kind, Vector2 p) => queued.Add((kind, p));
        internal static void PressKey(KeyCode key) => keysQueued.Add(key);

        // This frame's touch (if it ended this frame) as a click: where it began and where it ended, y up.
        internal static bool Click(out Vector2 from, out Vector2 to)
        {
            from = began;
            to = pos;
            return current.Length > 0 && current[0].phase == TouchPhase.Ended;
        }

        // Start of a frame: what the host queued becomes this frame's input.
        internal static void NextFrame()
        {
            keys.Clear();
            keys.UnionWith(keysQueued);
            keysQueued.Clear();
            if (!down)
            {
                int i = queued.FindIndex(e => e.kind == Kind.Down);
                if (i < 0)
                {
                    queued.Clear();
                    current = new Touch[0];
                    return;
                }
                pos = began = queued[i].pos;
                queued.RemoveRange(0, i + 1);
                down = true;
                current = new[] { new Touch { position = pos, phase = TouchPhase.Began } };
            }
            else
            {
                Vector2 old = pos;
                for (; queued.Count > 0 && queued[0].kind != Kind.Up; queued.RemoveAt(0)) pos = queued[0].pos;
                TouchPhase phase = pos.x == old.x && pos.y == old.y ? TouchPhase.Stationary : TouchPhase.Moved;
                if (queued.Count > 0)
                {
                    queued.RemoveAt(0);
                    phase = TouchPhase.Ended;
                    down = false;
                }
                current = new[] { new Touch { position = pos, phase = phase } };
            }
            mousePosition = pos;
        }
    }
}
