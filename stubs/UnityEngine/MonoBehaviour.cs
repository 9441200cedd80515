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

		public void StopCoroutine(Coroutine routine) { if (routine != null) StandInCoroutines.Stop(this, c => c == routine.m_State); }
		public void StopCoroutine(string methodName) => StandInCoroutines.Stop(this, c => c.MethodName == methodName);

		// ---- Invoke ----
		public void Invoke(string methodName, float time) => StandInWorld.AddInvoke(this, methodName, time, -1f);
	}
}
