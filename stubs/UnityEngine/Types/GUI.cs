// Stand-in for UnityEngine.GUI (Unity engine immediate-mode GUI): nothing is drawn and nothing is clicked.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static string _focusedControl = "";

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

        public static void SetNextControlName(string name)
        {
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
