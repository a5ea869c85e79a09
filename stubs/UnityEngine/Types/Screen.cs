// Stand-in for UnityEngine.Screen (Unity engine): a 1280x720 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        public static float dpi { get; set; } = 320f;

        // -2 is Unity's SleepTimeout.SystemSetting.
        public static int sleepTimeout { get; set; } = -2;
    }
}
