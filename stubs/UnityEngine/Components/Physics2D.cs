// Stand-in for Unity's UnityEngine.Physics2D (Unity is not on this machine): rays and points against the enabled 2D
// colliders of active objects on the layers of the mask. A ray of zero direction tests its origin point (the colliders
// holding it, the nearest to the camera, lowest z, first). Nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<(RaycastHit2D hit, float z)>();
			Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
			foreach (Collider2D c in Collider2D.Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				Vector2 normal = Vector2.zero;
				if (dir == Vector2.zero) t = c.OverlapPoint(origin) ? 0f : -1f;
				else t = c.Intersect(origin, dir, out normal);
				if (t < 0f || t > distance) continue;
				hits.Add((new RaycastHit2D
				{
					collider = c, point = origin + dir * t, normal = normal, distance = t,
					fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance
				}, c.transform.position.z));
			}
			hits.Sort((a, b) => a.hit.distance != b.hit.distance ? a.hit.distance.CompareTo(b.hit.distance) : a.z.CompareTo(b.z));
			return hits.ConvertAll(h => h.hit).ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			RaycastHit2D hit = Raycast(point, Vector2.zero, Mathf.Infinity, layerMask);
			return hit.collider;
		}
	}
}
