// Stand-ins for UnityEngine.GUIStyle, GUIStyleState, GUIContent and GUISkin (Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name { get; set; } = "";

        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();

        // A rough size: no font is measured.
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 12;
            int length = content != null && content.text != null ? content.text.Length : 0;
            return new Vector2(length * size * 0.6f, size * 1.25f);
        }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIContent
    {
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; } = "";
    }

    public sealed class GUISkin
    {
        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        public GUIStyle label
        {
            get { return GetStyle("label"); }
        }

        public GUIStyle box
        {
            get { return GetStyle("box"); }
        }

        // Style names are not case-sensitive, as in Unity.
        public GUIStyle GetStyle(string styleName)
        {
            string key = (styleName ?? "").ToLowerInvariant();
            GUIStyle style;
            if (!_styles.TryGetValue(key, out style))
            {
                // An unknown name gets a new empty style that is kept for later calls, whereas
                // Unity's GetStyle logs a warning and returns the skin's error style.
                style = new GUIStyle();
                style.name = styleName;
                _styles[key] = style;
            }
            return style;
        }
    }
}
