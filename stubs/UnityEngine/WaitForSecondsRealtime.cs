// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime (Unity is not on this machine): waits this many seconds of unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1f;
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_Until) return true;
				m_Until = -1f;
				return false;
			}
		}

		public override void Reset() { m_Until = -1f; }
	}
}
