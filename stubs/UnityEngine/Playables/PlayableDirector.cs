// Stand-in for Unity's UnityEngine.Playables.PlayableDirector (Unity is not on this machine): plays a timeline asset.
// Nothing is animated; Play starts its clock, time follows the frames, and at the end of duration it stops (or loops / holds,
// by extrapolationMode) and raises stopped. duration is the asset's (a placeholder asset lasts 0 s).
using System;

namespace UnityEngine.Playables
{
	public class PlayableDirector : MonoBehaviour
	{
		public PlayableAsset playableAsset { get; set; }
		public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
		public bool playOnAwake { get; set; } = true;
		public PlayState state { get; private set; } = PlayState.Paused;
		public double time { get; set; }
		public double initialTime { get; set; }
		public double duration => playableAsset != null ? playableAsset.duration : 0d;

		public event Action<PlayableDirector> played;
		public event Action<PlayableDirector> stopped;

		void Awake() { if (playOnAwake && playableAsset != null) Play(); }

		public void Play() { time = initialTime; Resume(); }

		public void Resume()
		{
			state = PlayState.Playing;
			played?.Invoke(this);
		}

		public void Stop()
		{
			bool was = state == PlayState.Playing;
			state = PlayState.Paused;
			time = initialTime;
			if (was) stopped?.Invoke(this);
		}

		void Update()
		{
			if (state != PlayState.Playing) return;
			time += Time.deltaTime;
			if (time < duration) return;
			switch (extrapolationMode)
			{
				case DirectorWrapMode.Loop: time = duration > 0 ? time % duration : 0; break;
				case DirectorWrapMode.Hold: time = duration; break;
				default: Stop(); break;
			}
		}
	}

	public enum PlayState { Paused = 0, Playing = 1 }
	public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
}
