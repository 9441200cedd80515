// Stand-in for Unity's UnityEngine.Rigidbody (Unity is not on this machine): the body's settings and velocity. Nothing is
// simulated: AddForce only changes the velocity (as one physics step would), and nothing moves the body.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		/// <summary>A force over one physics step: velocity changes by force / mass * fixedDeltaTime.</summary>
		public void AddForce(float x, float y, float z)
		{
			if (!isKinematic) velocity += new Vector3(x, y, z) * (Time.fixedDeltaTime / (mass > 0f ? mass : 1f));
		}
	}
}
