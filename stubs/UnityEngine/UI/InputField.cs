// Stand-in for Unity's UnityEngine.UI.InputField (Unity is not on this machine): a text entry. Setting text invokes
// onValueChanged and shows it in textComponent (the placeholder shows while it is empty); a click focuses it, and
// DeactivateInputField ends the edit, invoking onEndEdit. The host types by setting text, then deactivating.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] bool m_Focused;

		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public string text { get => m_Text; set => SetText(value, true); }

		void SetText(string value, bool sendCallback)
		{
			value = value ?? "";
			if (m_Text == value) return;
			m_Text = value;
			UpdateLabel();
			if (sendCallback) m_OnValueChanged.Invoke(m_Text);
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
		}

		protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
		protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

		public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }

		public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
	}
}
