// Stand-in for the Blend Modes asset (namespace BlendModes): the effect holds its blend mode and tint colour;
// nothing is drawn.
using UnityEngine;

namespace BlendModes
{
    public enum BlendMode { Normal }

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
