// Stand-in for UnityEngine.Ray (Unity engine value type), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Half-line from origin along direction; direction is always kept unit length.</summary>
    [Serializable]
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get => _origin;
            set => _origin = value;
        }

        /// <summary>Unit direction; a set value is normalized.</summary>
        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }

        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", _origin, _direction);
    }
}
