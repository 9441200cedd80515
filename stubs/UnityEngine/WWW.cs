// Stand-in for Unity's UnityEngine.WWW (Unity is not on this machine): the old download class, built on the stand-in
// UnityWebRequest (real HTTP, file:// read from disk). A coroutine waits on it until it is done.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_Request;

		public WWW(string url)
		{
			m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
			m_Request.SendWebRequest();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public override bool keepWaiting => !m_Request.isDone;
		public bool isDone => m_Request.isDone;
		public float progress => m_Request.downloadProgress;

		public string error => m_Request.isDone ? m_Request.error : null;

		public void Dispose() => m_Request.Dispose();
	}
}
