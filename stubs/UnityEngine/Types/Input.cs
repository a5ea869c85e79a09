// Stand-in for UnityEngine.Input and Touch (Unity engine): a device whose touches and keys are those the host
// sets for the frames it runs (none unless set). As on a device, the first touch also stands for the mouse.
namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static KeyCode _key = KeyCode.None;

        /// <summary>The host's touches for the frames it runs next.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }

        /// <summary>The key the host presses for the frame it runs next (None: no key).</summary>
        public static void SetKey(KeyCode key)
        {
            _key = key;
        }

        public static KeyCode Key
        {
            get { return _key; }
        }

        public static Vector3 mousePosition
        {
            get { return _touches.Length > 0 ? (Vector3)_touches[0].position : Vector3.zero; }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static bool anyKey
        {
            get { return _key != KeyCode.None || _touches.Length > 0; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return key != KeyCode.None && key == _key;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKey(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public int tapCount { get; set; }

        public TouchPhase phase { get; set; }
    }
}
