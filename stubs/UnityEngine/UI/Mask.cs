// Stand-in for Unity's UnityEngine.UI.Mask (Unity is not on this machine): clips its children to its rect. Nothing is drawn;
// as a raycast filter it keeps the UI raycast from hitting children outside the rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour, ICanvasRaycastFilter
	{
		[SerializeField] bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; }
		public RectTransform rectTransform => transform as RectTransform;

		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
			!isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
	}
}
