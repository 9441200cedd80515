// Stand-in for Unity's UnityEngine.Collision (Unity is not on this machine): what OnCollisionEnter receives. The stand-in
// simulates no physics, so the engine never sends one; it exists for the project's handlers.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}
}
