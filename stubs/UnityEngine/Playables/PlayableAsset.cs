// Stand-in for Unity's UnityEngine.Playables.PlayableAsset (Unity is not on this machine): a timeline-like asset with a length.
namespace UnityEngine.Playables
{
	public abstract class PlayableAsset : ScriptableObject
	{
		public virtual double duration => 0d;
	}
}
