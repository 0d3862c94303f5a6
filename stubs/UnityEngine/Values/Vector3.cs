// Stand-in for UnityEngine.Vector3 (Unity engine value type), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>3D vector of floats (Unity's left-handed space: +x right, +y up, +z forward).
    /// Public fields x/y/z so JSON like {"x":1,"y":2,"z":3} round-trips.</summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 1e-05f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>z is 0.</summary>
        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public float sqrMagnitude => x * x + y * y + z * z;

        [Newtonsoft.Json.JsonIgnore]
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        /// <summary>Unit-length copy, or zero when the length is 1e-5 or less.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector3 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > kEpsilon ? this / mag : zero;
            }
        }

        /// <summary>Makes this vector unit length in place (zero if too short).</summary>
        public void Normalize() => this = normalized;

        /// <summary>Component-wise product.</summary>
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static float Dot(Vector3 lhs, Vector3 rhs) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;

        /// <summary>Cross product (the standard formula; Cross(right, up) == forward in Unity's space).</summary>
        public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
            => new Vector3(
                lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.x * rhs.y - lhs.y * rhs.x);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        /// <summary>Unsigned angle in degrees (0..180) between two directions; 0 if either is ~zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15) return 0f;
            double cos = Dot(from, to) / denominator;
            if (cos > 1.0) cos = 1.0;
            if (cos < -1.0) cos = -1.0;
            return (float)(Math.Acos(cos) * (180.0 / Math.PI));
        }

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>Spherical interpolation (t clamped to [0, 1]): the direction turns along the great
        /// circle from a to b while the length goes linearly from |a| to |b|.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float magA = a.magnitude;
            float magB = b.magnitude;
            if (magA < kEpsilon || magB < kEpsilon) return Lerp(a, b, t);

            Vector3 dirA = a / magA;
            Vector3 dirB = b / magB;
            float length = magA + (magB - magA) * t;
            double cos = Dot(dirA, dirB);
            if (cos > 1.0) cos = 1.0;
            if (cos < -1.0) cos = -1.0;
            double theta = Math.Acos(cos);

            Vector3 dir;
            if (theta < 1e-4)
            {
                dir = Lerp(dirA, dirB, t).normalized;
            }
            else if (Math.PI - theta < 1e-4)
            {
                // Opposite directions: any great circle works; turn about an axis perpendicular to a.
                Vector3 axis = Cross(dirA, Math.Abs(dirA.x) < 0.9f ? right : up).normalized;
                dir = Quaternion.AngleAxis((float)(theta * t * (180.0 / Math.PI)), axis) * dirA;
            }
            else
            {
                double sinTheta = Math.Sin(theta);
                float wa = (float)(Math.Sin((1.0 - t) * theta) / sinTheta);
                float wb = (float)(Math.Sin(t * theta) / sinTheta);
                dir = dirA * wa + dirB * wb;
            }
            return dir * length;
        }

        /// <summary>Moves current toward target by at most maxDistanceDelta, never overshooting.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float sqrDist = delta.sqrMagnitude;
            if (sqrDist == 0f || (maxDistanceDelta >= 0f && sqrDist <= maxDistanceDelta * maxDistanceDelta))
                return target;
            float dist = (float)Math.Sqrt(sqrDist);
            return current + delta / dist * maxDistanceDelta;
        }

        /// <summary>Projection of vector onto the line along onNormal (zero if onNormal is ~zero).</summary>
        public static Vector3 Project(Vector3 vector, Vector3 onNormal)
        {
            float sqrMag = Dot(onNormal, onNormal);
            if (sqrMag < Mathf.Epsilon) return zero;
            return onNormal * (Dot(vector, onNormal) / sqrMag);
        }

        /// <summary>Vector minus its component along planeNormal.</summary>
        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
            => vector - Project(vector, planeNormal);

        public static Vector3 Min(Vector3 a, Vector3 b)
            => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

        public static Vector3 Max(Vector3 a, Vector3 b)
            => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>Approximate equality: squared distance below 1e-10.</summary>
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            float dx = lhs.x - rhs.x;
            float dy = lhs.y - rhs.y;
            float dz = lhs.z - rhs.z;
            return dx * dx + dy * dy + dz * dz < 1e-10f;
        }

        public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

        /// <summary>Exact component equality (== is the approximate one), matching GetHashCode.</summary>
        public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        public override bool Equals(object other) => other is Vector3 v && Equals(v);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);

        /// <summary>"(1.0, 2.0, 3.0)": one decimal, invariant culture.</summary>
        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }
}
