// Stand-in for UnityEngine.UI.Slider (Unity UI): holds a value kept within [minValue, maxValue] and
// raises onValueChanged when the value changes (also when a new bound moves it). While a scene or
// prefab is being built the values are only stored, and enabling clamps them without an event, as
// Unity loads them.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        private void Set(float input, bool sendCallback = true)
        {
            if (!gameObject.inScene) { m_Value = input; return; }
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
        private void OnEnable() => Set(m_Value, false);
    }
}
