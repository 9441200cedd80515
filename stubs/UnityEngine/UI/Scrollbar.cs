// Stand-in for Unity's UnityEngine.UI.Scrollbar (Unity is not on this machine): a value from 0 to 1 and the handle's size; a change of value invokes onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }

		public float value { get => m_Value; set => Set(value, true); }

		public void SetValueWithoutNotify(float input) => Set(input, false);

		void Set(float input, bool sendCallback)
		{
			float before = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (before != m_Value && sendCallback) m_OnValueChanged.Invoke(m_Value);
		}
	}
}
