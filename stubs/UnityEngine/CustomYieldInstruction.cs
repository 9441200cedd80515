// Stand-in for Unity's UnityEngine.CustomYieldInstruction (Unity is not on this machine): a coroutine waits while keepWaiting is true,
// checked once a frame.
using System.Collections;

namespace UnityEngine
{
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
}
