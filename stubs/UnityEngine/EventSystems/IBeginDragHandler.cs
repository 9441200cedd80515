// Stand-in for Unity's UnityEngine.EventSystems.IBeginDragHandler (Unity is not on this machine): called by the stand-in pointer (StandInPointer).
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
