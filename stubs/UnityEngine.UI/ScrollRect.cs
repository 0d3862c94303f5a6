// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): holds its content and its normalized scroll
// position, raising onValueChanged when the position changes (not while a scene or prefab is being
// built); nothing is laid out or drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private Vector2 m_NormalizedPosition;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set
            {
                if (m_NormalizedPosition.x == value) return;
                m_NormalizedPosition.x = value;
                if (gameObject.inScene) m_OnValueChanged.Invoke(m_NormalizedPosition);
            }
        }
    }
}
