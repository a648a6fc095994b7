// Plain stand-in for the Unity engine's immediate-mode GUI (4.x API), not the engine: it draws
// nothing and records each call of the frame, in order, for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperRight, MiddleCenter }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    /// <summary>One recorded call: Label, Box, Button, TextField or DrawTexture.</summary>
    public struct GUICall
    {
        public string kind, text;
        public Color color;
    }

    public static class GUI
    {
        public static GUISkin skin;
        public static Color contentColor = Color.white;
        /// <summary>Host: the text (or texture name) of the button pressed in the next frame.</summary>
        public static string Pressed;
        /// <summary>Host: the text typed into the next text field drawn.</summary>
        public static string Typed;
        public static IReadOnlyList<GUICall> Calls => calls;
        internal static readonly List<GUICall> calls = new List<GUICall>();

        static void Record(string kind, string text) => calls.Add(new GUICall { kind = kind, text = text, color = contentColor });

        public static void Label(Rect position, string text) => Record("Label", text);
        public static void Box(Rect position, string text) => Record("Box", text);
        public static void DrawTexture(Rect position, Texture image) => Record("DrawTexture", image?.name);
        public static bool Button(Rect position, Texture image) => Button(position, image?.name);

        /// <summary>True once, when the host has queued a press for this text.</summary>
        public static bool Button(Rect position, string text)
        {
            Record("Button", text);
            if (Pressed == null || Pressed != text) return false;
            Pressed = null;
            return true;
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            if (Typed != null)
            {
                text = Typed.Length > maxLength ? Typed.Substring(0, maxLength) : Typed;
                Typed = null;
            }
            Record("TextField", text);
            return text;
        }
    }
}
