// Stand-in for Unity's UnityEngine.CircleCollider2D (Unity is not on this machine): a circle (offset, radius scaled by the
// larger of the object's x/y scales).
namespace UnityEngine
{
	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		Vector2 Centre => ToWorld(Vector2.zero);
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

		internal override Vector2[] WorldOutline()
		{
			var pts = new Vector2[32];
			for (int i = 0; i < pts.Length; i++)
			{
				float a = i * Mathf.PI * 2f / pts.Length;
				pts[i] = Centre + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * WorldRadius;
			}
			return pts;
		}

		public override bool OverlapPoint(Vector2 point) => (point - Centre).sqrMagnitude <= WorldRadius * WorldRadius;

		internal override float Intersect(Vector2 origin, Vector2 dir, out Vector2 normal)
		{
			normal = -dir;
			if (OverlapPoint(origin)) return 0f;
			Vector2 m = origin - Centre;
			float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - WorldRadius * WorldRadius;
			float disc = b * b - c;
			if (disc < 0f || b > 0f) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			normal = (origin + dir * t - Centre).normalized;
			return t;
		}
	}
}
