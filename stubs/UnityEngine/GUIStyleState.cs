// Stand-in for the Unity engine (headless): GUIStyleState (plain holder).
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }
}
