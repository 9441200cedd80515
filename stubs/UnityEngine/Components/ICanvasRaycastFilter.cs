// Stand-in for Unity's UnityEngine.ICanvasRaycastFilter (Unity is not on this machine): lets a component on a hit object
// or its parents turn a UI raycast down (EventSystem.RaycastAll asks it).
namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}
