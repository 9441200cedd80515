// Stand-in for Unity's UnityEngine.UI.Toggle (Unity is not on this machine): an on/off control. A click on an active,
// interactable toggle flips isOn; a change of isOn invokes onValueChanged and, in a ToggleGroup, turns the others off
// (a group that doesn't allow switching off keeps its last toggle on).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] Graphic m_Graphic;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public Graphic graphic { get => m_Graphic; set { m_Graphic = value; ShowState(); } }

		public bool isOn { get => m_IsOn; set => Set(value, true); }
		public void SetIsOnWithoutNotify(bool value) => Set(value, false);

		public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			ShowState();
			if (sendCallback) m_OnValueChanged.Invoke(m_IsOn);
		}

		void ShowState() { if (m_Graphic != null) m_Graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true); }

		protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); ShowState(); }
		protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}
}
