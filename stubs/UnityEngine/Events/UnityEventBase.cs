// Stand-in for Unity's UnityEngine.Events.UnityEventBase (Unity is not on this machine): an ordered list of listeners.
// Invoke calls a snapshot of the list, so a listener may add or remove listeners while it runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
		protected void RemoveCall(Delegate call) { int i = m_Calls.LastIndexOf(call); if (i >= 0) m_Calls.RemoveAt(i); }
		public void RemoveAllListeners() => m_Calls.Clear();
		protected Delegate[] Calls() => m_Calls.ToArray();

	}
}
