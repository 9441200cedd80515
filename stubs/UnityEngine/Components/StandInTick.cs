// Part of the stand-in for the Unity engine (Unity is not on this machine): the per-frame work of the engine's own UI and
// media components, run at the start of each frame (StandInWorld.FrameTick): root canvases fit the screen, dirty UI meshes are rebuilt, sounds that ran
// out end, videos prepare, start, advance and end, legacy animations are sampled.
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Video;

namespace UnityEngine
{
	internal static class StandInTick
	{
		[ModuleInitializer]
		internal static void Install() => StandInWorld.FrameTick += Tick;

		static void Tick()
		{
			Run(Canvas.FitAll);
			Run(UI.Graphic.RebuildDirty);
			Run(AudioSource.TickAll);
			Run(VideoPlayer.TickAll);
			Run(Animation.TickAll);
		}

		static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
