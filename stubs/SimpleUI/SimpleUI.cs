// Stand-in for the SimpleUI kit (SimpleUI.ThreeD, SimpleUI.ScrollExtensions): a canvas mesh element scales
// its renderers; a scroll focus controller keeps the focused point and, when it has a content transform,
// keeps it moved so the point sits at the content's origin; a finger put down over its own rect (the canvas's
// origin at the screen's middle) drags the content sideways and, when lifted, the nearest point is focused.
using System.Collections.Generic;
using UnityEngine;

namespace SimpleUI.ThreeD
{
    public class CanvasMeshElement : MonoBehaviour
    {
        public Renderer[] rendererToScale;

        public void ScaleRenderer(float scale = 1f)
        {
            if (rendererToScale == null) return;
            foreach (var r in rendererToScale)
                if (r != null) r.transform.localScale = Vector3.one * scale;
        }
    }
}

namespace SimpleUI.ScrollExtensions
{
    /// <summary>Marks a scroll item that the focus controller can move to.</summary>
    public class DynamicScrollPoint : MonoBehaviour
    {
    }

    public class ScrollFocusController : MonoBehaviour
    {
        public List<DynamicScrollPoint> focusPoints = new List<DynamicScrollPoint>();
        public RectTransform content;
        private DynamicScrollPoint _first;

        /// <summary>The point focused at the start: setting it focuses it when nothing is focused yet.</summary>
        public DynamicScrollPoint first
        {
            get => _first;
            set { _first = value; if (current == null && value != null) MoveTo(value); }
        }
        public DynamicScrollPoint current { get; private set; }
        private float? dragX;
        private bool taken;

        void Update()
        {
            if (content == null) return;
            if (Input.GetMouseButtonDown(0)) taken = Over(Input.mousePosition);
            if (Input.GetMouseButton(0) && taken)
            {
                float x = Input.mousePosition.x;
                if (dragX.HasValue) content.anchoredPosition += new Vector2(x - dragX.Value, 0f);
                dragX = x;
                return;
            }
            if (!dragX.HasValue)
            {
                // Holds the focused point in place, also after the layout has moved it.
                if (current != null) MoveTo(current);
                return;
            }
            dragX = null;
            DynamicScrollPoint nearest = null;
            foreach (var p in focusPoints)
                if (p != null && (nearest == null || Mathf.Abs(p.transform.localPosition.x + content.anchoredPosition.x) < Mathf.Abs(nearest.transform.localPosition.x + content.anchoredPosition.x)))
                    nearest = p;
            if (nearest != null) MoveTo(nearest);
        }

        private bool Over(Vector3 screen)
        {
            Vector2 p = transform.InverseTransformPoint(screen - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            return transform is RectTransform rt && p.x >= rt.rect.xMin && p.x <= rt.rect.xMax && p.y >= rt.rect.yMin && p.y <= rt.rect.yMax;
        }

        public void MoveToBoard(DynamicScrollPoint point) => MoveTo(point);

        public void MoveTo(DynamicScrollPoint point)
        {
            current = point;
            if (content != null && point != null)
                content.anchoredPosition = new Vector2(-point.transform.localPosition.x, content.anchoredPosition.y);
        }
    }
}
