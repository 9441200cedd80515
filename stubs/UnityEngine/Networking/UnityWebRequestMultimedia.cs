// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestMultimedia (Unity is not on this machine): a GET whose answer becomes an AudioClip.
using System;

namespace UnityEngine.Networking
{
	public static class UnityWebRequestMultimedia
	{
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
			=> new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
	}
}
