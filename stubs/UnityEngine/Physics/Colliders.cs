// Stand-in for UnityEngine.Collider, BoxCollider and SphereCollider (Unity engine core): shapes in
// world space for the physics step and queries of Physics.cs. A box is an oriented box (position,
// rotation and lossyScale of its object; its bounds are the world box around it), a sphere is scaled
// by the largest axis of lossyScale. A scene file turns a collider off with "m_Enabled": false.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        protected Collider() { Physics.Register(this); }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null;
        /// <summary>The world-space box that encloses the shape.</summary>
        public abstract Bounds bounds { get; }
        /// <summary>The point of the shape nearest to position (position itself when inside).</summary>
        public abstract Vector3 ClosestPoint(Vector3 position);
        /// <summary>Ray (unit dir) against the shape grown by inflate; false when it misses or starts inside.</summary>
        internal abstract bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal);
        internal bool Live => !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        private Vector3 WorldCenter => transform.TransformPoint(m_Center);
        private Vector3 HalfSize
        {
            get { var s = Vector3.Scale(m_Size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }

        /// <summary>
        /// Unlike Unity, which gives an empty box for a collider that is disabled or whose object
        /// is inactive, this stub computes the box from the shape whether or not the collider is
        /// enabled or its object active.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 h = HalfSize, ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
                var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                                      Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                                      Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(WorldCenter, ext * 2f);
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 c = WorldCenter, h = HalfSize, q = Quaternion.Inverse(r) * (position - c);
            if (Mathf.Abs(q.x) <= h.x && Mathf.Abs(q.y) <= h.y && Mathf.Abs(q.z) <= h.z) return position;
            return c + r * new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Quaternion r = transform.rotation, inv = Quaternion.Inverse(r);
            Vector3 o = inv * (origin - WorldCenter), d = inv * dir, h = HalfSize + Vector3.one * inflate;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (Mathf.Abs(o[i]) > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            if (near > far || near < 0f) return false;
            var n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            distance = near;
            normal = r * n;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal Vector3 WorldCenter => transform.TransformPoint(m_Center);
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        /// <summary>
        /// This stub, too, returns the full box even when the collider is disabled or its object
        /// inactive, where Unity gives an empty one.
        /// </summary>
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter, d = position - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 c = WorldCenter, m = origin - c;
            float r = WorldRadius + inflate, b = Vector3.Dot(m, dir), k = m.sqrMagnitude - r * r;
            if (k <= 0f) return false;
            float disc = b * b - k;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (origin + dir * t - c).normalized;
            return true;
        }
    }
}
