// Stand-in for Unity's UnityEngine.ParticleSystem (Unity is not on this machine): no particles are made; it keeps whether
// it plays, on game time. A system that doesn't loop stops once its duration has passed (isStopped). Play/Stop act on
// the child systems too unless told otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		/// <summary>The main settings; like Unity's, a handle onto the system (set its members through a copy).</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem s) { m_System = s; }

			public float duration { get => m_System.m_Duration; set => m_System.m_Duration = Mathf.Max(0.05f, value); }
			public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
		}

		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Start;

		public MainModule main => new MainModule(this);

		float Elapsed => Time.time - m_Start;
		public bool isPlaying => m_Playing && (m_Loop || Elapsed < m_Duration);
		public bool isStopped => !isPlaying;

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				if (s.isPlaying) continue;
				s.m_Playing = true;
				s.m_Start = Time.time;
			}
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (ParticleSystem s in Systems(withChildren)) s.m_Playing = false; }

		internal override void OnStandInActiveChanged(bool active)
		{
			if (active && m_PlayOnAwake) Play(false);
			else if (!active) Stop(false);
		}
	}
}
