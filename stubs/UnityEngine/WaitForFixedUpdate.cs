// Stand-in for Unity's UnityEngine.WaitForFixedUpdate (Unity is not on this machine): a coroutine resumes in the next frame.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
