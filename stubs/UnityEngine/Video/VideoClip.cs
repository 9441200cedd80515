// Stand-in for Unity's UnityEngine.Video.VideoClip (Unity is not on this machine): a video asset's length, frame rate and
// size. A placeholder clip (missing art) lasts one second at 30 frames a second.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		internal double m_Length = 1.0;

		internal VideoClip() { }

		public double length => m_Length;
	}
}
