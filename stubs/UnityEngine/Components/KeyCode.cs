// Stand-in for Unity's UnityEngine.KeyCode (Unity is not on this machine): the keys the host can press through Input.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, E = 101, J = 106, L = 108, N = 110
	}
}
