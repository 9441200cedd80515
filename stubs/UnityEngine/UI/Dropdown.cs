// Stand-in for Unity's UnityEngine.UI.Dropdown (Unity is not on this machine): a list of options and the chosen one. A change
// of value invokes onValueChanged and shows the option in captionText/captionImage; a click opens the list (IsExpanded),
// and the host picks by setting value, which closes it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;

			public OptionData() { }

			public string text { get => m_Text; set => m_Text = value; }
			public Sprite image { get => m_Image; set => m_Image = value; }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] Text m_CaptionText;
		[SerializeField] Image m_CaptionImage;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		[NonSerialized] bool m_Expanded;

		public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public int value
		{
			get => m_Value;
			set
			{
				m_Expanded = false;
				if (m_Value == value) return;
				m_Value = value;
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
			if (m_CaptionText != null) m_CaptionText.text = data?.text ?? "";
			if (m_CaptionImage != null)
			{
				m_CaptionImage.sprite = data?.image;
				m_CaptionImage.enabled = data?.image != null;
			}
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void Show() { if (IsActive() && IsInteractable()) m_Expanded = true; }

		public virtual void OnPointerClick(PointerEventData eventData) => Show();
	}
}
