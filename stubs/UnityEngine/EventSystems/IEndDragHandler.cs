// Stand-in for Unity's UnityEngine.EventSystems.IEndDragHandler (Unity is not on this machine): called by the stand-in pointer (StandInPointer).
namespace UnityEngine.EventSystems
{
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
