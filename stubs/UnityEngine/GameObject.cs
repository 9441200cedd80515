// Stand-in for Unity's UnityEngine.GameObject (Unity is not on this machine): a named node holding a Transform and components.
// AddComponent awakes a MonoBehaviour when the object is active; SetActive calls OnEnable/OnDisable down the tree.
// Placeholder prefab assets (m_IsAsset) live outside any scene and never run; Instantiate makes live copies of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal Scene m_Scene;
		[NonSerialized] string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }

		public GameObject(string name, params Type[] components)
		{
			m_Name = name ?? "";
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			AttachRaw(rect ? new RectTransform() : new Transform());
			m_Scene = SceneManager.GetActiveScene();
			StandInWorld.Register(this);
			if (components != null)
				foreach (Type t in components)
					if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		/// <summary>Makes an object that is not in a scene: a prefab placeholder (asset) or the shell of a copy under construction.</summary>
		internal GameObject(string name, bool asset, bool rect)
		{
			m_Name = name ?? "";
			m_IsAsset = asset;
			AttachRaw(rect ? new RectTransform() : new Transform());
		}

		internal static GameObject CreateAsset(string name) => new GameObject(name, true, false);

		internal T AttachRaw<T>(T c) where T : Component
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public Transform transform => m_Components.Count > 0 ? m_Components[0] as Transform : null;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, while Unity only accepts layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// This stub accepts any tag, and null becomes "Untagged"; Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_Tag == tag;
		public Scene scene => m_IsAsset ? default(Scene) : transform.root.gameObject.m_Scene;

		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset || m_Destroyed) return false;
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			bool after = activeInHierarchy;
			if (before != after) StandInWorld.PropagateActive(this, after);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (componentType == typeof(RectTransform)) return transform as RectTransform ?? ReplaceWithRectTransform();
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(componentType, true);
			AttachRaw(c);
			if (c is MonoBehaviour mb)
			{
				StandInClone.InitSerializedCollections(mb);
				StandInWorld.RegisterBehaviour(mb);
				if (activeInHierarchy) StandInWorld.AwakeAndEnable(mb);
			}
			else if (activeInHierarchy && (!(c is Behaviour b) || b.m_Enabled)) StandInWorld.NotifyBuiltIn(c, true);
			return c;
		}

		RectTransform ReplaceWithRectTransform()
		{
			Transform old = transform;
			var rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			foreach (Transform ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
			old.m_Children.Clear();
			old.m_Destroyed = true;
			m_Components[0] = rt;
			return rt;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in m_Components) if (c is T t) results.Add(t); }

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Component c in Walk(includeInactive)) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in Walk(includeInactive)) if (c is T t) results.Add(t);
		}

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive)
		{
			foreach (Component c in WalkUp(includeInactive)) if (c is T t) return t;
			return default(T);
		}

		/// <summary>Components of this object and its descendants, depth first; inactive objects are skipped unless asked for.</summary>
		internal IEnumerable<Component> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !m_IsAsset) yield break;
			if (!includeInactive && m_IsAsset && !m_ActiveSelf) yield break;
			foreach (Component c in m_Components.ToArray()) yield return c;
			foreach (Transform ch in transform.m_Children.ToArray())
				foreach (Component c in ch.m_GameObject.Walk(includeInactive)) yield return c;
		}

		IEnumerable<Component> WalkUp(bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!includeInactive && !go.m_IsAsset && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray()) yield return c;
			}
		}

		// ---- messages ----

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in StandInWorld.LiveObjects())
				{
					if (go.transform.m_Parent != null || go.name != rootName || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in StandInWorld.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

	}
}
