// Stand-in for UnityEngine.Rect (Unity engine value type), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>2D rectangle given by its minimum corner (x, y) and its width and height.
    /// Public fields x/y/width/height for JSON.</summary>
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>(width, height).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector2 size => new Vector2(width, height);

        /// <summary>Middle point.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        /// <summary>Edges: left, right, bottom, top.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public float xMin => Math.Min(x, x + width);
        [Newtonsoft.Json.JsonIgnore]
        public float xMax => Math.Max(x, x + width);
        [Newtonsoft.Json.JsonIgnore]
        public float yMin => Math.Min(y, y + height);
        [Newtonsoft.Json.JsonIgnore]
        public float yMax => Math.Max(y, y + height);

        public static bool operator ==(Rect lhs, Rect rhs)
            => lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        public static bool operator !=(Rect lhs, Rect rhs) => !(lhs == rhs);

        public bool Equals(Rect other) => this == other;
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode()
            => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);

        /// <summary>"(x:0.00, y:0.00, width:1.00, height:1.00)", invariant culture.</summary>
        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})",
                x, y, width, height);
    }
}
