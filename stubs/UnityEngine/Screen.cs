// Stand-in for the Unity engine (headless): Screen, 960x640 unless the host sets it.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
    }
}
