// Stand-in for Unity's UnityEngine.Networking.DownloadHandler and its kinds (Unity is not on this machine): what becomes of
// the answer's body. Buffer keeps bytes and text; AudioClip and AssetBundle make those assets from the bytes
// (see AudioClip, AssetBundle.LoadFromMemory).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		volatile byte[] m_Bytes;

		internal void Receive(byte[] bytes)
		{
			m_Bytes = bytes;
			ReceiveData(bytes, bytes.Length);
			CompleteContent();
		}

		public bool isDone => m_Bytes != null;
		public byte[] data => GetData();
		public string text => GetText();

		protected virtual byte[] GetData() => m_Bytes;
		protected virtual string GetText()
		{
			byte[] b = GetData();
			if (b == null) return null;
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
		protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
		protected virtual void CompleteContent() { }
		public virtual void Dispose() { }

		internal static T Of<T>(UnityWebRequest www) where T : DownloadHandler
		{
			if (www.downloadHandler is T h) return h;
			throw new InvalidOperationException("Cannot get content from an unsuccessful or wrong kind of download");
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public sealed class DownloadHandlerAudioClip : DownloadHandler
	{
		readonly string m_Url;
		AudioClip m_Clip;
		/// <summary>
		/// The audioType argument is ignored in this stub, while Unity uses it to choose how the
		/// bytes are decoded.
		/// </summary>
		public DownloadHandlerAudioClip(string url, AudioType audioType) { m_Url = url; }
		public AudioClip audioClip
		{
			get
			{
				if (m_Clip == null && isDone) m_Clip = AudioClip.FromFile(Path.GetFileNameWithoutExtension(m_Url ?? ""), base.GetData());
				return m_Clip;
			}
		}
		public static AudioClip GetContent(UnityWebRequest www) => Of<DownloadHandlerAudioClip>(www).audioClip;
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		AssetBundle m_Bundle;
		/// <summary>
		/// The url and crc arguments are ignored here; Unity checks the bundle against a non-zero
		/// crc and fails the download on a mismatch.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && isDone) m_Bundle = AssetBundle.LoadFromMemory(base.GetData());
				return m_Bundle;
			}
		}
		protected override byte[] GetData() => null;
		public static AssetBundle GetContent(UnityWebRequest www) => Of<DownloadHandlerAssetBundle>(www).assetBundle;
	}
}
