// Stand-in for Unity's UnityEngine.RaycastHit2D (Unity is not on this machine): where a Physics2D.Raycast met a collider;
// converts to false when nothing was hit.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Collider2D collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}
}
