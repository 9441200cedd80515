// Stand-in for Unity's UnityEngine.EventSystems.IPointerDownHandler (Unity is not on this machine): called by the stand-in pointer (StandInPointer).
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
