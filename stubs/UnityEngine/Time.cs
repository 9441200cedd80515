// Stand-in for Unity's UnityEngine.Time (Unity is not on this machine): the clock of the stand-in world.
// It moves only when the host runs a frame (StandInHost.Frame), by the step it gives; realtimeSinceStartup follows the unscaled clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time => s_Time;
		public static float deltaTime => s_DeltaTime;
		public static float unscaledTime => s_UnscaledTime;
		public static float unscaledDeltaTime => s_UnscaledDeltaTime;
		public static float realtimeSinceStartup => s_UnscaledTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount => s_FrameCount;

		public static float timeScale
		{
			get => s_TimeScale;
			set => s_TimeScale = value < 0f ? 0f : value;
		}

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_UnscaledTime += step;
			s_DeltaTime = System.Math.Min(step, maximumDeltaTime) * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void ResetClock()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}
	}
}
