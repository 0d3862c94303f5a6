// Stand-in for TextMesh Pro (TMPro): UI and 3-D texts that hold their string, colour and font; rich-text
// tags stay in the string as written; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
