// Stand-in for the Unity engine (headless): UnityEngine.Object, the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (!aNull && !bNull)
                return ReferenceEquals(a, b);
            if (aNull && bNull)
                return true;
            return aNull ? b.m_destroyed : a.m_destroyed;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.m_destroyed;
        }

        /// <summary>
        /// Reference equality only, so a destroyed object never equals null here, unlike Unity,
        /// whose Equals treats a destroyed object as null just as == does.
        /// </summary>
        public override bool Equals(object o)
        {
            return base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Unity destroys at the end of the frame; the object compares equal to null from then on.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
                Engine.QueueDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null)
                Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
                Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).gameObject;
            if ((object)go != null)
                go.transform.root.gameObject.m_dontDestroy = true;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Engine.Clone(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : (clone is Component ? ((Component)clone).transform : null);
            if ((object)t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsAssignableFrom(typeof(GameObject)))
                    found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }
}
