// Stand-in for Unity's UnityEngine.AnimationClip (Unity is not on this machine): curves bound to properties of the objects
// under an animated one (path, component type, property such as "m_AnchoredPosition.y"), and events that call a function
// of the animated object's scripts at a time; its length is its last key or event.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal struct Binding
		{
			public string Path;
			public Type Type;
			public string Property;
			public AnimationCurve Curve;
		}

		[NonSerialized] internal readonly List<Binding> m_Bindings = new List<Binding>();
		[NonSerialized] readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get
			{
				float len = 0f;
				foreach (Binding b in m_Bindings)
					if (b.Curve != null && b.Curve.length > 0) len = Mathf.Max(len, b.Curve[b.Curve.length - 1].time);
				foreach (AnimationEvent e in m_Events) len = Mathf.Max(len, e.time);
				return len;
			}
		}

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
			if (curve != null) m_Bindings.Add(new Binding { Path = relativePath ?? "", Type = type, Property = propertyName, Curve = curve });
		}

		public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);

		/// <summary>Calls the functions of the events whose time is in (from, to] of play time on root's scripts, as Unity
		/// does (an error when no script has it); a looping clip's events come again each cycle.</summary>
		internal void FireEvents(GameObject root, float from, float to, bool loop)
		{
			float len = length;
			foreach (AnimationEvent e in m_Events.ToArray())
				for (float at = e.time; at <= to; at += len)
				{
					if (at > from && IsAlive(root))
					{
						bool heard = false;
						foreach (MonoBehaviour mb in root.GetComponents<MonoBehaviour>())
							if (StandInWorld.FindMessage(mb.GetType(), e.functionName, 0) is System.Reflection.MethodInfo m)
							{
								heard = true;
								StandInWorld.Call(mb, m, null);
							}
						if (!heard) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
					}
					if (!loop || len <= 0f) break;
				}
		}

		/// <summary>Writes every curve's value at time t into the objects under root.</summary>
		internal void Sample(GameObject root, float t)
		{
			foreach (Binding b in m_Bindings)
			{
				Transform target = b.Path.Length == 0 ? root.transform : root.transform.Find(b.Path);
				if (target != null) Apply(target, b, b.Curve.Evaluate(t));
			}
		}

		static void Apply(Transform target, Binding b, float v)
		{
			string prop = b.Property;
			int dot = prop.LastIndexOf('.');
			string field = dot < 0 ? prop : prop.Substring(0, dot);
			int axis = dot < 0 ? 0 : "xyzw".IndexOf(prop[dot + 1]) is int i && i >= 0 ? i : "rgba".IndexOf(prop[dot + 1]);
			if (b.Type == typeof(GameObject)) { if (field == "m_IsActive") target.gameObject.SetActive(v > 0.5f); return; }
			Component c = target.GetComponent(b.Type);
			switch (field)
			{
				case "m_AnchoredPosition" when c is RectTransform rt: { Vector2 p = rt.anchoredPosition; p[axis] = v; rt.anchoredPosition = p; break; }
				case "m_SizeDelta" when c is RectTransform rt: { Vector2 p = rt.sizeDelta; p[axis] = v; rt.sizeDelta = p; break; }
				case "m_LocalPosition" when c is Transform tr: { Vector3 p = tr.localPosition; p[axis] = v; tr.localPosition = p; break; }
				case "m_LocalScale" when c is Transform tr: { Vector3 p = tr.localScale; p[axis] = v; tr.localScale = p; break; }
				case "localEulerAnglesRaw" when c is Transform tr: { Vector3 p = tr.localEulerAngles; p[axis] = v; tr.localEulerAngles = p; break; }
				case "m_Enabled" when c is Behaviour be: be.enabled = v > 0.5f; break;
				case "m_Color" when c is UI.Graphic g: { Color col = g.color; col[axis] = v; g.color = col; break; }
				case "m_Color" when c is SpriteRenderer sr: { Color col = sr.color; col[axis] = v; sr.color = col; break; }
				default: Debug.LogWarning("Animation stand-in: cannot animate " + b.Type?.Name + "." + prop); break;
			}
		}
	}
}
