// Stand-in for Unity's UnityEngine.Joint2D (Unity is not on this machine): a link from this body to another; nothing is simulated.
namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
	}
}
