// Stand-in for Unity's UnityEngine.WaitForEndOfFrame (Unity is not on this machine): a coroutine resumes after LateUpdate of this frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
