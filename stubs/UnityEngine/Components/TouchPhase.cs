// Stand-in for Unity's UnityEngine.TouchPhase (Unity is not on this machine): where a touch is in its life.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
}
