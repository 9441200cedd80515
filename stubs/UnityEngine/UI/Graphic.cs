// Stand-in for Unity's UnityEngine.UI.Graphic (Unity is not on this machine): the base of everything visible in the UI.
// Nothing is drawn: it keeps color, material and raycastTarget, builds its mesh (OnPopulateMesh) when marked dirty, once a
// frame, answers UI raycasts (EventSystem.RaycastAll) and cross-fades its canvas-renderer tint over frames.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[SerializeField] protected Material m_Material;
		[System.NonSerialized] bool m_VertsDirty = true;
		[System.NonSerialized] Coroutine m_Fade;
		[System.NonSerialized] readonly VertexHelper m_Mesh = new VertexHelper();
		static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();

		/// <summary>The tint the canvas renderer adds on top of color (what CrossFadeColor/CrossFadeAlpha change).</summary>
		internal Color rendererColor { get; private set; } = Color.white;

		public virtual Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }

		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();

		public virtual void SetAllDirty() => SetVerticesDirty();
		public virtual void SetVerticesDirty()
		{
			m_VertsDirty = true;
			s_Dirty.Add(this);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			canvas?.rootCanvas.Fit();   // a root canvas covers the screen before its UI is laid out
			SetAllDirty();
		}

		/// <summary>Rebuilds the meshes marked dirty, once a frame (Unity does it before rendering); run by StandInTick.</summary>
		internal static void RebuildDirty()
		{
			if (s_Dirty.Count == 0) return;
			var dirty = new List<Graphic>(s_Dirty);
			s_Dirty.Clear();
			foreach (Graphic g in dirty)
				if (IsAlive(g) && g.m_VertsDirty && g.gameObject != null && g.isActiveAndEnabled) g.Rebuild(CanvasUpdate.PreRender);
		}

		public virtual void Rebuild(CanvasUpdate update)
		{
			if (update != CanvasUpdate.PreRender) return;
			m_VertsDirty = false;
			OnPopulateMesh(m_Mesh);
		}

		/// <summary>A quad covering the rect in color.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform.rect;
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary>Asks the filters on this object and its parents (up to a canvas that sorts by itself) whether the point counts.</summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled) return false;
			bool ignoreGroups = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				bool last = false;
				foreach (Component c in t.GetComponents<Component>())
				{
					if (c is Canvas cv && cv.overrideSorting) last = true;
					if (!(c is ICanvasRaycastFilter filter) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
					if (c is CanvasGroup group)
					{
						if (ignoreGroups) continue;
						if (group.ignoreParentGroups) ignoreGroups = true;
					}
					if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
				}
				if (last) break;
			}
			return true;
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			Color from = rendererColor;
			Color to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
			if (m_Fade != null) { StopCoroutine(m_Fade); m_Fade = null; }
			if (duration <= 0f || !isActiveAndEnabled) { rendererColor = to; return; }
			m_Fade = StartCoroutine(Fade(from, to, duration, ignoreTimeScale));
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) =>
			CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);

		IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			for (float t = 0f; t < duration; )
			{
				yield return null;
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				rendererColor = Color.Lerp(from, to, t / duration);
			}
			m_Fade = null;
		}
	}
}
