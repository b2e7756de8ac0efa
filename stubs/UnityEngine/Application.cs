// Stand-in for the Unity engine (headless): Application, the player Engine.Platform names (a phone); paths from Engine.DataPath.
namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

        public static RuntimePlatform platform
        {
            get { return Engine.Platform; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string dataPath
        {
            get { return Engine.DataPath; }
        }

        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        public static string temporaryCachePath
        {
            get { return Engine.DataPath; }
        }

        // Calls into the web page that hosts a web player: there is none.
        public static void ExternalCall(string functionName, params object[] args)
        {
        }
    }
}
