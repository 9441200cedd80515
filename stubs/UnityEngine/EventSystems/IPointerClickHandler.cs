// Stand-in for Unity's UnityEngine.EventSystems.IPointerClickHandler (Unity is not on this machine): called by the stand-in pointer (StandInPointer).
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
