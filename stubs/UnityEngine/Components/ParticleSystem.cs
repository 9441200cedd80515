// Stand-in for Unity's UnityEngine.ParticleSystem (Unity is not on this machine): no particles are made; it keeps whether
// it plays, on game time. A system that doesn't loop stops once its duration has passed (isStopped). Play/Stop act on
// the child systems too unless told otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Start;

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

		public void Stop(bool withChildren) { foreach (ParticleSystem s in Systems(withChildren)) s.m_Playing = false; }

		internal override void OnStandInActiveChanged(bool active)
		{
			if (active && m_PlayOnAwake) Play(false);
			else if (!active) Stop(false);
		}
	}
}
