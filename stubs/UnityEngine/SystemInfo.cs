// Stand-in for the Unity engine (headless): SystemInfo, a generic device; its graphics device name is Engine.GraphicsDeviceName.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed strings, and graphics memory is always 0, where Unity reports the real
        /// device.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string deviceUniqueIdentifier { get { return "headless-" + Environment.MachineName; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string graphicsDeviceName { get { return Engine.GraphicsDeviceName; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "CPU"; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }
}
