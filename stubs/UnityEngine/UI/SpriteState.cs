// Stand-in for Unity's UnityEngine.UI.SpriteState (Unity is not on this machine): the sprites a Selectable swaps in by state.
namespace UnityEngine.UI
{
	[System.Serializable]
	public struct SpriteState
	{
	}
}
