// Part of the stand-in for the Unity engine (Unity is not on this machine): the world that Unity's player loop would run.
// It keeps the live GameObjects and MonoBehaviours, calls their messages (found by reflection, as Unity does),
// runs a frame (Start, FixedUpdate, Update, Invoke, coroutines, async operations, LateUpdate, end of frame, destroys)
// and can be reset. The host drives it through StandInHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class StandInWorld
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroys = new List<KeyValuePair<float, Object>>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
		static float s_FixedAccumulator;

		internal static Scene DontDestroyScene => SceneManager.DontDestroyScene;

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float At;
			public float Repeat;
			public bool Cancelled;
		}

		// ---- registry ----
		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static void RegisterBehaviour(MonoBehaviour mb) { if (!mb.m_GameObject.m_IsAsset) s_Behaviours.Add(mb); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go;
		}

		internal static IEnumerable<GameObject> Roots(Scene scene)
		{
			foreach (GameObject go in LiveObjects())
				if (go.transform.m_Parent == null && go.m_Scene == scene) yield return go;
		}

		internal static void MoveToEnd(GameObject go)
		{
			if (go.transform.m_Parent != null || go.m_IsAsset) return;
			if (s_Objects.Remove(go)) s_Objects.Add(go);
		}

		internal static int RootIndex(Transform t)
		{
			int i = 0;
			foreach (GameObject go in Roots(t.m_GameObject.m_Scene)) { if (go.transform == t) return i; i++; }
			return 0;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
			}
		}

		// ---- messages ----
		/// <summary>Finds the method Unity would call for a message: the most derived one of that name, any access level. paramCount -1: any.</summary>
		internal static MethodInfo FindMessage(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			if (s_Messages.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == paramCount))
					{
						found = m;
						break;
					}
			s_Messages[key] = found;
			return found;
		}

		internal static object Call(Object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
			}
			return null;
		}

		internal static void Message(Object mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name, 0);
			if (m != null) Call(mb, m, null);
		}

		// ---- life ----
		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Message(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnableCalled = true;
				Message(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled) return;
			mb.m_EnableCalled = false;
			Message(mb, "OnDisable");
		}

		internal static void PropagateActive(GameObject go, bool active)
		{
			if (go.m_IsAsset) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) && IsLiveWhenActive(c)) NotifyBuiltIn(c, active && go.activeInHierarchy);
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				if (active)
				{
					if (go.activeInHierarchy) AwakeAndEnable(mb);
				}
				else
				{
					Disable(mb);
					StandInCoroutines.Stop(mb, s => true);
				}
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf && !ch.m_Destroyed) PropagateActive(ch.m_GameObject, active);
		}

		internal static void OnBehaviourEnabledChanged(Behaviour b, bool value)
		{
			if (b.m_GameObject.m_IsAsset) return;
			if (!(b is MonoBehaviour mb)) NotifyBuiltIn(b, value);
			else if (value) AwakeAndEnable(mb);
			else Disable(mb);
		}

		/// <summary>Raised once a frame right after the clock moves, before Start and Update: the engine's own per-frame work
		/// (canvas sizing, audio, video, animation), which Unity does for its built-in components.</summary>
		internal static event Action FrameTick;

		/// <summary>Tells an engine component (not a script, not the Transform) that it became live (enabled and active in the
		/// hierarchy) or stopped being so: its OnStandInActiveChanged, the engine's own OnEnable/OnDisable.</summary>
		internal static void NotifyBuiltIn(Component c, bool active)
		{
			if (c is MonoBehaviour || c is Transform || c.m_Destroyed) return;
			try { c.OnStandInActiveChanged(active); }
			catch (Exception e) { Debug.LogException(e, c); }
		}

		static bool IsLiveWhenActive(Component c) => !(c is Behaviour b) || b.m_Enabled;

		internal static void SendParentChanged(Transform t)
		{
			if (t.m_GameObject.m_IsAsset) return;
			foreach (Transform d in t.SelfAndDescendants())
				foreach (Component c in d.m_GameObject.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Message(mb, "OnTransformParentChanged");
			if (t.m_Parent != null)
				foreach (Component c in t.m_Parent.m_GameObject.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Message(mb, "OnTransformChildrenChanged");
		}

		internal static void SendDimensionsChanged(RectTransform rt)
		{
			if (rt.m_GameObject == null || !rt.m_GameObject.activeInHierarchy) return;
			foreach (Component c in rt.m_GameObject.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.m_EnableCalled) Message(mb, "OnRectTransformDimensionsChange");
		}

		internal static void SendToAll(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken) Message(mb, name);
		}

		internal static void MakeAsset(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants())
			{
				GameObject go = t.m_GameObject;
				go.m_IsAsset = true;
				s_Objects.Remove(go);
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb)
					{
						StandInCoroutines.Stop(mb, s => true);
						s_Behaviours.Remove(mb);
					}
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) s_TimedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			switch (obj)
			{
				case GameObject go:
					DestroyGameObject(go);
					break;
				case Transform t:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					DestroyComponent(c, true);
					c.m_GameObject?.m_Components.Remove(c);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) PropagateActive(go, false);
			var all = new List<Transform>(go.transform.SelfAndDescendants());
			foreach (Transform t in all)
				foreach (Component c in t.m_GameObject.m_Components.ToArray())
					if (!(c is Transform)) DestroyComponent(c, false);
			Transform tr = go.transform;
			if (tr.m_Parent != null)
			{
				tr.m_Parent.m_Children.Remove(tr);
				Transform p = tr.m_Parent;
				if (!p.m_Destroyed)
					foreach (Component c in p.m_GameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Message(mb, "OnTransformChildrenChanged");
			}
			foreach (Transform t in all)
			{
				t.m_Destroyed = true;
				t.m_GameObject.m_Destroyed = true;
				s_Objects.Remove(t.m_GameObject);
			}
		}

		static void DestroyComponent(Component c, bool notify)
		{
			if (c.m_Destroyed) return;
			if (notify && !(c is MonoBehaviour) && IsLiveWhenActive(c) && c.m_GameObject != null && c.m_GameObject.activeInHierarchy) NotifyBuiltIn(c, false);
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				StandInCoroutines.Stop(mb, s => true);
				CancelInvoke(mb, null);
				if (mb.m_Awoken) Message(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		static void RunDestroys()
		{
			for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroys[i].Key > Time.time) continue;
				Object o = s_TimedDestroys[i].Value;
				s_TimedDestroys.RemoveAt(i);
				if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o);
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			if (repeat == 0f) repeat = -1f;
			s_Invokes.Add(new InvokeEntry { Owner = mb, Method = method, At = Time.time + Math.Max(0f, time), Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (e.Owner == (object)mb && (method == null || e.Method == method)) e.Cancelled = true;
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		static void RunInvokes(int frame)
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled || e.At > Time.time) continue;
				if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
				if (e.Repeat > 0f) e.At += e.Repeat; else e.Cancelled = true;
				if (e.Repeat > 0f && !e.Owner.isActiveAndEnabled) continue;
				MethodInfo m = FindMessage(e.Owner.GetType(), e.Method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
				else Call(e.Owner, m, null);
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ---- async operations ----
		internal static void TrackOperation(AsyncOperation op) { if (!s_Operations.Contains(op)) s_Operations.Add(op); }

		static void RunOperations()
		{
			foreach (AsyncOperation op in s_Operations.ToArray())
			{
				op.Tick();
				if (!op.isDone) continue;
				s_Operations.Remove(op);
				op.FireCompleted();
			}
		}

		// ---- the frame ----
		static void RunStarts()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					any = true;
					MethodInfo m = FindMessage(mb.GetType(), "Start", 0);
					if (m == null) continue;
					object r = Call(mb, m, null);
					if (r is IEnumerator routine && mb.isActiveAndEnabled) StandInCoroutines.Start(mb, routine, "Start");
				}
				if (!any) break;
			}
		}

		static void RunUpdate(string name)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Message(mb, name);
		}

		internal static void Frame(float step)
		{
			// The host picks each frame's step. Unity instead measures deltaTime from real time
			// and caps it at Time.maximumDeltaTime.
			Time.Advance(step);
			try { FrameTick?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			SceneManager.RunPendingLoads();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			// The number of fixed steps in one frame has no upper bound here. In Unity it is
			// limited by Time.maximumDeltaTime.
			while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.s_FixedTime += Time.fixedDeltaTime;
				// No physics step follows FixedUpdate here, while Unity simulates physics and
				// sends the collision and trigger messages after each FixedUpdate.
				RunUpdate("FixedUpdate");
			}
			RunUpdate("Update");
			RunInvokes(Time.frameCount);
			RunOperations();
			StandInCoroutines.Tick(false);
			RunUpdate("LateUpdate");
			StandInCoroutines.Tick(true);
			RunDestroys();
		}

		/// <summary>Destroys every live object now (OnDisable, OnDestroy), as the player does when it unloads.</summary>
		internal static void DestroyAll()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
		}

		internal static void Reset()
		{
			DestroyAll();
			foreach (Object o in s_DestroyQueue.ToArray()) if (Object.IsAlive(o)) o.m_Destroyed = true;
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			s_TimedDestroys.Clear();
			s_Invokes.Clear();
			s_Operations.Clear();
			s_FixedAccumulator = 0f;
			StandInCoroutines.Clear();
			Time.ResetClock();
		}
	}
}
