// Stand-in for the Unity engine (headless): GameObject, a node of the scene with its components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool m_wasActive;
        internal bool m_dontDestroy;
        internal bool m_asset;          // part of a loaded asset: outside the scene, never wakes
        internal bool m_placeholder;    // blank stand-in for missing art (see Engine)
        private int m_layer;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return m_layer; }
            // Any number is stored here, while Unity only accepts layers 0 to 31 and reports an
            // error otherwise.
            set { m_layer = value; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is stored here; Unity throws when the tag is not defined in its tag
            // manager.
            set { m_tag = value; }
        }

        // Unity 3.5: the object's own flag.
        public bool active
        {
            get { return m_active; }
            set { SetActive(value); }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return !m_asset && ActiveTree; }
        }

        internal bool ActiveTree
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_active)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Engine.RefreshActive(this);
        }

        public void SetActiveRecursively(bool state)
        {
            SetFlagRecursively(state);
            Engine.RefreshActive(this);
        }

        private void SetFlagRecursively(bool state)
        {
            m_active = state;
            foreach (Transform c in m_transform.m_children)
                c.m_gameObject.SetFlagRecursively(state);
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T)
                    return (T)(object)c;
            // On a placeholder object, a component type that is not attached is created blank and
            // returned; Unity returns null in that case.
            if (m_placeholder && Engine.CanAdd(typeof(T)))
                return (T)(object)AddComponent(typeof(T), false);
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            if (all.Length > 0)
                return all[0];
            // As in GetComponent, a placeholder gets a new blank component where Unity would
            // return null.
            if (m_placeholder && Engine.CanAdd(typeof(T)))
                return (T)(object)AddComponent(typeof(T), false);
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            if (includeInactive || ActiveTree)
                Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_active)
                return;
            foreach (Component c in m_components)
                if (c is T)
                    list.Add((T)(object)c);
            foreach (Transform t in m_transform.m_children.ToArray())
                t.m_gameObject.Collect(list, includeInactive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: no script class named '" + className + "'");
                return null;
            }
            return AddComponent(t);
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, true);
        }

        // A blank component asked for on a placeholder (fill false) keeps its fields as they are.
        internal Component AddComponent(Type componentType, bool fill)
        {
            Component c = (Component)Activator.CreateInstance(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            if (m_placeholder && fill)
                Engine.FillPlaceholderFields(c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, value, true, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, null, false, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if ((object)go.m_transform.m_parent != null || go.name != rootName || !go.activeInHierarchy)
                        continue;
                    if (slash < 0)
                        return go;
                    Transform t = go.m_transform.FindExisting(path.Substring(slash + 1));
                    if ((object)t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.m_tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }
    }
}
