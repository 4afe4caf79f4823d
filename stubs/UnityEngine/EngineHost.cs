// Stand-in for the Unity engine's player loop: the host-facing API the start program and tests use to play the
// engine's part (scenes, frames, input, focus), plus the registry of objects and the message dispatch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static bool s_quit;
        internal static int s_frame;
        internal static bool s_inFrame;
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();
        static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<Object, float>> s_doomed = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<GameObject> s_visible = new HashSet<GameObject>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static int s_pendingLevel = -1;
        static float s_fixedTime;

        /// <summary>Other stand-ins clear their own static state here.</summary>
        internal static event Action Resetting;

        public static bool QuitRequested { get { return s_quit; } }

        public static IList<GameObject> Objects { get { return s_objects.ToArray(); } }

        public static GameObject Find(string name)
        {
            GameObject any = null;
            foreach (GameObject go in s_objects)
            {
                if (go.m_name != name) continue;
                if (go.activeInHierarchy) return go;
                if (any == null) any = go;
            }
            return any;
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            Coroutine.All.Clear();
            s_doomed.Clear();
            s_scenes.Clear();
            s_order.Clear();
            s_visible.Clear();
            s_quit = s_inFrame = false;
            s_frame = 0;
            s_pendingLevel = -1;
            s_fixedTime = 0f;
            Time.s_time = Time.s_levelLoadTime = 0f;
            Time.s_realtime = 0;
            Time.timeScale = 1f;
            Input.s_mouse = Vector3.zero;
            Array.Clear(Input.s_buttons, 0, Input.s_buttons.Length);
            Input.s_pending.Clear();
            Input.s_down.Clear();
            Application.s_level = -1;
            Application.s_levelName = "";
            Application.s_logHandler = null;
            Physics.Reset();
            PlayerPrefs.s_loaded = false;
            Random.s_rng = new System.Random(0);
            if (Resetting != null) Resetting();
        }

        public static void RegisterScene(string name, Action build) { s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Order of the type's behaviours made after this call (the start program sets it before any scene).</summary>
        public static void SetExecutionOrder(Type type, int order) { s_order[type] = order; }

        /// <summary>One frame: pending scene, Start, fixed steps (triggers), Update, coroutines, visibility, end of frame.</summary>
        public static void Step()
        {
            s_inFrame = true;
            if (s_pendingLevel >= 0) Load(s_pendingLevel);
            Input.s_down.UnionWith(Input.s_pending);
            Input.s_pending.Clear();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_destroyed || b.m_started || !b.m_awoken || !b.enabled || !b.m_go.activeInHierarchy) continue;
                b.m_started = true;
                Call(b, "Start", null, false);
            }
            for (s_fixedTime += Time.deltaTime; s_fixedTime >= Time.fixedDeltaTime - 1e-5f; s_fixedTime -= Time.fixedDeltaTime) Physics.Step();
            // Only Update is sent each frame. Unity also calls FixedUpdate with each fixed step
            // and LateUpdate after Update, and neither is ever called here.
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.m_started && b.enabled && b.m_go.activeInHierarchy) Call(b, "Update", null, false);
            foreach (Coroutine c in Coroutine.All.ToArray())
                if (!c.m_done && c.Ready) c.Advance();
            CheckVisibility();
            foreach (Coroutine c in Coroutine.All.ToArray())
                if (!c.m_done && c.m_endOfFrame) c.Advance();
            foreach (KeyValuePair<Object, float> d in s_doomed.ToArray())
            {
                if (d.Value > Time.s_time) continue;
                s_doomed.Remove(d);
                DestroyNow(d.Key);
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            Coroutine.All.RemoveAll(c => c.m_done);
            Time.s_time += Time.deltaTime;
            Time.s_realtime += FrameTime;
            Input.s_down.Clear();
            s_frame++;
            s_inFrame = false;
        }

        /// <summary>Steps frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_realtime + seconds - 1e-6;
            while (Time.s_realtime < end) Step();
        }

        public static void SetFocus(bool focused)
        {
            // as the engine does: losing focus comes before the pause, the resume before regaining focus
            if (focused) foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationPause", false, true);
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationFocus", focused, true);
            if (!focused) foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationPause", true, true);
        }

        public static void ApplicationQuit()
        {
            // Only OnApplicationQuit is sent and nothing is torn down. Unity goes on to disable
            // and destroy every object, sending OnDisable and OnDestroy.
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        public static void SetMousePosition(Vector3 screen) { Input.s_mouse = screen; }

        public static void SetMouseButton(int button, bool down) { Input.s_buttons[button] = down; }

        public static void PressKey(KeyCode key) { Input.s_pending.Add(key); }

        public static void Seed(int seed) { Random.s_rng = new System.Random(seed); }

        static MonoBehaviour[] LiveBehaviours() { return s_behaviours.Where(b => !b.m_destroyed && b.m_go.activeInHierarchy).ToArray(); }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void Register(MonoBehaviour b)
        {
            int order;
            b.m_order = s_order.TryGetValue(b.GetType(), out order) ? order : 0;
            int i = s_behaviours.Count;
            while (i > 0 && s_behaviours[i - 1].m_order > b.m_order) i--;
            s_behaviours.Insert(i, b);
        }

        /// <summary>Awake/OnEnable/OnDisable for every behaviour at and below go, as its activity now stands.</summary>
        internal static void Refresh(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Transform t in go.transform.Subtree())
                foreach (Component c in t.m_go.m_components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            foreach (MonoBehaviour b in list.OrderBy(b => b.m_order).ToList()) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.m_destroyed) return;
            if (!b.m_awoken && b.m_go.activeInHierarchy)
            {
                b.m_awoken = true;
                Call(b, "Awake", null, false);
            }
            RefreshEnabled(b);
            if (!b.m_go.activeInHierarchy) StopCoroutines(b);
        }

        internal static void RefreshEnabled(MonoBehaviour b)
        {
            bool on = !b.m_dying && b.m_awoken && b.enabled && b.m_go.activeInHierarchy;
            if (on == b.m_onEnabled) return;
            b.m_onEnabled = on;
            Call(b, on ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in b.m_routines) c.Kill();
            b.m_routines.Clear();
        }

        /// <summary>Calls the method on every behaviour of go that has it; false when none has.</summary>
        internal static bool Message(GameObject go, string name, object arg, bool hasArg)
        {
            bool found = false;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && Call((MonoBehaviour)c, name, arg, hasArg)) found = true;
            return found;
        }

        internal static bool Has(MonoBehaviour b, string name) { return Method(b.GetType(), name, false) != null; }

        static bool Call(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo m = Method(b.GetType(), name, hasArg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { hasArg && (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        /// <summary>The method of that name (any visibility, inherited ones too) taking no or one parameter.</summary>
        static MethodInfo Method(Type type, string name, bool hasArg)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + hasArg;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters).ToArray();
                found = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
            }
            s_methods[key] = found;
            return found;
        }

        internal static void QueueDestroy(Object obj, float t) { s_doomed.Add(new KeyValuePair<Object, float>(obj, Time.s_time + t)); }

        /// <summary>
        /// Scripts get OnDisable through Refresh or RefreshEnabled but never OnDestroy. Unity sends
        /// OnDestroy to each script that had awoken when the script or its object is destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<Transform> all = go.transform.Subtree();
                foreach (Transform t in all) t.m_go.m_dying = true;
                Refresh(go);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                foreach (Transform t in all)
                {
                    t.m_go.m_destroyed = true;
                    foreach (Component c in t.m_go.m_components) c.m_destroyed = true;
                    s_visible.Remove(t.m_go);
                }
                s_objects.RemoveAll(g => g.m_destroyed);
                return;
            }
            Component comp = obj as Component;
            // Destroying a Transform is ignored silently here. Unity refuses too, but it logs an
            // error telling the caller to destroy the GameObject instead.
            if (comp is Transform) return;
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null)
            {
                mb.m_dying = true;
                RefreshEnabled(mb);
                StopCoroutines(mb);
            }
            if (comp != null) comp.m_go.m_components.Remove(comp);
            obj.m_destroyed = true;
        }

        internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.Key == name); }

        internal static void RequestLoad(int index, string label)
        {
            if (index < 0 || index >= s_scenes.Count)
                Debug.LogError("Level '" + label + "' couldn't be loaded because it has not been added to the build settings.");
            else if (s_inFrame)
                s_pendingLevel = index;
            else
                Load(index);
        }

        static void Load(int index)
        {
            s_pendingLevel = -1;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keep) DestroyNow(go);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            Application.s_level = index;
            Application.s_levelName = s_scenes[index].Key;
            Time.s_levelLoadTime = Time.s_time;
            // No OnLevelWasLoaded message follows the scene builder, whereas Unity sends it to
            // scripts once a level has loaded.
            s_scenes[index].Value();
        }

        /// <summary>OnBecameInvisible for objects that were inside some camera's view and are no longer.</summary>
        static void CheckVisibility()
        {
            // Visibility here is the object's position tested against each enabled camera's
            // rectangle, and only OnBecameInvisible is ever sent. Unity tests the bounds of the
            // object's Renderer, sends these messages only to objects that have one, and sends
            // OnBecameVisible too.
            List<GameObject> watched = s_behaviours.Where(b => !b.m_destroyed && b.m_go.activeInHierarchy && Has(b, "OnBecameInvisible")).Select(b => b.m_go).Distinct().ToList();
            if (watched.Count == 0) return;
            List<Camera> cams = s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<Camera>()).Where(c => c.enabled).ToList();
            foreach (GameObject go in watched)
            {
                Vector3 p = go.transform.position;
                if (cams.Any(c => c.Sees(p))) s_visible.Add(go);
                else if (s_visible.Remove(go)) Message(go, "OnBecameInvisible", null, false);
            }
        }
    }
}
