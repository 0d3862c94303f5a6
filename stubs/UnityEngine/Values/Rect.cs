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

        public Rect(Vector2 position, Vector2 size)
        {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        /// <summary>The minimum corner (x, y).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector2 position
        {
            get => new Vector2(x, y);
            set { x = value.x; y = value.y; }
        }

        /// <summary>(width, height).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector2 size
        {
            get => new Vector2(width, height);
            set { width = value.x; height = value.y; }
        }

        /// <summary>Middle point; setting moves the rectangle and keeps its size.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Vector2 center
        {
            get => new Vector2(x + width / 2f, y + height / 2f);
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        /// <summary>Left edge; setting keeps xMax fixed.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public float xMin
        {
            get => Math.Min(x, x + width);
            set { float oldMax = xMax; x = value; width = oldMax - x; }
        }

        /// <summary>Right edge; setting keeps xMin fixed.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public float xMax
        {
            get => Math.Max(x, x + width);
            set => width = value - x;
        }

        /// <summary>Bottom edge; setting keeps yMax fixed.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public float yMin
        {
            get => Math.Min(y, y + height);
            set { float oldMax = yMax; y = value; height = oldMax - y; }
        }

        /// <summary>Top edge; setting keeps yMin fixed.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public float yMax
        {
            get => Math.Max(y, y + height);
            set => height = value - y;
        }

        /// <summary>True when point is within [xMin, xMax) x [yMin, yMax).</summary>
        public bool Contains(Vector2 point)
            => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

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
