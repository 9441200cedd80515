using System;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start scene's own parts, in the game started as the host starts it (example/Host's start scene) against
	/// the game-server stand-in: the sound command.</summary>
	public class SceneTests : HostTests
	{
		/// <summary>A sound's end callback comes once the clip has played (SoundCommand with its player prefab).</summary>
		[Fact]
		public void SceneHearsSounds()
		{
			Start();

			"ActiveAudioList".Var(new List<AudioClip> { AudioClip.Create("test_bell", 22050, 1, 44100, false) }).VarEnd<ISoundNotice>("SoundNotice");
			bool ended = false;
			"PlayAudio".Var("test_bell").Var(false).Var((Action)(() => ended = true)).Var(1f).Var(0f).Var(false).VarEnd<ISoundNotice>("SoundNotice");
			StandInHost.Frame();
			Assert.False(ended);
			Assert.True(StandInHost.RunUntil(() => ended, 2));
		}
	}
}
