// Stand-in for Unity's UnityEngine.AudioClip (Unity is not on this machine): a sound's length and samples; nothing is played.
// A placeholder clip (missing art) lasts one second; a WAV file gives its real length.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Create keeps every sample in one buffer and fills it by calling the reader callback once,
	/// ignoring stream and the set-position callback, whereas Unity calls the reader repeatedly in
	/// chunks and, for a streamed clip, as it plays, with the set-position callback on seeks.
	/// </summary>
	public sealed class AudioClip : Object
	{
		float[] m_Data;

		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		internal AudioClip() { }

		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => Create(name, lengthSamples, channels, frequency, stream, null, null);
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
		{
			var c = new AudioClip { m_Name = name ?? "", samples = lengthSamples, channels = Math.Max(1, channels), frequency = frequency };
			c.m_Data = new float[Math.Max(0, lengthSamples) * c.channels];
			pcmreadercallback?.Invoke(c.m_Data);
			return c;
		}

		/// <summary>A clip for the bytes of a sound file: its length from a WAV header, else one second.</summary>
		internal static AudioClip FromFile(string name, byte[] bytes)
		{
			var c = new AudioClip { m_Name = name ?? "", samples = 44100 };
			if (bytes != null && bytes.Length > 44 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F')
			{
				int ch = BitConverter.ToInt16(bytes, 22), rate = BitConverter.ToInt32(bytes, 24), bits = BitConverter.ToInt16(bytes, 34);
				for (int i = 12; i + 8 <= bytes.Length;)
				{
					int size = BitConverter.ToInt32(bytes, i + 4);
					if (bytes[i] == 'd' && bytes[i + 1] == 'a' && bytes[i + 2] == 't' && bytes[i + 3] == 'a' && ch > 0 && rate > 0 && bits > 0)
					{
						c.channels = ch;
						c.frequency = rate;
						c.samples = size / (ch * bits / 8);
						break;
					}
					if (size < 0) break;
					i += 8 + size;
				}
			}
			return c;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			if (m_Data == null) m_Data = new float[samples * channels];
			Array.Copy(m_Data, Math.Min(m_Data.Length, offsetSamples * channels), data, 0, Math.Min(data.Length, Math.Max(0, m_Data.Length - offsetSamples * channels)));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_Data == null) m_Data = new float[samples * channels];
			Array.Copy(data, 0, m_Data, Math.Min(m_Data.Length, offsetSamples * channels), Math.Min(data.Length, Math.Max(0, m_Data.Length - offsetSamples * channels)));
			return true;
		}

	}
}
