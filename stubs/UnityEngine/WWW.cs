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
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url)
		{
			m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
			m_Request.SendWebRequest();
		}

		public WWW(string url, WWWForm form)
		{
			m_Request = UnityWebRequest.Post(url, form);
			m_Request.SendWebRequest();
		}

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
				new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
			if (headers != null) foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
			m_Request.SendWebRequest();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

		public override bool keepWaiting => !m_Request.isDone;
		public bool isDone => m_Request.isDone;
		public float progress => m_Request.downloadProgress;
		public float uploadProgress => m_Request.uploadProgress;
		public string url => m_Request.url;
		public int responseCode => (int)m_Request.responseCode;

		public string error => m_Request.isDone ? m_Request.error : null;
		public byte[] bytes => m_Request.isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
		public int size => bytes.Length;
		public string text => m_Request.isDone ? m_Request.downloadHandler.text ?? "" : "";

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null && isDone) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); }
				return m_Texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && isDone && string.IsNullOrEmpty(error)) m_Bundle = AssetBundle.LoadFromMemory(bytes);
				return m_Bundle;
			}
		}

		public AudioClip GetAudioClip() => AudioClip.FromFile(System.IO.Path.GetFileNameWithoutExtension(url ?? ""), bytes);
		public AudioClip GetAudioClip(bool threeD) => GetAudioClip();
		public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip();
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => GetAudioClip();

		public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
		public static string EscapeURL(string s, Encoding e) => UnityWebRequest.EscapeURL(s);
		public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);
		public static string UnEscapeURL(string s, Encoding e) => UnityWebRequest.UnEscapeURL(s);

		public void Dispose() => m_Request.Dispose();
	}
}
