// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult (Unity is not on this machine): one object hit under a screen point.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public int index;
		public int depth;
		public int sortingOrder;
		public Vector2 screenPosition;
	}
}
