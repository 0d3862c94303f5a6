// Stand-in for UnityEngine.UI's Selectable and Button (Unity UI): a click from the host (or a test)
// invokes onClick when the button is active and interactable (and no CanvasGroup above turns that
// off). FindSelectableOnDown follows hierarchy order.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image ?? GetComponent<Image>(); set => m_TargetGraphic = value; }
        public bool IsInteractable() => m_Interactable && isActiveAndEnabled && CanvasGroup.AllowsInteraction(gameObject);
        /// <summary>The next active, interactable Selectable after this one in hierarchy order, or null.</summary>
        public Selectable FindSelectableOnDown()
        {
            var all = Engine.RootObjects().SelectMany(r => r.Walk(false)).SelectMany(g => g.GetComponents<Selectable>()).Where(s => s.isActiveAndEnabled).ToList();
            int i = all.IndexOf(this);
            return i < 0 ? null : all.Skip(i + 1).FirstOrDefault(s => s.IsInteractable());
        }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }
}
