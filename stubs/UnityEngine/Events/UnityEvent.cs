// Stand-in for Unity's UnityEngine.Events.UnityEvent and its generic forms (Unity is not on this machine):
// AddListener/RemoveListener keep the callbacks, Invoke calls them in the order they were added.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);
		public void Invoke() { foreach (Delegate d in Calls(typeof(UnityAction))) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls(typeof(UnityAction<T0>))) ((UnityAction<T0>)d)(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Calls(typeof(UnityAction<T0, T1>))) ((UnityAction<T0, T1>)d)(arg0, arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Calls(typeof(UnityAction<T0, T1, T2>))) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
	}
}
