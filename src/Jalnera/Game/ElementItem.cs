/*
 * Selectable search result backed by a toggle. Turning it on raises onCallback with the item's
 * text and fades to the selected colour with white text. Turning it off fades back to white with
 * grey text.
 */
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class ElementItem : ISearchItem
	{
		[SerializeField]
		protected Toggle m_TogClick;
		[SerializeField]
		private Color m_SeletedColor;
		public event UnityAction<string> onCallback;
		public string NoFormatContent { get; set; }

		public override void Init()
		{
			m_TogClick.onValueChanged.AddListener(OnToggleSwitch);
		}

		void OnToggleSwitch(bool isOn)
		{
			if (isOn)
			{
				onCallback?.Invoke(Content);
				m_ImageBg.CrossFadeColor(m_SeletedColor, 0.1f, true, false);
				m_Text.color = Color.white;
			}
			else
			{
				m_ImageBg.CrossFadeColor(Color.white, 0.1f, true, false);
				m_Text.color = Color.grey;
			}
		}

		private void OnDestroy()
		{
			m_TogClick.onValueChanged.RemoveAllListeners();
		}

		public override void Recycle()
		{
			base.Recycle();
			// Detached from its toggle group so that a pooled item is not left in its old group.
			m_TogClick.group = null;
		}

		public void SetGroup(ToggleGroup group)
		{
			m_TogClick.group = group;
		}
	}
}
