// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData (Unity is not on this machine): the base of the event data an EventSystem sends.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
}
