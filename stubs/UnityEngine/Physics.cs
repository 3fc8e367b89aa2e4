// Stand-in for the Unity engine: axis-aligned box colliders, their trigger and collision messages,
// and ray casts. There are no dynamics: bodies move only where scripts move them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box collider; rotation is ignored.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal Vector3 min { get { return transform.position + center - size / 2; } }
        internal Vector3 max { get { return transform.position + center + size / 2; } }

        internal Rigidbody body
        {
            get
            {
                for (var t = transform; t; t = t.parent)
                    if (t.rigidbody) return t.rigidbody;
                return null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Sets the position at once; Unity applies MovePosition in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        internal Collision(Collider other) { collider = other; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders()
        {
            return Engine.objects.Where(go => go.active).SelectMany(go => go.components.OfType<Collider>()).ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y && a0.z < b1.z && a1.z > b0.z;
        }

        /// <summary>Sends, both ways, trigger messages where one box is a trigger and OnCollisionEnter
        /// where both are solid, for pairs of which at least one has a Rigidbody.</summary>
        internal static void Step()
        {
            var all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.body, rb = b.body;
                    if ((ra || rb) && ra != rb && Overlap(a, b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                // OnCollisionStay and OnCollisionExit are never sent here, although Unity sends
                // both.
                if (!contacts.Contains(pair)) Send(pair, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
                else if (trigger) Send(pair, "OnTriggerStay", true);
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToArray())
                Send(pair, "OnTriggerExit", true);
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Send((Collider, Collider) pair, string message, bool trigger)
        {
            var (a, b) = pair;
            if (!a || !b || !a.gameObject.active || !b.gameObject.active) return;
            Deliver(a, message, trigger ? (object)b : new Collision(b));
            Deliver(b, message, trigger ? (object)a : new Collision(a));
        }

        static void Deliver(Collider to, string message, object arg)
        {
            foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (Engine.Live(m)) Engine.Call(m, message, arg, out _);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
        }

        /// <summary>The nearest solid box on an active object; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = distance };
            bool hit = false;
            foreach (var c in Colliders())
            {
                // Triggers are always skipped here, and the default mask of -1 takes every layer.
                // In Unity, ray casts hit triggers by default, and the default mask leaves out the
                // Ignore Raycast layer.
                if (c.isTrigger || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                float near = 0, far = hitInfo.distance;
                Vector3 o = ray.origin, d = ray.direction, lo = c.min, hi = c.max;
                if (o.x >= lo.x && o.x <= hi.x && o.y >= lo.y && o.y <= hi.y && o.z >= lo.z && o.z <= hi.z) continue;
                if (Slab(o.x, d.x, lo.x, hi.x, ref near, ref far) && Slab(o.y, d.y, lo.y, hi.y, ref near, ref far) &&
                    Slab(o.z, d.z, lo.z, hi.z, ref near, ref far) && (!hit || near < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { distance = near, point = ray.GetPoint(near), collider = c };
                }
            }
            return hit;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float t0 = (lo - o) / d, t1 = (hi - o) / d;
            if (t0 > t1) (t0, t1) = (t1, t0);
            near = Math.Max(near, t0);
            far = Math.Min(far, t1);
            return near <= far;
        }
    }
}
