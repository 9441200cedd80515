// Stand-in for Unity's UnityEngine.Events.UnityEventBase (Unity is not on this machine): an ordered list of listeners.
// Invoke calls a snapshot of the list, so a listener may add or remove listeners while it runs. The persistent listeners
// (a target object and its method's name, as a prefab or scene holds them: UnityEditor.Events.UnityEventTools) are
// serialized with the event, so a copy of a prefab calls them on the copy's objects; they come first, and
// RemoveAllListeners leaves them, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		[Serializable]
		sealed class PersistentCall
		{
			public Object target;
			public string methodName;
		}

		protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
		protected void RemoveCall(Delegate call) { int i = m_Calls.LastIndexOf(call); if (i >= 0) m_Calls.RemoveAt(i); }
		public void RemoveAllListeners() => m_Calls.Clear();

		internal void AddPersistentCall(Delegate call) =>
			m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });

		/// <summary>The persistent listeners (as delegates of the event's listener type) of live targets, then the others.</summary>
		protected Delegate[] Calls(Type type)
		{
			var calls = new List<Delegate>();
			foreach (PersistentCall p in m_PersistentCalls)
				if (Object.IsAlive(p.target)) calls.Add(Delegate.CreateDelegate(type, p.target, p.methodName));
			calls.AddRange(m_Calls);
			return calls.ToArray();
		}
	}
}
