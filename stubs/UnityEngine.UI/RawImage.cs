// Stand-in for UnityEngine.UI.RawImage (Unity UI): holds the texture it shows; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }
}
