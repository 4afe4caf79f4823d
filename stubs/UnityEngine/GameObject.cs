// Stand-in for the Unity engine's GameObject: components, activity (self / in hierarchy), layer and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_keep, m_dying;
        readonly Transform m_transform;

        /// <summary>
        /// This is a plain field with no range check, while Unity accepts only layers 0 to 31 and
        /// logs an error for any other value.
        /// </summary>
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            m_transform = new Transform { m_go = this };
            m_components.Add(m_transform);
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, Transform parent)
        {
            m_name = name;
            m_activeSelf = false;
            m_transform = new Transform { m_go = this };
            m_components.Add(m_transform);
            m_transform.m_parent = parent;
            if (parent != null) parent.m_children.Add(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public bool activeSelf { get { return m_activeSelf; } }
        public bool active { get { return activeInHierarchy; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf || t.m_go.m_dying || t.m_go.m_destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            m_activeSelf = value;
            EngineHost.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_transform.Subtree()) t.m_go.m_activeSelf = state;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_type) == null) AddComponent(r.m_type);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour) EngineHost.Wake((MonoBehaviour)c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            m_components.Add(c);
            if (c is MonoBehaviour) EngineHost.Register((MonoBehaviour)c);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            foreach (Transform t in m_transform.Subtree())
            {
                if (!includeInactive && !t.m_go.activeInHierarchy) continue;
                foreach (Component c in t.m_go.m_components)
                    if (!c.m_destroyed && c is T) found.Add((T)c);
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) { Send(methodName, null, false); }

        public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

        void Send(string methodName, object value, bool hasValue)
        {
            if (!EngineHost.Message(this, methodName, value, hasValue))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
