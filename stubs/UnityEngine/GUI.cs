// Stand-in for the Unity engine API (UnityEngine): the immediate-mode GUI (called from OnGUI). Plain version for running
// the game's scripts outside the engine: nothing is drawn; each label, button and texture is recorded for the host, and a
// button answers a touch that began and ended on it this frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter = 4 }

    [Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            alignment = other.alignment;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle label = new GUIStyle();

        internal GUISkin() { }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static int depth;
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin { get; } = new GUISkin();

        internal static readonly List<GuiDraw> draws = new List<GuiDraw>();
        private static Vector2 offset;   // origin of the window being drawn
        private static bool click;
        private static Vector2 clickFrom, clickTo;   // screen pixels, y down

        // Start of the frame's GUI phase.
        internal static void BeginFrame()
        {
            draws.Clear();
            depth = 0;
            color = Color.white;
            matrix = Matrix4x4.identity;
            offset = Vector2.zero;
            click = Input.Click(out Vector2 from, out Vector2 to);
            clickFrom = new Vector2(from.x, Screen.height - from.y);
            clickTo = new Vector2(to.x, Screen.height - to.y);
        }

        public static void Label(Rect position, string text) => Label(position, text, skin.label);
        public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text, style.normal.background);
        public static void DrawTexture(Rect position, Texture image) => Record("texture", position, null, image);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Record("texture", position, null, image);

        // True for the first button of the frame that holds this frame's click; the click is then used up.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Rect r = Record("button", position, text, style.normal.background);
            if (!click || !r.Contains(clickFrom) || !r.Contains(clickTo)) return false;
            click = false;
            return true;
        }

        // Draws nothing itself: runs the window's function with the GUI origin at the window's corner.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Vector2 old = offset;
            offset = new Vector2(old.x + clientRect.x, old.y + clientRect.y);
            try { func(id); }
            finally { offset = old; }
            return clientRect;
        }

        public static void DragWindow(Rect position) { }

        // The rect in screen pixels (top-left origin) after the window offset and GUI.matrix.
        private static Rect Record(string kind, Rect r, string text, Texture texture)
        {
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + offset.x, r.y + offset.y, 0));
            Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax + offset.x, r.yMax + offset.y, 0));
            Rect s = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
            draws.Add(new GuiDraw { kind = kind, rect = s, text = text, texture = texture?.name, alpha = color.a });
            return s;
        }
    }
}
