// Stand-in for UnityEngine.Event (Unity engine): OnGUI runs once a frame and sees the key the host presses that
// frame as a key-down event, else a layout event.
namespace UnityEngine
{
    public sealed class Event
    {
        private static readonly Event _current = new Event();

        public static Event current
        {
            get { return _current; }
        }

        public EventType type { get; set; } = EventType.Layout;

        public KeyCode keyCode { get; set; }

        public Vector2 mousePosition { get; set; }

        internal void Begin(KeyCode key)
        {
            type = key != KeyCode.None ? EventType.KeyDown : EventType.Layout;
            keyCode = key;
        }

        public void Use()
        {
            type = EventType.Used;
        }
    }
}
