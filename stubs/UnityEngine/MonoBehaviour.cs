// Stand-in for Unity's UnityEngine.MonoBehaviour (Unity is not on this machine): a script component.
// Its Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy/OnApplication* methods (any access level)
// are found by reflection and called by the stand-in world (StandInWorld); coroutines and Invoke run in its frames.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_EnableCalled;

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return StandInCoroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = StandInWorld.FindMessage(GetType(), methodName, -1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StandInCoroutines.Start(this, routine, methodName);
		}

		[Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		public void StopCoroutine(IEnumerator routine) => StandInCoroutines.Stop(this, c => c.Root == routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) StandInCoroutines.Stop(this, c => c == routine.m_State); }
		public void StopCoroutine(string methodName) => StandInCoroutines.Stop(this, c => c.MethodName == methodName);
		public void StopAllCoroutines() => StandInCoroutines.Stop(this, c => true);

		// ---- Invoke ----
		public void Invoke(string methodName, float time) => StandInWorld.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => StandInWorld.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => StandInWorld.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => StandInWorld.CancelInvoke(this, methodName);
		public bool IsInvoking() => StandInWorld.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => StandInWorld.IsInvoking(this, methodName);
	}
}
