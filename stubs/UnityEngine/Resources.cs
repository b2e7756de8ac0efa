// Stand-in for the Unity engine (headless): Resources, the host's prefabs (Engine.Assets), else files under Engine.ResourcesRoot; a missing one is a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.Assets.ContainsKey(path))
                return Engine.Assets[path];
            string file = Path.Combine(Engine.ResourcesRoot, path);
            string dir = Path.GetDirectoryName(file);
            string found = null;
            if (File.Exists(file))
                found = file;
            else if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
                    found = found ?? f;
            string assetName = Path.GetFileName(path);
            if (found != null)
                return Engine.LoadAsset(assetName, File.ReadAllBytes(found), systemTypeInstance);
            if (systemTypeInstance == typeof(TextAsset))
                return null;
            // Unity returns null for any path it can't find, but here only a TextAsset does.
            return Engine.Placeholder(assetName, "", systemTypeInstance);
        }
    }
}
