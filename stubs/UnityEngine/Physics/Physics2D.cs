// Stand-in for Unity's 2-D physics (Unity engine core): Collider2D, BoxCollider2D, CircleCollider2D,
// Collision2D, RaycastHit2D, DistanceJoint2D and Physics2D. Shapes lie in the x/y plane at their object's
// position plus offset, scaled by lossyScale, rotation ignored. Each fixed step (run by Physics.cs) any
// two live 2-D colliders that overlap touch, no body needed: OnTriggerEnter2D/Stay2D/Exit2D(Collider2D)
// when one is a trigger, else OnCollisionEnter2D/Stay2D/Exit2D(Collision2D), sent to both objects.
// An enabled DistanceJoint2D keeps its anchor at its distance from connectedAnchor (a world point);
// with autoConfigureDistance it only follows the current distance.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        protected Collider2D() { Physics2D.Register(this); }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Bounds bounds
        {
            get { Rect r = Area; return new Bounds(new Vector3(r.center.x, r.center.y, transform.position.z), new Vector3(r.width, r.height, 0f)); }
        }
        public bool OverlapPoint(Vector2 point) => Contains(point);

        internal Vector2 WorldCenter => transform.position + Vector3.Scale(m_Offset, transform.lossyScale);
        internal abstract Rect Area { get; }
        internal abstract bool Contains(Vector2 p);
        internal abstract Vector2 Closest(Vector2 p);
        internal bool Live => !destroyed && isActiveAndEnabled;
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Rect Area
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float w = Mathf.Abs(m_Size.x * s.x), h = Mathf.Abs(m_Size.y * s.y);
                Vector2 c = WorldCenter;
                return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
            }
        }
        internal override bool Contains(Vector2 p) { Rect r = Area; return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax; }
        internal override Vector2 Closest(Vector2 p) { Rect r = Area; return new Vector2(Mathf.Clamp(p.x, r.xMin, r.xMax), Mathf.Clamp(p.y, r.yMin, r.yMax)); }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        internal override Rect Area { get { float r = WorldRadius; Vector2 c = WorldCenter; return new Rect(c.x - r, c.y - r, 2f * r, 2f * r); } }
        internal override bool Contains(Vector2 p) => (p - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = WorldCenter, d = p - c;
            return Contains(p) ? p : c + d.normalized * WorldRadius;
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider, Collider2D otherCollider) { this.collider = collider; this.otherCollider = otherCollider; }
        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }
        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class DistanceJoint2D : Behaviour
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public float distance { get; set; } = 1f;
        public bool maxDistanceOnly { get; set; }
        public bool autoConfigureDistance { get; set; } = true;

        public DistanceJoint2D() { Physics2D.Register(this); }

        /// <summary>Moves the object so that its anchor keeps the distance (at most the distance when
        /// maxDistanceOnly) and takes the velocity along the rope off a Rigidbody it carries.</summary>
        internal void Step()
        {
            // Unity's DistanceJoint2D needs a Rigidbody2D and acts through it, but this stub moves
            // the transform directly and only adjusts the 3-D Rigidbody's velocity; without one,
            // the object is still moved.
            Vector2 a = transform.TransformPoint(anchor), d = a - connectedAnchor;
            float len = d.magnitude;
            if (autoConfigureDistance) { distance = len; return; }
            if (len < 1e-6f || (maxDistanceOnly ? len <= distance : Mathf.Abs(len - distance) < 1e-6f)) return;
            Vector2 n = d / len;
            transform.position += (Vector3)(n * (distance - len));
            var rb = GetComponent<Rigidbody>();
            if (rb == null) return;
            float along = Vector2.Dot(rb.velocity, n);
            if (len > distance ? along > 0f : along < 0f) rb.velocity -= (Vector3)(n * along);
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = Physics.DefaultRaycastLayers;
        public const int AllLayers = Physics.AllLayers;

        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<DistanceJoint2D> joints = new List<DistanceJoint2D>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Register(Collider2D c) { Physics.Hook(); colliders.Add(c); }
        internal static void Register(DistanceJoint2D j) { Physics.Hook(); joints.Add(j); }
        internal static void Clear() { colliders.Clear(); joints.Clear(); touching.Clear(); }

        internal static void Step(float dt)
        {
            joints.RemoveAll(j => j.destroyed);
            foreach (var j in joints.ToArray()) if (!j.destroyed && j.isActiveAndEnabled) j.Step();
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.Live).ToArray();
            var area = live.Select(c => c.Area).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlaps(area[i], area[j]) && Touch(live[i], live[j]))
                        now.Add(live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]));
            var events = new List<(string, Collider2D, Collider2D)>();
            foreach (var p in now) events.Add((touching.Contains(p) ? "Stay2D" : "Enter2D", p.Item1, p.Item2));
            // In this stub, a pair whose collider was destroyed or disabled is dropped with no
            // Exit2D message. Unity by default (Physics2D.callbacksOnDisable) still sends the exit
            // callbacks in that case.
            foreach (var p in touching)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) events.Add(("Exit2D", p.Item1, p.Item2));
            touching = now;
            foreach (var (phase, a, b) in events)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)b : new Collision2D(b, a));
                Send(b, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)a : new Collision2D(a, b));
            }
        }

        private static void Send(Collider2D self, string message, object arg)
        {
            if (!self.destroyed && self.gameObject.activeInHierarchy)
                self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        private static bool Overlaps(Rect a, Rect b) => a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;

        private static bool Touch(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return (b.Closest(ca.WorldCenter) - ca.WorldCenter).sqrMagnitude <= ca.WorldRadius * ca.WorldRadius;
            if (b is CircleCollider2D cb) return (a.Closest(cb.WorldCenter) - cb.WorldCenter).sqrMagnitude <= cb.WorldRadius * cb.WorldRadius;
            return true;
        }

        private static IEnumerable<Collider2D> Query(int layerMask) =>
            colliders.ToArray().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>The first collider along the segment; one that holds the start is hit there.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            Vector2 d = end - start;
            foreach (var c in Query(layerMask))
            {
                if (!Segment(c, start, d, out float t, out Vector2 normal) || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = start + d * t, normal = normal, fraction = t, distance = d.magnitude * t };
            }
            return best;
        }

        /// <summary>Colliders holding the point, in increasing z of their objects.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Query(layerMask).Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).ToArray();

        private static bool Segment(Collider2D c, Vector2 s, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0f; normal = -d.normalized;
            if (c.Contains(s)) return true;
            if (c is CircleCollider2D circle)
            {
                Vector2 m = s - circle.WorldCenter;
                float a = Vector2.Dot(d, d), b = Vector2.Dot(m, d), k = m.sqrMagnitude - circle.WorldRadius * circle.WorldRadius;
                float disc = b * b - a * k;
                if (a < 1e-12f || disc < 0f) return false;
                t = (-b - Mathf.Sqrt(disc)) / a;
                normal = (s + d * t - circle.WorldCenter).normalized;
                return t >= 0f && t <= 1f;
            }
            Rect r = c.Area;
            float near = 0f, far = 1f;
            for (int i = 0; i < 2; i++)
            {
                float lo = i == 0 ? r.xMin : r.yMin, hi = i == 0 ? r.xMax : r.yMax;
                if (Mathf.Abs(d[i]) < 1e-12f) { if (s[i] < lo || s[i] > hi) return false; continue; }
                float t1 = (lo - s[i]) / d[i], t2 = (hi - s[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > near) { near = t1; normal = i == 0 ? new Vector2(d.x > 0f ? -1f : 1f, 0f) : new Vector2(0f, d.y > 0f ? -1f : 1f); }
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }
}
