// Stand-in for UnityEngine.Bounds (Unity engine value type), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Axis-aligned box stored as center and extents (half the size).
    /// center and extents are public fields, so `b.extents += v` works and JSON round-trips.</summary>
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        /// <summary>Full size (twice the extents).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector3 size => extents * 2f;

        /// <summary>Corners with the smallest and the largest coordinates.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector3 min => center - extents;
        [Newtonsoft.Json.JsonIgnore]
        public Vector3 max => center + extents;

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        /// <summary>True when the boxes overlap or touch.</summary>
        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x
                && aMin.y <= bMax.y && aMax.y >= bMin.y
                && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        /// <summary>True when point is inside the box or on its surface.</summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>Closest point of the box to point (point itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(
                Mathf.Clamp(point.x, lo.x, hi.x),
                Mathf.Clamp(point.y, lo.y, hi.y),
                Mathf.Clamp(point.z, lo.z, hi.z));
        }

        /// <summary>Grows the box to include bounds.</summary>
        public void Encapsulate(Bounds bounds) => SetMinMax(Vector3.Min(min, bounds.min), Vector3.Max(max, bounds.max));

        public static bool operator ==(Bounds lhs, Bounds rhs) => lhs.center == rhs.center && lhs.extents == rhs.extents;
        public static bool operator !=(Bounds lhs, Bounds rhs) => !(lhs == rhs);

        public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => center.GetHashCode() ^ (extents.GetHashCode() << 2);

        /// <summary>"Center: (0.0, 0.0, 0.0), Extents: (0.5, 0.5, 0.5)".</summary>
        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", center, extents);
    }
}
