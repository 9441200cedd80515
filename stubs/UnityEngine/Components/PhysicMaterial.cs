// Stand-in for Unity's UnityEngine.PhysicMaterial (Unity is not on this machine): the surface of a collider (only its name here).
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
	}
}
