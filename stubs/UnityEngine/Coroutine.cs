// Stand-in for Unity's UnityEngine.Coroutine (Unity is not on this machine): handle of a running coroutine (see StandInCoroutines).
namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal CoroutineState m_State;
		internal Coroutine() { }
	}
}
