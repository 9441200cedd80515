// Stand-in for Unity's UnityEngine.Collider2D (Unity is not on this machine): a 2D shape; the trigger messages that scripts
// declare take it. No physics runs here.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
	}
}
