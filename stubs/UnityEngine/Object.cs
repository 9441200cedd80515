// Stand-in for Unity's UnityEngine.Object (Unity is not on this machine): base of every engine object.
// Keeps a name and an instance id; a destroyed object compares equal to null (operator ==, implicit bool) as in Unity.
// Instantiate/Destroy/DontDestroyOnLoad/FindObjectOfType are handed to the stand-in world (StandInWorld, StandInClone).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		// Unity numbers the objects made at run time below zero, down from past its own; every object here is made at run time,
		// so the ids count down from below the negative names that the game gives its notices and cached components (to -10000).
		static int s_NextId = -20000;
		[NonSerialized] internal int m_InstanceID = Interlocked.Decrement(ref s_NextId);
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal string m_Name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) { m_Name = value; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => m_InstanceID;
		public override int GetHashCode() => m_InstanceID;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !IsAlive(b);
			if (ReferenceEquals(b, null)) return !IsAlive(a);
			return false;
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object exists) => IsAlive(exists);

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object => (T)StandInClone.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)StandInClone.Instantiate(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)StandInClone.Instantiate(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)StandInClone.Instantiate(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)StandInClone.Instantiate(original, parent, false, position, rotation);

		// ---- Destroy ----
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			StandInWorld.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			StandInWorld.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsAlive(go)) return;
			go.transform.root.gameObject.m_Scene = StandInWorld.DontDestroyScene;
		}

		// ---- Find ----
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			var list = new List<T>();
			foreach (Object o in StandInWorld.FindObjects(typeof(T), includeInactive)) list.Add((T)o);
			return list.ToArray();
		}
	}

	[Flags]
	public enum HideFlags
	{
		HideInHierarchy = 1,
		DontSave = 52
	}
}
