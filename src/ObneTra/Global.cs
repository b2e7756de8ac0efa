using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Process-wide settings and helpers: logging, the screen figures set by InitGame, the byte sizes
    /// used by the binary parsers and the boot state machine.
    /// </summary>
    public static class Global
    {
        public const int SIZE_INT = 4;
        public const int SIZE_SHORT = 2;
        public const int SIZE_BYTE = 1;

        // Screen size in UI units; InitGame swaps them for portrait and scales them by ZoomVal.
        public static float screenWidth = 960f;
        public static float screenHeight = 640f;
        public static float oldscreenWidth = 960f;
        public static float oldscreenHeight = 640f;
        public static float orthographicSize = 320f;
        public static float ZoomVal = 1.0f;
        public static float LayerZoom = 1.0f;

        public static bool IsAndroid = false;
        public static bool IsAndroidZoom = false;
        public static bool isReconnected = false;

        public static string FontName = "FontS_24";

        public static eInitState InitState = eInitState.None;

        public static void DebugLog(object message)
        {
            Debug.Log(message);
        }

        public static void DebugLogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void DebugLogError(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Bundle path of a player model. The look follows job, gender and the cloth level (two
        /// digits, "00" with no cloth); a wrap id above 0 is an outfit that replaces the cloth look.
        /// Example: job 1, gender 0, cloth "12" gives "model/player/1_0_12.unity3D".
        /// </summary>
        public static string getModelResPath(int wrapId, int job, int gender, string clothLevel)
        {
            string look = wrapId > 0 ? "w" + wrapId.ToString() : clothLevel;
            return "model/player/" + job.ToString() + "_" + gender.ToString() + "_" + look + ".unity3D";
        }
    }
}
