// Stand-in for Unity's UnityEngine.AnimationClip (Unity is not on this machine): curves bound to properties of the objects
// under an animated one (path, component type, property such as "m_AnchoredPosition.y"); its length is its last key.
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

		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get
			{
				float len = 0f;
				foreach (Binding b in m_Bindings)
					if (b.Curve != null && b.Curve.length > 0) len = Mathf.Max(len, b.Curve[b.Curve.length - 1].time);
				return len;
			}
		}

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
			if (curve != null) m_Bindings.Add(new Binding { Path = relativePath ?? "", Type = type, Property = propertyName, Curve = curve });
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
