// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (Unity engine color gradient), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>A color stop of a Gradient: color at time (0..1). Only rgb is used; alpha comes from
    /// the alpha keys.</summary>
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    /// <summary>An alpha stop of a Gradient: alpha at time (0..1).</summary>
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Color over [0, 1] from color keys and alpha keys, blended linearly between the
    /// neighboring keys and held constant before the first and after the last key.
    /// A new Gradient is opaque white (keys at times 0 and 1).</summary>
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f),
        };

        private GradientAlphaKey[] _alphaKeys =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f),
        };

        /// <summary>Color keys sorted by time. Getting returns a copy; set a whole array to change them.</summary>
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])_colorKeys.Clone();
            set
            {
                var keys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                _colorKeys = keys;
            }
        }

        /// <summary>Alpha keys sorted by time. Getting returns a copy; set a whole array to change them.</summary>
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])_alphaKeys.Clone();
            set
            {
                var keys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                _alphaKeys = keys;
            }
        }

        /// <summary>Color at time (clamped to [0, 1]). With no color keys rgb is white; with no
        /// alpha keys alpha is 1.</summary>
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color rgb = Color.white;
            GradientColorKey[] ck = _colorKeys;
            if (ck.Length > 0)
            {
                if (time <= ck[0].time) rgb = ck[0].color;
                else if (time >= ck[ck.Length - 1].time) rgb = ck[ck.Length - 1].color;
                else
                {
                    for (int i = 1; i < ck.Length; i++)
                    {
                        if (time <= ck[i].time)
                        {
                            float span = ck[i].time - ck[i - 1].time;
                            float t = span > 0f ? (time - ck[i - 1].time) / span : 1f;
                            rgb = Color.Lerp(ck[i - 1].color, ck[i].color, t);
                            break;
                        }
                    }
                }
            }

            float alpha = 1f;
            GradientAlphaKey[] ak = _alphaKeys;
            if (ak.Length > 0)
            {
                if (time <= ak[0].time) alpha = ak[0].alpha;
                else if (time >= ak[ak.Length - 1].time) alpha = ak[ak.Length - 1].alpha;
                else
                {
                    for (int i = 1; i < ak.Length; i++)
                    {
                        if (time <= ak[i].time)
                        {
                            float span = ak[i].time - ak[i - 1].time;
                            float t = span > 0f ? (time - ak[i - 1].time) / span : 1f;
                            alpha = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, t);
                            break;
                        }
                    }
                }
            }

            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }
    }
}
