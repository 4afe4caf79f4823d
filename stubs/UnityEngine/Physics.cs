// Stand-in for the Unity engine's physics: Collider, BoxCollider (axis-aligned world boxes), RaycastHit, and Physics
// (trigger enter/stay/exit between overlapping boxes at fixed steps, layer pairs, RaycastAll).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        public abstract Bounds bounds { get; }

        internal bool Live { get { return enabled && !m_destroyed && gameObject.activeInHierarchy; } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                // Rotation is ignored here, so the box stays axis-aligned in world space. Unity's
                // bounds enclose the rotated box.
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, abs));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        internal static readonly HashSet<int> s_ignored = new HashSet<int>();
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) s_ignored.Add(key); else s_ignored.Remove(key);
        }

        static bool Collides(int a, int b) { return !s_ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineHost.s_objects)
                foreach (Component c in go.m_components)
                    if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
            return list;
        }

        /// <summary>One fixed step: trigger messages for pairs that start, keep or stop overlapping.</summary>
        internal static void Step()
        {
            List<Collider> all = LiveColliders();
            Bounds[] boxes = new Bounds[all.Count];
            for (int i = 0; i < all.Count; i++) boxes[i] = all[i].bounds;
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            // Every overlapping live pair gets trigger messages here. Unity sends them only when
            // one collider is a trigger and a Rigidbody is involved.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (!ReferenceEquals(all[i].gameObject, all[j].gameObject) && Collides(all[i].gameObject.layer, all[j].gameObject.layer) && boxes[i].Intersects(boxes[j]))
                        now.Add((all[i], all[j]));
            HashSet<(Collider, Collider)> before = s_contacts;
            s_contacts = new HashSet<(Collider, Collider)>(now);
            foreach ((Collider, Collider) p in before)
                if (!s_contacts.Contains(p) && p.Item1.Live && p.Item2.Live) Notify(p, "OnTriggerExit");
            foreach ((Collider, Collider) p in now)
                if (p.Item1.Live && p.Item2.Live) Notify(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static void Notify((Collider, Collider) p, string message)
        {
            EngineHost.Message(p.Item1.gameObject, message, p.Item2, true);
            if (p.Item1.Live && p.Item2.Live) EngineHost.Message(p.Item2.gameObject, message, p.Item1, true);
        }

        internal static void Reset() { s_ignored.Clear(); s_contacts.Clear(); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                float t;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Hit(c.bounds, origin, direction, distance, out t))
                    hits.Add(new RaycastHit { collider = c, distance = t });
            }
            return hits.ToArray();
        }

        /// <summary>Ray against an axis-aligned box; t is the entry distance (0 when the origin is inside).</summary>
        internal static bool Hit(Bounds b, Vector3 o, Vector3 d, float distance, out float t)
        {
            // A ray that starts inside a box hits it at distance 0 here, while Unity's raycasts
            // skip colliders that contain the origin. Because direction is not normalized, t is
            // measured in units of its length, unlike Unity.
            float lo = 0f, hi = distance;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                lo = Math.Max(lo, Math.Min(t1, t2));
                hi = Math.Min(hi, Math.Max(t1, t2));
                if (lo > hi) return false;
            }
            t = lo;
            return true;
        }
    }
}
