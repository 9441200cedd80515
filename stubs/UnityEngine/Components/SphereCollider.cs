// Stand-in for Unity's UnityEngine.SphereCollider (Unity is not on this machine): a sphere (center, radius in the object's
// space, scaled by the largest of its scales) that rays are tested against.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override float Intersect(Ray ray, out Vector3 normal)
		{
			normal = Vector3.zero;
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - r * r;
			if (q > 0f && b > 0f) return -1f;
			float disc = b * b - q;
			if (disc < 0f) return -1f;
			float t = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
			normal = (ray.GetPoint(t) - c).normalized;
			return t;
		}
	}
}
