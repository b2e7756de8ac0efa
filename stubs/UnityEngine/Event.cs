// Stand-in for the Unity engine (headless): Event, the current GUI event (never a key press headless).
namespace UnityEngine
{
    public class Event
    {
        private static Event s_current = new Event();

        public EventType type = EventType.Ignore;
        public char character;

        public static Event current
        {
            get { return s_current; }
        }
    }
}
