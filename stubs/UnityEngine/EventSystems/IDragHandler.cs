// Stand-in for Unity's UnityEngine.EventSystems.IDragHandler (Unity is not on this machine): called by the stand-in pointer (StandInPointer).
namespace UnityEngine.EventSystems
{
	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
