// Stand-in for Unity's UnityEngine.SpringJoint2D (Unity is not on this machine): a spring of a rest distance between two
// bodies; its settings only, nothing is simulated.
namespace UnityEngine
{
	public sealed class SpringJoint2D : Joint2D
	{
		public float distance { get; set; } = 1f;
	}
}
