// Stand-in for Unity's UnityEngine.RectTransformUtility (Unity is not on this machine): conversions between screen points and
// RectTransform spaces. A null camera means a screen-space overlay canvas, where world x/y are screen pixels.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>Where the screen point's ray meets the rect's plane, in world space.</summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -1000f), Vector3.forward);
			Vector3 normal = rect.rotation * Vector3.back;
			float den = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(den) < 1e-6f) return false;
			float t = Vector3.Dot(rect.position - ray.origin, normal) / den;
			worldPoint = ray.origin + ray.direction * t;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
			cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

		/// <summary>Bounds of child's corners (and of its descendants' corners) in root's local space.</summary>
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			RectTransform[] rects = child.GetComponentsInChildren<RectTransform>(false);
			if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			var corners = new Vector3[4];
			var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Matrix4x4 toLocal = root.worldToLocalMatrix;
			foreach (RectTransform r in rects)
			{
				r.GetWorldCorners(corners);
				foreach (Vector3 c in corners)
				{
					Vector3 p = toLocal.MultiplyPoint3x4(c);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
			var b = new Bounds(min, Vector3.zero);
			b.Encapsulate(max);
			return b;
		}
	}
}
