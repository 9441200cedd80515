// Stand-in for Unity's UnityEngine.AudioSource (Unity is not on this machine): plays a clip on the stand-in clock (unscaled
// time); no sound is made. isPlaying turns false once the clip's length has passed (unless it loops), time
// gives the position, Pause holds it. Disabling the source stops it; enabling it with playOnAwake plays its clip.
// GetSpectrumData runs a real FFT over the clip's samples at the current position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		static readonly List<AudioSource> s_All = new List<AudioSource>();

		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Position, m_Stamp;

		public AudioSource() { s_All.Add(this); }

		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		public AudioClip clip
		{
			get => m_Clip;
			set { if (m_Clip != value) { m_Clip = value; Stop(); } }
		}

		float Length => m_Clip != null ? m_Clip.length : 0f;
		float Now => Time.unscaledTime;

		/// <summary>Unwrapped position: where the clip would be if it never stopped or looped.</summary>
		float RawPosition => m_Playing && !m_Paused ? m_Position + (Now - m_Stamp) : m_Position;

		public bool isPlaying => m_Playing && !m_Paused && m_Clip != null && (loop || RawPosition < Length);

		public float time
		{
			get
			{
				float p = RawPosition, len = Length;
				if (len <= 0f) return 0f;
				if (loop) return p % len;
				return m_Playing && p >= len ? 0f : Mathf.Min(p, len);
			}
			set { m_Position = Mathf.Clamp(value, 0f, Length); m_Stamp = Now; }
		}

		public int timeSamples
		{
			get => m_Clip != null ? (int)(time * m_Clip.frequency) : 0;
			set { if (m_Clip != null) time = (float)value / m_Clip.frequency; }
		}

		public void Play()
		{
			if (m_Playing) m_Position = 0f;
			if (m_Position >= Length) m_Position = 0f;
			m_Playing = true;
			m_Paused = false;
			m_Stamp = Now;
		}

		public void Stop()
		{
			m_Playing = m_Paused = false;
			m_Position = 0f;
		}

		/// <summary>Ends a clip that has run out, so a later Play starts it again from the beginning.</summary>
		void Tick()
		{
			if (m_Playing && !m_Paused && !loop && (m_Clip == null || RawPosition >= Length)) Stop();
		}

		internal static void TickAll()
		{
			s_All.RemoveAll(a => !IsAlive(a));
			foreach (AudioSource a in s_All.ToArray()) a.Tick();
		}

		internal override void OnStandInActiveChanged(bool active)
		{
			if (active && playOnAwake && m_Clip != null) Play();
			else if (!active) Stop();
		}

		/// <summary>Magnitudes of the spectrum of the clip's samples at the current position (samples.Length bins, a power of two).</summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			int n = samples.Length;
			Array.Clear(samples, 0, n);
			if (m_Clip == null || n == 0 || (n & (n - 1)) != 0 || !isPlaying) return;
			int size = n * 2, ch = m_Clip.channels;
			var data = new float[size * ch];
			m_Clip.GetData(data, Mathf.Min(timeSamples, Mathf.Max(0, m_Clip.samples - size)));
			var re = new double[size];
			var im = new double[size];
			for (int i = 0; i < size; i++)
			{
				double w = window switch
				{
					FFTWindow.Triangle => 1.0 - Math.Abs((i - (size - 1) / 2.0) / ((size - 1) / 2.0)),
					FFTWindow.Hamming => 0.54 - 0.46 * Math.Cos(2 * Math.PI * i / (size - 1)),
					FFTWindow.Hanning => 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (size - 1)),
					FFTWindow.Blackman => 0.42 - 0.5 * Math.Cos(2 * Math.PI * i / (size - 1)) + 0.08 * Math.Cos(4 * Math.PI * i / (size - 1)),
					FFTWindow.BlackmanHarris => 0.35875 - 0.48829 * Math.Cos(2 * Math.PI * i / (size - 1)) + 0.14128 * Math.Cos(4 * Math.PI * i / (size - 1)) - 0.01168 * Math.Cos(6 * Math.PI * i / (size - 1)),
					_ => 1.0
				};
				re[i] = data[i * ch + Math.Min(channel, ch - 1)] * w * (mute ? 0f : m_Volume);
			}
			Fft(re, im);
			for (int k = 0; k < n; k++) samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / size);
		}

		/// <summary>In-place radix-2 FFT.</summary>
		static void Fft(double[] re, double[] im)
		{
			int n = re.Length;
			for (int i = 1, j = 0; i < n; i++)
			{
				int bit = n >> 1;
				for (; (j & bit) != 0; bit >>= 1) j ^= bit;
				j ^= bit;
				if (i < j) { (re[i], re[j]) = (re[j], re[i]); (im[i], im[j]) = (im[j], im[i]); }
			}
			for (int len = 2; len <= n; len <<= 1)
			{
				double ang = -2 * Math.PI / len;
				for (int i = 0; i < n; i += len)
					for (int k = 0; k < len / 2; k++)
					{
						double wr = Math.Cos(ang * k), wi = Math.Sin(ang * k);
						int a = i + k, b = i + k + len / 2;
						double xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
						re[b] = re[a] - xr; im[b] = im[a] - xi;
						re[a] += xr; im[a] += xi;
					}
			}
		}
	}
}
