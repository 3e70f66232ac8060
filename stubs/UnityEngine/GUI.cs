// Stand-in for the Unity engine's immediate-mode GUI. It draws nothing: each frame it records the
// labels and buttons drawn. A click that the host set (GUI.PendingClick) presses, in the next
// frame, the first button whose name matches: its text, else its texture's name, else its style's
// background texture's name. While a modal window was shown in the last frame, only the buttons
// inside a modal window respond.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

    public enum FontStyle { Normal, Bold }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public Font font;
        public FontStyle fontStyle;
        public bool wordWrap;

        // No font metrics: each character is taken as half the font size wide.
        public Vector2 CalcSize(GUIContent content)
        {
            // A fontSize of 0 gives a zero size here, whereas Unity measures with the font's
            // default size.
            return new Vector2(content.text.Length * fontSize * 0.5f, fontSize * 1.2f);
        }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static string PendingClick;
        public static List<string> Labels = new List<string>();
        public static List<string> Buttons = new List<string>();
        static List<string> _labels = new List<string>();
        static List<string> _buttons = new List<string>();
        static bool _modalLastFrame;
        static bool _modalThisFrame;
        static bool _inModal;

        internal static void BeginFrame()
        {
            _labels = new List<string>();
            _buttons = new List<string>();
            _modalThisFrame = false;
        }

        internal static void EndFrame()
        {
            Labels = _labels;
            Buttons = _buttons;
            _modalLastFrame = _modalThisFrame;
        }

        internal static void Label(string text)
        {
            _labels.Add(text);
        }

        internal static bool Press(string text, Texture texture, GUIStyle style)
        {
            string name = !string.IsNullOrEmpty(text) ? text.Trim()
                : texture != null ? texture.name
                : style != null && style.normal.background != null ? style.normal.background.name : "";
            _buttons.Add(name);
            if (PendingClick == name && (_inModal || !_modalLastFrame))
            {
                PendingClick = null;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(text);
        }

        /// <summary>
        /// The position is ignored, and a press matches by name only, whereas Unity tests the
        /// pointer against the rectangle.
        /// </summary>
        public static bool Button(Rect position, Texture image)
        {
            return Press(null, image, null);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Press(null, image, style);
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            return ModalWindow(id, clientRect, func, text, null);
        }

        /// <summary>
        /// The title text and the style are ignored and recorded nowhere, whereas Unity draws the
        /// title on the window. The rectangle is returned unchanged.
        /// </summary>
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            _modalThisFrame = true;
            _inModal = true;
            try
            {
                func(id);
            }
            finally
            {
                _inModal = false;
            }
            return clientRect;
        }
    }

    // Layout is not computed: the calls only record what is drawn.
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void Label(string text, GUIStyle style)
        {
            GUI.Label(text);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Press(text, null, style);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Press(text, null, style) ? !value : value;
        }
    }
}
