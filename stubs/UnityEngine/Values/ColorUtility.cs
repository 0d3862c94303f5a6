// Stand-in for UnityEngine.ColorUtility (Unity engine color text helpers), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Conversion between Color and HTML-style color strings.</summary>
    public static class ColorUtility
    {
        // Named colors accepted by TryParseHtmlString (the usual HTML names), as 0xRRGGBB.
        private static readonly Dictionary<string, uint> NamedColors =
            new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
            {
                { "red", 0xFF0000 },
                { "cyan", 0x00FFFF },
                { "aqua", 0x00FFFF },
                { "blue", 0x0000FF },
                { "darkblue", 0x0000A0 },
                { "lightblue", 0xADD8E6 },
                { "purple", 0x800080 },
                { "yellow", 0xFFFF00 },
                { "lime", 0x00FF00 },
                { "fuchsia", 0xFF00FF },
                { "magenta", 0xFF00FF },
                { "white", 0xFFFFFF },
                { "silver", 0xC0C0C0 },
                { "grey", 0x808080 },
                { "gray", 0x808080 },
                { "black", 0x000000 },
                { "orange", 0xFFA500 },
                { "brown", 0xA52A2A },
                { "maroon", 0x800000 },
                { "green", 0x008000 },
                { "olive", 0x808000 },
                { "navy", 0x000080 },
                { "teal", 0x008080 },
            };

        /// <summary>Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (hex digits in either case) or a
        /// color name such as "red". Alpha defaults to 1. On failure color is (0, 0, 0, 0).</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();

            if (s[0] != '#')
            {
                if (!NamedColors.TryGetValue(s, out uint rgb)) return false;
                color = FromBytes((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
                return true;
            }

            string hex = s.Substring(1);
            foreach (char ch in hex)
            {
                if (!Uri.IsHexDigit(ch)) return false;
            }

            switch (hex.Length)
            {
                case 3:
                case 4:
                {
                    byte r = Nibble(hex[0]), g = Nibble(hex[1]), b = Nibble(hex[2]);
                    byte a = hex.Length == 4 ? Nibble(hex[3]) : (byte)255;
                    color = FromBytes(r, g, b, a);
                    return true;
                }
                case 6:
                case 8:
                {
                    byte r = Pair(hex, 0), g = Pair(hex, 2), b = Pair(hex, 4);
                    byte a = hex.Length == 8 ? Pair(hex, 6) : (byte)255;
                    color = FromBytes(r, g, b, a);
                    return true;
                }
                default:
                    return false;
            }
        }

        /// <summary>"RRGGBB" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGB(Color color)
            => string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}",
                ToByte(color.r), ToByte(color.g), ToByte(color.b));

        /// <summary>"RRGGBBAA" in upper-case hex, without '#'.</summary>
        public static string ToHtmlStringRGBA(Color color)
            => string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}",
                ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));

        private static Color FromBytes(byte r, byte g, byte b, byte a)
            => new Color(r / 255f, g / 255f, b / 255f, a / 255f);

        // Channel in [0, 1] to 0..255, rounded to nearest.
        private static byte ToByte(float channel)
            => (byte)Math.Round(Mathf.Clamp01(channel) * 255f, MidpointRounding.AwayFromZero);

        // One hex digit doubled ("f" -> 0xFF).
        private static byte Nibble(char ch)
        {
            int v = Convert.ToInt32(ch.ToString(), 16);
            return (byte)(v * 17);
        }

        private static byte Pair(string hex, int start)
            => byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }
}
