// Stand-in for the Unity engine (headless): GUIStyle (plain holder).
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
}
