// Stand-in for UnityEngine.UI.InputField (Unity UI): holds its text and raises onValueChanged when
// the text changes (not while a scene or prefab is being built); a click focuses it (selects it in the event system).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (gameObject.inScene) m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) Select();
        }
    }
}
