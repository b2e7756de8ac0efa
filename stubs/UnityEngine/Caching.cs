// Stand-in for the Unity engine (headless): Caching; there is no bundle cache.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool CleanCache()
        {
            return true;
        }
    }
}
