// Stand-in for Unity's UnityEngine.UI.ContentSizeFitter (Unity is not on this machine): sizes its RectTransform to the
// preferred size of what it holds (a Text, a layout group...) along the axes that ask for it, at the end of each frame
// and when SetLayoutHorizontal/SetLayoutVertical are called.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, PreferredSize = 2 }

		[SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;

		void Fit(int axis, FitMode mode)
		{
			if (mode != FitMode.PreferredSize) return;
			var rt = transform as RectTransform;
			float size = LayoutUtility.GetPreferredSize(rt, axis);
			if (rt.rect.size[axis] != size) rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
		}

		public virtual void SetLayoutHorizontal() => Fit(0, m_HorizontalFit);
		public virtual void SetLayoutVertical() => Fit(1, m_VerticalFit);

		protected virtual void LateUpdate() { SetLayoutHorizontal(); SetLayoutVertical(); }
	}
}
