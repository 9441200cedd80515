// Stand-in for Unity's UnityEngine.Component (Unity is not on this machine): a part attached to a GameObject;
// the GetComponent family forwards to the GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;

		internal override string GetName() => m_GameObject != null ? m_GameObject.name : m_Name;
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }

		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

		/// <summary>For the engine's own components (not scripts): called by the stand-in world with true when the component
		/// becomes live (enabled, for a Behaviour, and active in the hierarchy) and false when it stops being so.</summary>
		internal virtual void OnStandInActiveChanged(bool active) { }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}
}
