// Stand-in for Unity's UnityEngine.Behaviour (Unity is not on this machine): a component that can be enabled and disabled;
// turning it on or off while its GameObject is active calls OnEnable/OnDisable.
using System;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_GameObject != null && m_GameObject.activeInHierarchy) StandInWorld.OnBehaviourEnabledChanged(this, value);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && IsAlive(this) && m_GameObject != null && m_GameObject.activeInHierarchy;
	}
}
