// Stand-in for UnityEngine.UI.Toggle and ToggleGroup (Unity UI): a click flips isOn; a change raises
// onValueChanged(isOn) (not while a scene or prefab is being built). In a group, turning one toggle on
// turns the others off, and the last one on stays on unless the group allows switching off.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isOn { get => m_IsOn; set => Set(value); }
        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                if (value == null || !isActiveAndEnabled) return;
                if (!value.toggles.Contains(this)) value.toggles.Add(this);
                if (m_IsOn) value.NotifyToggleOn(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
                && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            if (gameObject.inScene) m_OnValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) isOn = !isOn;
        }

        private void OnEnable() { if (m_Group != null) group = m_Group; }
        private void OnDisable() => m_Group?.toggles.Remove(this);
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        internal bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false;
        }
    }
}
