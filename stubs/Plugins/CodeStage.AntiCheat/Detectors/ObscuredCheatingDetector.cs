// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredCheatingDetector (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>
    /// Watches for cheating on the obscured types. It keeps the callback while running and never calls it.
    /// </summary>
    public class ObscuredCheatingDetector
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
