// Stand-in for UnityEngine.GUI (Unity engine immediate-mode GUI): nothing is drawn and nothing is clicked; the text
// the host types goes to the text field that has the keyboard focus.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static string _focusedControl = "";
        private static string _nextControlName = "";
        private static string _typed = "";

        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void DragWindow(Rect position)
        {
        }

        /// <summary>The text the host types for the frame it runs next (empty: none).</summary>
        public static void SetTyped(string text)
        {
            _typed = text ?? "";
        }

        public static void SetNextControlName(string name)
        {
            _nextControlName = name ?? "";
        }

        // A text field, named by the SetNextControlName before it, gets the typed text while it has the focus.
        internal static string TextField(string text)
        {
            bool focused = _nextControlName.Length > 0 && _nextControlName == _focusedControl;
            _nextControlName = "";
            return focused ? text + _typed : text;
        }

        public static void FocusControl(string name)
        {
            _focusedControl = name ?? "";
        }

        public static string GetNameOfFocusedControl()
        {
            return _focusedControl;
        }
    }
}
