// Stand-in for Unity's UnityEngine.UI.LayoutGroup (Unity is not on this machine): places its active children (those that
// don't ignore layout) once a frame, at the end of it, starting from the upper-left corner of its rect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		protected RectTransform rectTransform => transform as RectTransform;

		protected List<RectTransform> rectChildren
		{
			get
			{
				var list = new List<RectTransform>();
				foreach (Transform t in transform)
					if (t is RectTransform rt && t.gameObject.activeInHierarchy && !LayoutUtility.IgnoresLayout(rt)) list.Add(rt);
				return list;
			}
		}

		internal abstract float GetPreferredSize(int axis);
		protected abstract void Arrange();

		protected virtual void LateUpdate() => Arrange();

		/// <summary>Puts a child's upper-left corner at (x, y) below and right of the group's upper-left corner.</summary>
		protected static void Place(RectTransform child, float x, float y, Vector2 size)
		{
			var corner = new Vector2(0f, 1f);
			if (child.anchorMin != corner) child.anchorMin = corner;
			if (child.anchorMax != corner) child.anchorMax = corner;
			if (child.sizeDelta != size) child.sizeDelta = size;
			var pos = new Vector2(x + size.x * child.pivot.x, -y - size.y * (1f - child.pivot.y));
			if (child.anchoredPosition != pos) child.anchoredPosition = pos;
		}
	}
}
