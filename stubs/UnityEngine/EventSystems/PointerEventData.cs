// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (Unity is not on this machine): one press/drag of a pointer,
// filled in by the stand-in pointer (StandInPointer) or by the project's code before EventSystem.RaycastAll.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public bool eligibleForClick;
		public bool dragging;
		public bool useDragThreshold = true;
		public RaycastResult pointerCurrentRaycast;
		public RaycastResult pointerPressRaycast;
		public GameObject rawPointerPress;
		public GameObject pointerDrag;
		public GameObject pointerPress;

		public Camera enterEventCamera => pointerCurrentRaycast.gameObject != null ? Canvas.EventCameraOf(pointerCurrentRaycast.gameObject) : null;
		public Camera pressEventCamera => pointerPressRaycast.gameObject != null ? Canvas.EventCameraOf(pointerPressRaycast.gameObject) : null;
	}
}
