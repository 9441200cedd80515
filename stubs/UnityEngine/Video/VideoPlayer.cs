// Stand-in for Unity's UnityEngine.Video.VideoPlayer (Unity is not on this machine): plays a VideoClip or a url on the
// stand-in clock (unscaled time); no picture is made. Prepare (or Play) makes it prepared on the next
// frame (prepareCompleted); a playing video raises started on its first frame, moves time on each frame, and at the end
// loops or stops. The length of a url is read from the file when it is a local MP4/MOV (its movie header), else taken
// as one second; a missing local file is not prepared.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		static readonly List<VideoPlayer> s_All = new List<VideoPlayer>();

		[SerializeField] VideoClip m_Clip;
		[SerializeField] string m_Url = "";
		[NonSerialized] double m_Time, m_UrlLength = -1;
		[NonSerialized] bool m_Prepared, m_Preparing, m_Playing, m_Paused, m_StartPending;

		public VideoPlayer() { s_All.Add(this); }

		public event EventHandler prepareCompleted;
		public event EventHandler started;

		public VideoSource source { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isLooping { get; set; }
		public RenderTexture targetTexture { get; set; }

		public VideoClip clip { get => m_Clip; set { if (m_Clip != value) { m_Clip = value; Unload(); } } }

		public bool isPrepared => m_Prepared;
		public bool isPlaying => m_Playing && !m_Paused;
		public double length => source == VideoSource.Url ? UrlLength() : m_Clip != null ? m_Clip.length : 0.0;

		bool HasSource => source == VideoSource.Url ? m_Url.Length > 0 : m_Clip != null;

		void Unload()
		{
			m_Prepared = m_Preparing = m_Playing = m_Paused = m_StartPending = false;
			m_Time = 0;
		}

		public void Prepare() { if (!m_Prepared && HasSource) m_Preparing = true; }

		public void Play()
		{
			if (!HasSource) return;
			if (!m_Prepared) Prepare();
			if (!m_Playing) m_StartPending = true;
			m_Playing = true;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!HasSource) return;
			if (!m_Prepared) Prepare();
			m_Playing = true;
			m_Paused = true;
		}

		public void Stop() => Unload();

		void Tick()
		{
			if (m_Preparing)
			{
				m_Preparing = false;
				if (source == VideoSource.Url && IsLocalFile(m_Url) && !File.Exists(LocalPath(m_Url)))
				{
					Unload();
					return;
				}
				m_Prepared = true;
				prepareCompleted?.Invoke(this);
				return;   // playback starts on the frame after preparation
			}
			if (!m_Prepared || !m_Playing || m_Paused) return;
			if (m_StartPending)
			{
				m_StartPending = false;
				started?.Invoke(this);
				return;
			}
			m_Time += Time.unscaledDeltaTime;
			double len = length;
			if (m_Time < len) return;
			if (isLooping && len > 0) m_Time %= len;
			else { m_Time = len; m_Playing = false; }
		}

		internal static void TickAll()
		{
			s_All.RemoveAll(v => !IsAlive(v));
			foreach (VideoPlayer v in s_All.ToArray())
				if (v.m_GameObject != null && v.isActiveAndEnabled) v.Tick();
		}

		internal override void OnStandInActiveChanged(bool active)
		{
			if (active && playOnAwake) Play();
			else if (!active) Stop();
		}

		static bool IsLocalFile(string u) => !u.Contains("://") || u.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
		static string LocalPath(string u) => u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(u).LocalPath : u;

		double UrlLength()
		{
			if (m_UrlLength >= 0) return m_UrlLength;
			m_UrlLength = 1.0;
			try
			{
				if (IsLocalFile(m_Url) && File.Exists(LocalPath(m_Url)))
					using (FileStream f = File.OpenRead(LocalPath(m_Url)))
					{
						double d = Mp4Duration(f, f.Length);
						if (d > 0) m_UrlLength = d;
					}
			}
			catch (IOException) { }
			return m_UrlLength;
		}

		/// <summary>Duration from an MP4/MOV file's movie header box (moov/mvhd), or 0.</summary>
		static double Mp4Duration(Stream s, long end)
		{
			var head = new byte[8];
			while (s.Position + 8 <= end)
			{
				long start = s.Position;
				if (s.Read(head, 0, 8) < 8) return 0;
				long size = (uint)(head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]);
				string type = System.Text.Encoding.ASCII.GetString(head, 4, 4);
				if (size == 1) { var big = new byte[8]; s.Read(big, 0, 8); size = 0; foreach (byte b in big) size = size << 8 | b; }
				else if (size == 0) size = end - start;
				if (size < 8) return 0;
				if (type == "moov") return Mp4Duration(s, start + size);
				if (type == "mvhd")
				{
					var b = new byte[32];
					s.Read(b, 0, 32);
					bool v1 = b[0] == 1;
					long scale = v1 ? Be(b, 20, 4) : Be(b, 12, 4);
					long dur = v1 ? Be(b, 24, 8) : Be(b, 16, 4);
					return scale > 0 ? (double)dur / scale : 0;
				}
				s.Position = start + size;
			}
			return 0;
		}

		static long Be(byte[] b, int at, int n) { long v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }
	}
}
