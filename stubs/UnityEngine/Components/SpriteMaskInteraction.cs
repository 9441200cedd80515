// Stand-in for Unity's UnityEngine.SpriteMaskInteraction (Unity is not on this machine): how a SpriteRenderer meets sprite masks.
namespace UnityEngine
{
	public enum SpriteMaskInteraction { None = 0,  }
}
