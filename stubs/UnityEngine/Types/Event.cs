// Stand-in for UnityEngine.Event (Unity engine): GUI code always sees a layout event with no key.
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

        public void Use()
        {
            type = EventType.Used;
        }
    }
}
