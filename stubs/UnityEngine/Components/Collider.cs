// Stand-in for Unity's UnityEngine.Collider (Unity is not on this machine): a 3D shape that Physics.Raycast can hit.
// There is no simulation: no contacts, no collision or trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		static readonly List<Collider> s_All = new List<Collider>();

		public Collider() { s_All.Add(this); }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		/// <summary>Distance along the ray to this collider, or a negative number when missed.</summary>
		internal virtual float Intersect(Ray ray, out Vector3 normal) { normal = Vector3.zero; return -1f; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float d = Intersect(ray, out Vector3 n);
			if (d < 0f || d > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = n };
			return true;
		}

		/// <summary>Enabled colliders on active objects.</summary>
		internal static IEnumerable<Collider> Live()
		{
			s_All.RemoveAll(c => !IsAlive(c));
			foreach (Collider c in s_All.ToArray())
				if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) yield return c;
		}
	}
}
