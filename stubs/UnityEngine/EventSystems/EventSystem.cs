// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (Unity is not on this machine): the current event system, the
// selected object, and the UI raycast: every active Graphic with raycastTarget under an active root Canvas whose rect
// holds the point and whose filters (ICanvasRaycastFilter: CanvasGroup, Mask, the project's own) let it through,
// topmost first (overlay canvases above the others, then higher sortingOrder, then later in the hierarchy).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		public static EventSystem current
		{
			get => s_Systems.Count > 0 ? s_Systems[0] : null;
			set { int i = s_Systems.IndexOf(value); if (i > 0) { s_Systems.RemoveAt(i); s_Systems.Insert(0, value); } }
		}

		public int pixelDragThreshold { get; set; } = 10;

		protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

		public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

		/// <summary>Whether the pointer (the stand-in has one, pressed or not) is over a UI object.</summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			var hits = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
			return hits.Count > 0;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Raycast(eventData.position, raycastResults);
		}

		internal static void Raycast(Vector2 position, List<RaycastResult> results)
		{
			var found = new List<(RaycastResult r, int overlay, int order)>();
			foreach (Canvas canvas in Canvas.Roots())
			{
				canvas.Fit();
				Camera cam = canvas.EventCamera;
				int overlay = cam == null ? 1 : 0;
				int depth = 0;
				foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>(false))
				{
					depth++;
					if (!g.isActiveAndEnabled || !g.raycastTarget) continue;
					if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position, cam)) continue;
					if (!g.Raycast(position, cam)) continue;
					Canvas own = g.canvas;
					int order = own != null && own != canvas && own.overrideSorting ? own.sortingOrder : canvas.sortingOrder;
					RectTransformUtility.ScreenPointToWorldPointInRectangle(g.rectTransform, position, cam, out Vector3 world);
					found.Add((new RaycastResult
					{
						gameObject = g.gameObject, depth = depth, sortingOrder = order, screenPosition = position,
						distance = cam != null ? Vector3.Distance(cam.transform.position, world) : 0f
					}, overlay, order));
				}
			}
			found.Sort((a, b) => a.overlay != b.overlay ? b.overlay.CompareTo(a.overlay)
				: a.order != b.order ? b.order.CompareTo(a.order) : b.r.depth.CompareTo(a.r.depth));
			for (int i = 0; i < found.Count; i++)
			{
				RaycastResult r = found[i].r;
				r.index = i;
				results.Add(r);
			}
		}
	}
}
