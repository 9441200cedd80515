// Stand-in for Unity's UnityEngine.Rigidbody2D (Unity is not on this machine): the body's settings and velocity; nothing is
// simulated.
namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		public bool simulated { get; set; } = true;
	}
}
