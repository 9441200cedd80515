// Stand-in for Unity's UnityEngine.Collider2D (Unity is not on this machine): a 2D shape (in the x/y plane of the world)
// that Physics2D.Raycast and OverlapPoint test. Shapes are given as outlines in world space; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		static readonly List<Collider2D> s_All = new List<Collider2D>();

		protected Collider2D() { s_All.Add(this); }

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody2D>() : null;

		/// <summary>The outline in world x/y (a circle answers through its own tests instead).</summary>
		internal abstract Vector2[] WorldOutline();

		public virtual bool OverlapPoint(Vector2 point)
		{
			Vector2[] poly = WorldOutline();
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				if ((poly[i].y > point.y) != (poly[j].y > point.y)
					&& point.x < (poly[j].x - poly[i].x) * (point.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			return inside;
		}

		/// <summary>Distance along the (normalized) ray to the outline, 0 when it starts inside, negative when missed.</summary>
		internal virtual float Intersect(Vector2 origin, Vector2 dir, out Vector2 normal)
		{
			normal = -dir;
			if (OverlapPoint(origin)) return 0f;
			Vector2[] poly = WorldOutline();
			float best = -1f;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				Vector2 a = poly[j], e = poly[i] - poly[j];
				float den = dir.x * e.y - dir.y * e.x;
				if (Mathf.Abs(den) < 1e-9f) continue;
				Vector2 ao = a - origin;
				float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * dir.y - ao.y * dir.x) / den;
				if (t >= 0f && u >= 0f && u <= 1f && (best < 0f || t < best))
				{
					best = t;
					normal = new Vector2(-e.y, e.x).normalized;
					if (Vector2.Dot(normal, dir) > 0f) normal = -normal;
				}
			}
			return best;
		}

		internal static IEnumerable<Collider2D> Live()
		{
			s_All.RemoveAll(c => !IsAlive(c));
			foreach (Collider2D c in s_All.ToArray())
				if (c.gameObject != null && c.isActiveAndEnabled) yield return c;
		}

		protected Vector2 ToWorld(Vector2 local) => transform.TransformPoint(local + offset);
	}
}
