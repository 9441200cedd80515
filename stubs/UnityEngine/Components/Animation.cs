// Stand-in for Unity's UnityEngine.Animation, the legacy animation component (Unity is not on this machine): holds named
// clips; Play samples the clip's curves into the objects every frame (game time) until it ends (Once), or forever
// (Loop, PingPong, ClampForever), and fires the clip's events as their times pass. Only the curves the stand-in clip can
// apply are played.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		static readonly List<Animation> s_All = new List<Animation>();

		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		[System.NonSerialized] AnimationClip m_Playing;
		[System.NonSerialized] float m_Time;
		[System.NonSerialized] float m_EventsFired; // play time up to which the clip's events have been fired

		public Animation() { s_All.Add(this); }

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_Clips.Add(clip);
			m_Names.Add(newName);
		}

		void RemoveClip(string clipName)
		{
			int i = m_Names.IndexOf(clipName);
			if (i < 0) return;
			if (m_Playing == m_Clips[i]) m_Playing = null;
			m_Clips.RemoveAt(i);
			m_Names.RemoveAt(i);
		}

		AnimationClip GetClip(string name) { int i = m_Names.IndexOf(name); return i >= 0 ? m_Clips[i] : null; }

		public bool Play() => Play(clip);
		public bool Play(string animation) => Play(GetClip(animation));

		bool Play(AnimationClip c)
		{
			if (c == null || !isActiveAndEnabled) return false;
			m_Playing = c;
			m_Time = 0f;
			m_EventsFired = -1f;
			c.Sample(gameObject, 0f);
			return true;
		}

		public void Stop() { m_Playing = null; }

		void Tick()
		{
			if (m_Playing == null) return;
			if (!isActiveAndEnabled) { m_Playing = null; return; }
			m_Time += Time.deltaTime;
			float len = m_Playing.length;
			WrapMode mode = m_Playing.wrapMode != WrapMode.Default ? m_Playing.wrapMode : wrapMode;
			float t = m_Time;
			if (len <= 0f) t = 0f;
			else if (mode == WrapMode.Loop) t = m_Time % len;
			else if (mode == WrapMode.PingPong) t = Mathf.PingPong(m_Time, len);
			else t = Mathf.Min(m_Time, len);
			AnimationClip c = m_Playing;
			c.Sample(gameObject, t);
			float fired = m_EventsFired;
			m_EventsFired = m_Time;
			c.FireEvents(gameObject, fired, m_Time, mode == WrapMode.Loop);
			if (m_Playing != c) return; // an event stopped it or played another clip
			if (m_Time >= len && (mode == WrapMode.Once || mode == WrapMode.Default)) m_Playing = null;
		}

		internal static void TickAll()
		{
			s_All.RemoveAll(a => !IsAlive(a));
			foreach (Animation a in s_All.ToArray()) if (a.m_GameObject != null) a.Tick();
		}

		internal override void OnStandInActiveChanged(bool active)
		{
			if (active && clip != null) Play();   // plays automatically, as Unity's default
			else if (!active) Stop();
		}
	}
}
