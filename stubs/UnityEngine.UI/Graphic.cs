// Stand-in for UnityEngine.UI's Graphic, Text and Image (Unity UI): they hold the text, sprite, colour
// and fill that the game sets; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public virtual Material material { get; set; }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => m_Color.a = alpha;
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => m_Color = targetColor;
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
    }

    public class Font : Object { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
    }
}
