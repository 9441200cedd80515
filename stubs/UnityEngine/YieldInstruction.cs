// Stand-in for Unity's UnityEngine.YieldInstruction (Unity is not on this machine): base of the things a coroutine can wait for.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
