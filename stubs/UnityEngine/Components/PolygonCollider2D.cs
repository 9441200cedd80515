// Stand-in for Unity's UnityEngine.PolygonCollider2D (Unity is not on this machine): an outline of points in the object's space.
namespace UnityEngine
{
	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };

		internal override Vector2[] WorldOutline()
		{
			var w = new Vector2[points.Length];
			for (int i = 0; i < w.Length; i++) w[i] = ToWorld(points[i]);
			return w;
		}
	}
}
