// Stand-in for Unity's UnityEngine.EventSystems.IEventSystemHandler (Unity is not on this machine): base of the pointer handler interfaces.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
}
