// Stand-in for the Unity engine (UnityEngine): a small real physics: Rigidbody integrated each
// fixed step (gravity, velocity, MovePosition/MoveRotation), Box/Sphere/CapsuleCollider shapes in
// world space, OnTriggerEnter when a trigger starts to overlap another collider (one of them with a
// Rigidbody), solid bodies falling under gravity coming to rest on top of static solid colliders,
// Physics.Raycast and Physics.OverlapCapsule. No other contact response: solid bodies pass through
// each other. A rotated box is approximated by the axis-aligned box around it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        Vector3? movePosition;
        Quaternion? moveRotation;

        public Rigidbody() { Physics.bodies.Add(this); }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>Moves the body to position during the next physics step.</summary>
        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        internal void Integrate(float dt)
        {
            if (moveRotation.HasValue) transform.rotation = moveRotation.Value;
            Vector3 p = movePosition ?? transform.position;
            movePosition = null; moveRotation = null;
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * dt;
                p += velocity * dt;
            }
            transform.position = p;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Collider() { Physics.colliders.Add(this); }

        /// <summary>The Rigidbody on this object or the nearest parent with one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        internal virtual Physics.Shape GetShape() => default;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Physics.Shape GetShape()
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center), s = Vector3.Scale(Physics.Abs(t.lossyScale), size) * 0.5f;
            Quaternion q = t.rotation;
            Vector3 ext = Physics.Abs(q * Vector3.right) * s.x + Physics.Abs(q * Vector3.up) * s.y + Physics.Abs(q * Vector3.forward) * s.z;
            return new Physics.Shape { box = true, min = c - ext, max = c + ext };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Physics.Shape GetShape()
        {
            Vector3 c = transform.TransformPoint(center), s = Physics.Abs(transform.lossyScale);
            return Physics.Capsule(c, c, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis the capsule lies along: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get; set; } = 1;

        internal override Physics.Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = Physics.Abs(t.lossyScale), axis = Vector3.zero;
            axis[direction] = 1f;
            float r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = Math.Max(0f, height * s[direction] * 0.5f - r);
            Vector3 c = t.TransformPoint(center), d = t.rotation * axis * half;
            return Physics.Capsule(c - d, c + d, r);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This gives the hit collider's own transform, unlike Unity, which gives the transform of
        /// the collider's attached Rigidbody when it has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics() { Engine.OnReset += () => touching.Clear(); }

        // A world-space shape: an axis-aligned box, or the points within r of the segment a-b.
        internal struct Shape
        {
            public bool box;
            public Vector3 min, max, a, b;
            public float r;

            public float Distance(Vector3 p)
            {
                if (box) return (p - Vector3.Max(min, Vector3.Min(max, p))).magnitude;
                return (p - Closest(a, b, p)).magnitude - r;
            }
        }

        internal static Shape Capsule(Vector3 a, Vector3 b, float r) => new Shape
        { a = a, b = b, r = r, min = Vector3.Min(a, b) - Vector3.one * r, max = Vector3.Max(a, b) + Vector3.one * r };

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        // where a convex function on [lo, hi] is smallest
        static float MinimumAt(Func<float, float> f, float lo, float hi)
        {
            for (int i = 0; i < 80; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) > f(m2)) lo = m1; else hi = m2;
            }
            return (lo + hi) * 0.5f;
        }

        static bool BoundsOverlap(Shape s, Shape o) =>
            s.min.x <= o.max.x && o.min.x <= s.max.x && s.min.y <= o.max.y && o.min.y <= s.max.y && s.min.z <= o.max.z && o.min.z <= s.max.z;

        internal static bool Overlap(Shape s, Shape o)
        {
            if (!BoundsOverlap(s, o)) return false;
            if (s.box && o.box) return true;
            if (s.box) (s, o) = (o, s);
            // distance from the points of the segment to the other shape is convex along it
            float t = MinimumAt(u => o.Distance(Vector3.LerpUnclamped(s.a, s.b, u)), 0f, 1f);
            return o.Distance(Vector3.LerpUnclamped(s.a, s.b, t)) <= s.r + 1E-5f;
        }

        static IEnumerable<Collider> Live()
        {
            colliders.RemoveAll(c => c.destroyed);
            foreach (var c in colliders.ToArray())
                if (c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) yield return c;
        }

        // ---- queries ----
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            float reach = Math.Min(maxDistance, 1E+06f);
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = c.GetShape();
                if (s.Distance(ray.origin) <= 0f) continue; // rays starting inside a collider don't hit it
                float far = MinimumAt(t => s.Distance(ray.GetPoint(t)), 0f, reach);
                if (s.Distance(ray.GetPoint(far)) > 1E-4f) continue;
                float lo = 0f, hi = far; // the distance falls until `far`: find where it first reaches the surface
                for (int i = 0; i < 60; i++)
                {
                    float mid = (lo + hi) * 0.5f;
                    if (s.Distance(ray.GetPoint(mid)) <= 1E-5f) hi = mid; else lo = mid;
                }
                if (found && hi >= hitInfo.distance) continue;
                found = true;
                Vector3 p = ray.GetPoint(hi);
                hitInfo = new RaycastHit { point = p, distance = hi, collider = c, normal = Normal(s, p) };
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        static Vector3 Normal(Shape s, Vector3 p)
        {
            if (!s.box) return (p - Closest(s.a, s.b, p)).normalized;
            Vector3 c = (s.min + s.max) * 0.5f, e = (s.max - s.min) * 0.5f, n = Vector3.zero;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float v = e[i] > 0f ? Math.Abs(p[i] - c[i]) / e[i] : 1f;
                if (v > best) { best = v; axis = i; }
            }
            n[axis] = p[axis] >= c[axis] ? 1f : -1f;
            return n;
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            Shape q = Capsule(point0, point1, radius);
            foreach (var c in Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(q, c.GetShape())) list.Add(c);
            return list.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            OverlapCapsule(position, position, radius, layerMask);

        // ---- the fixed step ----
        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (var rb in bodies.ToArray())
                if (!rb.destroyed && rb.gameObject.activeInHierarchy && !rb.gameObject.IsAsset) rb.Integrate(dt);

            var live = new List<(Collider c, Shape s, Rigidbody rb)>();
            foreach (var c in Live()) live.Add((c, c.GetShape(), c.attachedRigidbody));
            Rest(live);

            // sweep along x, then test the pairs whose boxes meet
            live.Sort((p, q) => p.s.min.x.CompareTo(q.s.min.x));
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count && live[j].s.min.x <= live[i].s.max.x; j++)
                {
                    var (c1, s1, rb1) = live[i];
                    var (c2, s2, rb2) = live[j];
                    if (!(c1.isTrigger || c2.isTrigger) || (rb1 == null && rb2 == null) || (rb1 != null && rb1 == rb2)) continue;
                    if (!Overlap(s1, s2)) continue;
                    var pair = c1.id < c2.id ? (c1, c2) : (c2, c1);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching = now;
            foreach (var (c1, c2) in entered)
            {
                SendTrigger(c1, c2);
                SendTrigger(c2, c1);
            }
        }

        // OnTriggerEnter goes to the collider's object and to its Rigidbody's object if that is another one
        static void SendTrigger(Collider self, Collider other)
        {
            if (!Object.Alive(self) || !Object.Alive(other)) return;
            Rigidbody rb = self.attachedRigidbody;
            Engine.Send(self.gameObject, "OnTriggerEnter", other);
            if (rb != null && rb.gameObject != self.gameObject && Object.Alive(other)) Engine.Send(rb.gameObject, "OnTriggerEnter", other);
        }

        // a solid body falling under gravity that sinks into the top of a static solid collider is lifted onto it
        static void Rest(List<(Collider c, Shape s, Rigidbody rb)> live)
        {
            var statics = live.FindAll(e => e.rb == null && !e.c.isTrigger);
            for (int i = 0; i < live.Count; i++)
            {
                var (c, s, rb) = live[i];
                if (rb == null || rb.isKinematic || !rb.useGravity || c.isTrigger || rb.velocity.y > 0f) continue;
                float lift = 0f;
                foreach (var o in statics)
                    if ((s.min.y + s.max.y) * 0.5f > o.s.max.y && Overlap(s, o.s)) lift = Math.Max(lift, o.s.max.y - s.min.y);
                if (lift <= 0f) continue;
                rb.transform.position += Vector3.up * lift;
                rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
                s.min.y += lift; s.max.y += lift; s.a.y += lift; s.b.y += lift;
                live[i] = (c, s, rb);
            }
        }
    }
}
