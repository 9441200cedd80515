// Stand-in for Unity's UnityEngine.Animator (Unity is not on this machine): the project only hands Animators to its
// animator state machine (IAnimatorState.SetAnimator) and calls none of their members, so none are written.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
	}
}
