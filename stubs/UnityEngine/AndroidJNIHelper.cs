// Stand-in for the Unity engine (headless): AndroidJNIHelper (Android only; a flag here).
namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static bool debug;
    }
}
