// Stand-in for Unity's UnityEngine.UI.ToggleGroup (Unity is not on this machine): of its toggles at most one is on; unless
// allowSwitchOff, one always is (the first registered at Start, when none was).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[System.NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		protected override void Start() { base.Start(); EnsureValidState(); }

		void EnsureValidState()
		{
			if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
			{
				m_Toggles[0].isOn = true;
				NotifyToggleOn(m_Toggles[0]);
			}
			Toggle first = null;
			foreach (Toggle t in m_Toggles.ToArray())
				if (t.isOn) { if (first == null) first = t; else t.isOn = false; }
		}

		public void NotifyToggleOn(Toggle toggle) => NotifyToggleOn(toggle, true);

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

		public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
	}
}
