// Stand-in for Unity's UnityEngine.AudioType (Unity is not on this machine): the format of a sound file to load.
namespace UnityEngine
{
	public enum AudioType { UNKNOWN = 0, AUDIOQUEUE = 24 }
}
