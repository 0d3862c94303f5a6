// Stand-in for UnityEngine.UI.InputField (Unity UI): holds its text and raises onValueChanged when
// the text changes (not while a scene or prefab is being built); a click focuses it (selects it in the event system),
// and while focused a digit or letter key adds its character (Backspace removes the last one).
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

        private void Update()
        {
            if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject != gameObject) return;
            // A key counts on the frame it is pressed and still held (once per press).
            bool Typed(KeyCode k) => Input.GetKeyDown(k) && Input.GetKey(k);
            if (Typed(KeyCode.Backspace) && m_Text.Length > 0) text = m_Text.Substring(0, m_Text.Length - 1);
            for (var k = KeyCode.Alpha0; k <= KeyCode.Z; k++)
                if ((k <= KeyCode.Alpha9 || k >= KeyCode.A) && Typed(k)) text = m_Text + (char)k;
        }
    }
}
