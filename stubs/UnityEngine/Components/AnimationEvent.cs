// Stand-in for Unity's UnityEngine.AnimationEvent (Unity is not on this machine): a function that a clip calls at a time of
// its play, on the scripts of the animated object (AnimationClip.AddEvent; fired by Animation as it plays the clip).
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}
}
