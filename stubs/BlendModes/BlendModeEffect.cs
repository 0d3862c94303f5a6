// Stand-in for the Blend Modes asset (namespace BlendModes): the effect holds its blend mode and tint colour;
// nothing is drawn.
using UnityEngine;

namespace BlendModes
{
    public enum BlendMode { Normal, Darken, Multiply, ColorBurn, Lighten, Screen, ColorDodge, Overlay, SoftLight, HardLight, Difference, Exclusion }

    public class BlendModeEffect : MonoBehaviour
    {
        public BlendMode BlendMode { get; set; }
        public Color TintColor { get; set; } = Color.white;
    }

    public class DemoBlendModePicker : MonoBehaviour
    {
        public static BlendMode SelectedBlendMode;
    }
}
