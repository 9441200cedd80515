// Stand-in for Unity's UnityEngine.BoxCollider (Unity is not on this machine): a box (center, size, in the object's space)
// that rays are tested against. Until its size is set it fits the object's sprite, as Unity fits a new box to the renderer.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_Center, m_Size = Vector3.one;
		bool m_Set;

		public Vector3 center { get { Fit(); return m_Center; } set { Fit(); m_Center = value; } }
		public Vector3 size { get { Fit(); return m_Size; } set { m_Set = true; m_Size = value; } }

		void Fit()
		{
			if (m_Set || gameObject == null) return;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr == null || sr.sprite == null) return;
			Bounds b = sr.sprite.bounds;
			m_Center = b.center;
			m_Size = new Vector3(b.size.x, b.size.y, Mathf.Max(b.size.z, 0.2f));
		}

		/// <summary>Slab test in the box's local space; the distance is measured in world space.</summary>
		internal override float Intersect(Ray ray, out Vector3 normal)
		{
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - center;
			Vector3 d = t.InverseTransformDirection(ray.direction);
			Vector3 scale = t.lossyScale;
			d = new Vector3(d.x / NonZero(scale.x), d.y / NonZero(scale.y), d.z / NonZero(scale.z));
			Vector3 half = size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axisHit = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return -1f;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tMin) { tMin = t1; axisHit = i; }
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return -1f;
			}
			if (tMax < 0f) return -1f;
			float hit = Mathf.Max(tMin, 0f);
			Vector3 localNormal = Vector3.zero;
			localNormal[axisHit] = d[axisHit] > 0f ? -1f : 1f;
			normal = t.TransformDirection(localNormal).normalized;
			return hit;
		}

		static float NonZero(float v) => Mathf.Abs(v) < 1e-9f ? 1e-9f : v;
	}
}
