// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine core). No physics engine: after the
// FixedUpdates of each fixed step every awake, non-kinematic Rigidbody takes its forces, gravity and
// velocity (Rigidbody.cs), the 2-D step runs (Physics2D.cs), then every pair of live colliders where
// one is a trigger and one has a Rigidbody (on itself or a parent; not both the same one) is tested
// for overlap: OnTriggerEnter on the first step they touch, OnTriggerStay on later ones, OnTriggerExit
// when they part, sent to the collider's object and to its Rigidbody's object. A moving body's solid
// sphere (or box, by its bounds) that sinks into another solid is pushed back out onto its surface, losing
// the velocity into it (a resting contact: no bounce, no friction); other solids pass through each other.
// Queries test the same shapes, honour the layer mask, hit triggers (Unity's default) and, as in
// Unity, miss a collider that the ray or sphere starts inside.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = DefaultGravity;

        private static readonly List<Collider> colliders = new List<Collider>();
        private static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static bool hooked;

        internal static void Register(Collider c) { Hook(); colliders.Add(c); }
        internal static void Register(Rigidbody b) { Hook(); bodies.Add(b); }

        /// <summary>Joins the frame loop once; the lists empty when the engine resets.</summary>
        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.AfterFixedUpdate += () => Engine.Guard(Step);
            Engine.OnReset += () => { colliders.Clear(); bodies.Clear(); touching.Clear(); gravity = DefaultGravity; Physics2D.Clear(); };
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) b.Step(dt);
            Physics2D.Step(dt);
            Contacts();
            Triggers();
        }

        private static void Contacts()
        {
            var solids = colliders.Where(c => c.Live && !c.isTrigger).ToArray();
            foreach (var s in solids)
            {
                var rb = s.attachedRigidbody;
                if (rb == null || rb.isKinematic || rb.IsSleeping()) continue;
                foreach (var c in solids)
                {
                    if (c == s || c.attachedRigidbody == rb) continue;
                    Vector3 push = s is SphereCollider sp ? SpherePush(sp, c) : BoxPush(s.bounds, c.bounds);
                    if (push == Vector3.zero) continue;
                    Vector3 n = push.normalized;
                    rb.transform.position += push;
                    float into = Vector3.Dot(rb.velocity, n);
                    if (into < 0f) rb.velocity -= n * into;
                }
            }
        }

        private static Vector3 SpherePush(SphereCollider s, Collider c)
        {
            Vector3 center = s.WorldCenter, d = center - c.ClosestPoint(center);
            float r = s.WorldRadius, dist = d.magnitude;
            return dist >= r || dist < 1e-6f ? Vector3.zero : d * ((r - dist) / dist);
        }

        /// <summary>A box body goes by the world bounds: out along the axis where they overlap least.</summary>
        private static Vector3 BoxPush(Bounds a, Bounds b)
        {
            Vector3 push = Vector3.zero;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Mathf.Min(a.max[i], b.max[i]) - Mathf.Max(a.min[i], b.min[i]);
                if (o <= 0f) return Vector3.zero;
                if (o < least) { least = o; push = Vector3.zero; push[i] = a.center[i] < b.center[i] ? -o : o; }
            }
            return push;
        }

        private static void Triggers()
        {
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.Live).ToArray();
            var body = live.Select(c => c.attachedRigidbody).ToArray();
            var box = live.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                if (body[i] == null) continue;
                for (int j = 0; j < live.Length; j++)
                {
                    if (j == i || (body[j] != null && j < i) || body[j] == body[i]) continue;
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (!box[i].Intersects(box[j]) || !Touch(live[i], live[j])) continue;
                    now.Add(live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]));
                }
            }
            var events = new List<(string, Collider, Collider)>();
            foreach (var p in now) events.Add((touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p.Item1, p.Item2));
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) events.Add(("OnTriggerExit", p.Item1, p.Item2));
            touching = now;
            foreach (var (message, a, b) in events) { Send(a, message, b); Send(b, message, a); }
        }

        private static void Send(Collider self, string message, Collider other)
        {
            if (self.destroyed || self.gameObject == null) return;
            var go = self.gameObject;
            if (go.activeInHierarchy) go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Spheres are tested exactly against the other shape; two boxes by their bounds.</summary>
        private static bool Touch(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return Reaches(b, sa.WorldCenter, sa.WorldRadius);
            if (b is SphereCollider sb) return Reaches(a, sb.WorldCenter, sb.WorldRadius);
            return true;
        }
        private static bool Reaches(Collider c, Vector3 center, float radius) => (c.ClosestPoint(center) - center).sqrMagnitude <= radius * radius;

        private static bool InMask(Collider c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Every hit of a ray (or of a sphere of radius inflate swept along it), nearest first.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float inflate, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-9f) return hits;
            Vector3 dir = direction / len;
            foreach (var c in colliders.ToArray())
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                if (!c.Cast(origin, dir, inflate, out float t, out Vector3 n) || t > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = t, normal = n, point = origin + dir * t - n * inflate });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => First(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>Fills results with up to its length of hits, nearest first; returns how many.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, 0f, maxDistance, layerMask);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>A sphere swept along the ray (a box is grown by the radius); point is on the collider.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => First(Cast(origin, direction, radius, maxDistance, layerMask), out hitInfo);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int n = 0;
            foreach (var c in colliders.ToArray())
            {
                if (n >= results.Length) break;
                if (c.Live && InMask(c, layerMask) && Reaches(c, position, radius)) results[n++] = c;
            }
            return n;
        }
    }
}
