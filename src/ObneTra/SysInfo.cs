using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Device information and loading settings applied once at start.
    /// </summary>
    public static class SysInfo
    {
        public static string GetDevice()
        {
            string device = SystemInfo.deviceModel + ":" + SystemInfo.operatingSystem + ":" + SystemInfo.graphicsDeviceName;
            Global.DebugLog("device " + device);
            return device;
        }

        public static void BgLoadingLvl(ThreadPriority lvl)
        {
            Application.backgroundLoadingPriority = lvl;
        }
    }
}
