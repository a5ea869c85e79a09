// Stand-in for CodeStage Anti-Cheat Toolkit's WallHackDetector (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>
    /// Watches for wall hacks. It keeps the callback while running and never calls it.
    /// </summary>
    public class WallHackDetector
    {
        private static Action _detectionCallback;

        public static bool isRunning { get; private set; }

        public static void StartDetection(Action callback)
        {
            _detectionCallback = callback;
            isRunning = true;
        }

        public static void StopDetection()
        {
            _detectionCallback = null;
            isRunning = false;
        }
    }
}
