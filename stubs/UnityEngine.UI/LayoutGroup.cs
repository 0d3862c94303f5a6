// Stand-in for UnityEngine.UI's layout groups and UnityEngine.RectOffset (Unity UI): they hold the
// padding and spacing that the game reads to size its scroll content; a horizontal group places its
// active children left to right after the frame's scripts, as the canvas rebuild does (x only).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;
        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        void LateUpdate() => SetLayoutHorizontal();

        public void SetLayoutHorizontal()
        {
            if (!(transform is RectTransform self)) return;
            float x = self.rect.xMin + padding.left;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform rt) || !child.gameObject.activeSelf) continue;
                rt.localPosition = new Vector3(x + rt.rect.width * rt.pivot.x, rt.localPosition.y, rt.localPosition.z);
                x += rt.rect.width + spacing;
            }
        }
    }
}
