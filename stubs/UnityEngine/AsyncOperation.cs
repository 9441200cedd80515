// Stand-in for Unity's UnityEngine.AsyncOperation (Unity is not on this machine): work that completes over frames.
// The stand-in world polls it once a frame (Tick) and raises completed on the frame it is found done.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal float m_Progress;
		bool m_Fired;
		Action<AsyncOperation> m_Completed;

		public event Action<AsyncOperation> completed
		{
			add { if (m_Fired) value?.Invoke(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}

		public bool isDone => IsDoneCore;
		public float progress => IsDoneCore ? 1f : ProgressCore;
		public bool allowSceneActivation { get; set; } = true;

		internal virtual bool IsDoneCore => m_Done;
		internal virtual float ProgressCore => m_Progress;

		/// <summary>Called once a frame while not done.</summary>
		internal virtual void Tick() { }

		internal void Track() => StandInWorld.TrackOperation(this);

		internal void Finish()
		{
			m_Progress = 1f;
			m_Done = true;
		}

		internal void FireCompleted()
		{
			if (m_Fired) return;
			m_Fired = true;
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			try { c?.Invoke(this); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
