// Stand-in for UnityEngine.Random (Unity engine random number helpers), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>Static random numbers backed by one System.Random. Call InitState(seed) to make a
    /// run repeatable. Calls are serialized with a lock so parallel tests cannot corrupt the state.</summary>
    public static class Random
    {
        private static readonly object Gate = new object();
        private static System.Random _rng = new System.Random();

        /// <summary>Restarts the sequence from seed; the same seed gives the same values.</summary>
        public static void InitState(int seed)
        {
            lock (Gate)
            {
                _rng = new System.Random(seed);
            }
        }

        /// <summary>Integer in [minInclusive, maxExclusive); returns min when min == max. When
        /// max &lt; min the range is (max, min] instead, as Unity does.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (Gate)
            {
                if (minInclusive < maxExclusive)
                {
                    long span = (long)maxExclusive - minInclusive;
                    return (int)(minInclusive + (long)(_rng.NextDouble() * span));
                }
                long back = (long)minInclusive - maxExclusive;
                return (int)(minInclusive - (long)(_rng.NextDouble() * back));
            }
        }

        /// <summary>Float in [minInclusive, maxInclusive] (both ends can occur).</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>Float in [0, 1], both ends inclusive.</summary>
        public static float value
        {
            get
            {
                lock (Gate)
                {
                    // Next() is in [0, int.MaxValue - 1], so this reaches both 0 and 1.
                    return (float)(_rng.Next() / (double)(int.MaxValue - 1));
                }
            }
        }

        /// <summary>Uniformly distributed point inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle, radius;
                lock (Gate)
                {
                    angle = _rng.NextDouble() * 2.0 * Math.PI;
                    radius = Math.Sqrt(_rng.NextDouble());
                }
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        /// <summary>Opaque color with hue, saturation and value drawn uniformly from the given
        /// ranges (each in [0, 1]).</summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            return Color.HSVToRGB(h, s, v);
        }
    }
}
