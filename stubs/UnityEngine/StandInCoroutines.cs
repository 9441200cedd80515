// Part of the stand-in for the Unity engine (Unity is not on this machine): runs MonoBehaviour coroutines.
// A coroutine runs at once to its first yield; then, once a frame, it resumes when what it waits for is over:
// null (next frame), WaitForSeconds (scaled time), WaitForEndOfFrame (after LateUpdate), another Coroutine,
// an AsyncOperation, or a nested IEnumerator (CustomYieldInstruction, WWW... are such enumerators).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class CoroutineState
	{
		public MonoBehaviour Owner;
		public IEnumerator Root;
		public string MethodName;
		public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		public bool Done;
		public int ReadyFrame;
		public float ResumeAt = float.NegativeInfinity;
		public bool EndOfFrame;
		public CoroutineState WaitFor;
		public AsyncOperation WaitOp;
	}

	internal static class StandInCoroutines
	{
		static readonly List<CoroutineState> s_All = new List<CoroutineState>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!Object.IsAlive(owner) || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner?.m_GameObject != null ? owner.m_GameObject.m_Name : "") + "' is inactive!");
				return null;
			}
			var s = new CoroutineState { Owner = owner, Root = routine, MethodName = methodName };
			s.Stack.Push(routine);
			var handle = new Coroutine { m_State = s };
			s_All.Add(s);
			Step(s);
			return handle;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<CoroutineState> match)
		{
			foreach (CoroutineState s in s_All)
				if (s.Owner == (object)owner && !s.Done && match(s)) s.Done = true;
		}

		internal static void Clear() { s_All.Clear(); }

		static void Step(CoroutineState s)
		{
			s.ReadyFrame = 0;
			s.ResumeAt = float.NegativeInfinity;
			s.EndOfFrame = false;
			s.WaitFor = null;
			s.WaitOp = null;
			while (!s.Done)
			{
				if (s.Stack.Count == 0) { s.Done = true; return; }
				IEnumerator e = s.Stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex, s.Owner);
					s.Done = true;
					return;
				}
				if (s.Done) return;
				if (!moved) { s.Stack.Pop(); continue; }
				object y = e.Current;
				switch (y)
				{
					case WaitForSeconds w:
						s.ResumeAt = Time.time + w.m_Seconds;
						s.ReadyFrame = Time.frameCount + 1;
						return;
					case WaitForEndOfFrame _:
						s.EndOfFrame = true;
						return;
					case Coroutine c:
						if (c.m_State == null || c.m_State.Done) continue;
						s.WaitFor = c.m_State;
						return;
					case AsyncOperation op:
						if (op.isDone) s.ReadyFrame = Time.frameCount + 1;
						else s.WaitOp = op;
						return;
					case IEnumerator inner:
						s.Stack.Push(inner);
						continue;
					default:
						s.ReadyFrame = Time.frameCount + 1;
						return;
				}
			}
		}

		/// <summary>Resumes the coroutines whose wait is over: the ordinary pass after Update, or the end-of-frame pass.</summary>
		internal static void Tick(bool endOfFrame)
		{
			foreach (CoroutineState s in s_All.ToArray())
			{
				if (s.Done) continue;
				if (!Object.IsAlive(s.Owner) || !s.Owner.m_GameObject.activeInHierarchy) { s.Done = true; continue; }
				if (endOfFrame)
				{
					if (s.EndOfFrame) Step(s);
					continue;
				}
				if (s.EndOfFrame || Time.frameCount < s.ReadyFrame || Time.time < s.ResumeAt) continue;
				if (s.WaitFor != null && !s.WaitFor.Done) continue;
				if (s.WaitOp != null && !s.WaitOp.isDone) continue;
				Step(s);
			}
			s_All.RemoveAll(s => s.Done);
		}
	}
}
