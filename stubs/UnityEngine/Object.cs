// Stand-in for the Unity engine's Object, Component, Behaviour and MonoBehaviour: names, destroyed-equals-null,
// Instantiate/Destroy, component lookup, SendMessage and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.m_go != null ? c.m_go.m_name : m_name; }
            set { Component c = this as Component; if (c != null && c.m_go != null) c.m_go.m_name = value; else m_name = value; }
        }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Only a GameObject is accepted here, and a Component argument throws
        /// InvalidCastException. Unity instead clones the component's whole GameObject and returns
        /// the matching component.
        /// </summary>
        public static Object Instantiate(Object original) { return Cloner.Clone((GameObject)original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t); }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_go : null);
            // This marks the root of any object. Unity applies DontDestroyOnLoad only to root
            // objects or components on them, and warns otherwise.
            if (go != null) go.transform.root.gameObject.m_keep = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public Collider collider { get { return m_go.collider; } }
        public Camera camera { get { return m_go.GetComponent<Camera>(); } }

        public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !m_destroyed) EngineHost.RefreshEnabled(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal int m_order;
        internal bool m_awoken, m_started, m_onEnabled, m_dying;
        internal readonly List<Coroutine> m_routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
    }

    /// <summary>Base of the values a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; it yields null, WaitForSeconds or WaitForEndOfFrame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal MonoBehaviour m_owner;
        IEnumerator m_routine;
        internal bool m_done, m_endOfFrame;
        float m_until = -1f;
        int m_frame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // After this error Unity returns null and never starts the routine. Here a Coroutine
            // is still created, registered and returned, and Advance marks it done at once without
            // running it.
            if (!owner.gameObject.activeInHierarchy) Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            owner.m_routines.Add(c);
            All.Add(c);
            c.Advance();
            return c;
        }

        internal bool Ready { get { return !m_endOfFrame && EngineHost.s_frame > m_frame && Time.time >= m_until - 1e-4f; } }

        internal void Kill() { m_done = true; }

        internal void Advance()
        {
            m_endOfFrame = false;
            m_until = -1f;
            if (m_owner == null || !m_owner.gameObject.activeInHierarchy) m_done = true;
            else
            {
                try { m_done = !m_routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_done = true; }
                object y = m_done ? null : m_routine.Current;
                // A yielded Coroutine or any other value is treated like null and resumes on a
                // later frame. Unity waits for a nested Coroutine to finish.
                if (y is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)y).m_seconds;
                else if (y is WaitForEndOfFrame) m_endOfFrame = true;
            }
            m_frame = EngineHost.s_inFrame ? EngineHost.s_frame : EngineHost.s_frame - 1;
            if (m_done) m_owner.m_routines.Remove(this);
        }
    }
}
