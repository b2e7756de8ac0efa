// Stand-in for the Unity engine (headless): AssetBundle; a bundle file holds one asset (see Engine for placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private byte[] m_bytes;
        private Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        internal AssetBundle(string assetName, byte[] bytes)
        {
            name = assetName;
            m_bytes = bytes;
        }

        public Object mainAsset
        {
            get { return Load(name, typeof(GameObject)); }
        }

        public Object Load(string assetName)
        {
            // Unlike Unity, which loads an asset of any type here, this stub asks for a
            // GameObject.
            return Load(assetName, typeof(GameObject));
        }

        public Object Load(string assetName, Type type)
        {
            string key = assetName + ":" + type.FullName;
            Object o;
            if (!m_loaded.TryGetValue(key, out o) || !o)
            {
                o = Engine.LoadAsset(assetName, m_bytes, type);
                m_loaded[key] = o;
            }
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_loaded.Values)
                    Engine.DestroyNow(o);
            m_loaded.Clear();
            m_destroyed = true;
        }
    }
}
