// Stand-in for the Unity engine's Instantiate: clones a hierarchy as the engine's serialisation does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;

        /// <summary>New components (field initialisers run), serialised fields copied, references inside the
        /// hierarchy pointed at their clones; the root (no parent, at the original's world place) is named "(Clone)"
        /// and woken if active.</summary>
        internal static GameObject Clone(GameObject src)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
            foreach (Transform t in src.transform.Subtree())
            {
                GameObject g = new GameObject(t.m_go.m_name, t == src.transform ? null : (Transform)map[t.m_parent]);
                if (t != src.transform) g.m_activeSelf = t.m_go.m_activeSelf;
                g.layer = t.m_go.layer;
                g.transform.localPosition = t.localPosition;
                g.transform.localRotation = t.localRotation;
                g.transform.localScale = t.localScale;
                map[t.m_go] = g;
                map[t] = g.transform;
                foreach (Component c in t.m_go.m_components)
                {
                    if (c is Transform || c.m_destroyed) continue;
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                    comps.Add(new KeyValuePair<Component, Component>(c, n));
                }
            }
            foreach (KeyValuePair<Component, Component> p in comps)
            {
                CopyFields(p.Key, p.Value, map, 0);
                if (p.Key is Behaviour) ((Behaviour)p.Value).enabled = ((Behaviour)p.Key).enabled;
            }
            GameObject root = (GameObject)map[src];
            root.m_name = src.m_name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.transform.localScale = src.transform.lossyScale;
            root.SetActive(src.m_activeSelf);
            return root;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    bool ok;
                    object v = Copy(f.FieldType, f.GetValue(from), map, engine, depth, out ok);
                    if (ok) f.SetValue(to, v);
                }
            }
        }

        static bool Serializable(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
                || (type.IsValueType && type.Assembly == Engine);
        }

        static object Copy(Type type, object v, Dictionary<Object, Object> map, bool engine, int depth, out bool ok)
        {
            ok = true;
            if (typeof(Delegate).IsAssignableFrom(type)) { ok = false; return null; }
            // A null field is copied as null here. Unity's serialiser has no null for custom
            // [Serializable] classes and gives the clone a new instance instead.
            if (v == null) { ok = engine || Serializable(type); return null; }
            if (v is Object) { Object mapped; return map.TryGetValue((Object)v, out mapped) ? mapped : v; }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && Serializable(type))) return v;
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && Serializable(element))
            {
                IList list = (IList)v;
                IList copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    object item = Copy(element, list[i], map, false, depth, out _);
                    if (type.IsArray) copy[i] = item; else copy.Add(item);
                }
                return copy;
            }
            if (type.IsClass && !type.IsAbstract && Serializable(type) && depth < 8)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            ok = engine;
            return v;
        }
    }
}
