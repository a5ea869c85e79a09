// Stand-in for CodeStage Anti-Cheat Toolkit's SpeedHackDetector (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>
    /// Watches for speed hacks. It keeps the callback while running and never calls it.
    /// </summary>
    public class SpeedHackDetector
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
