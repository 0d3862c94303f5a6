// Stand-in for UnityEngine.ColorUtility (Unity engine color text helpers), written for this project's scripts.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Conversion between Color and HTML-style color strings.</summary>
    public static class ColorUtility
    {
        /// <summary>Parses "#RRGGBB" or "#RRGGBBAA" (hex digits in either case); alpha defaults to 1.
        /// On failure color is (0, 0, 0, 0).</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            string hex = htmlString?.Trim() ?? "";
            if (!hex.StartsWith("#") || (hex.Length != 7 && hex.Length != 9)) return false;
            if (!uint.TryParse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 7) v = v << 8 | 0xFF;
            color = new Color((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        /// <summary>"RRGGBBAA" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGBA(Color color)
            => string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}",
                ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));

        // Channel in [0, 1] to 0..255, rounded to nearest.
        private static byte ToByte(float channel)
            => (byte)Math.Round(Mathf.Clamp01(channel) * 255f, MidpointRounding.AwayFromZero);
    }
}
