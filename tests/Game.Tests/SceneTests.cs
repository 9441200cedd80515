using System;
using System.Collections.Generic;
using Host;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start scene's own parts, in the game started as the host starts it (example/Host's start scene) against
	/// the game-server stand-in: the sound command, the lock game's play time, the recording step.</summary>
	public class SceneTests : HostTests
	{
		/// <summary>A sound's end callback comes once the clip has played (SoundCommand with its player prefab); entering the
		/// game (2105) has the lock game fetch the play time left from the server; a recording started and
		/// stopped by notices 2115/2116 reaches its report listener, the report saved on disk.</summary>
		[Fact]
		public void SceneHearsSoundsPlayTimeAndRecordings()
		{
			Start();

			"ActiveAudioList".Var(new List<AudioClip> { AudioClip.Create("test_bell", 22050, 1, 44100, false) }).VarEnd<ISoundNotice>("SoundNotice");
			bool ended = false;
			"PlayAudio".Var("test_bell").Var(false).Var((Action)(() => ended = true)).Var(1f).Var(0f).Var(false).VarEnd<ISoundNotice>("SoundNotice");
			StandInHost.Frame();
			Assert.False(ended);
			Assert.True(StandInHost.RunUntil(() => ended, 2));

			var lockGame = UnityEngine.Object.FindObjectsOfType<LockGame>()[0];
			Singletons<NoticeManager>.Instance.SendNotice(2105); // as PreloadCommand sends it when a logged-in child enters the game
			Assert.True(StandInHost.RunUntil(() => lockGame.time == 86400, 10));

			IAssessmentReport report = null;
			var start = new VoiceAttributeNotice { m_WordContent = "apple" };
			start.SetNoticeName(2115);
			Singletons<NoticeManager>.Instance.SendNotice(start);
			StandInHost.RunSeconds(1);
			var stop = new VoiceRecordingOverNotice { isSaveInDisk = true, path = "Record_apple.bin", getTAIResult = r => report = r };
			stop.SetNoticeName(2116);
			Singletons<NoticeManager>.Instance.SendNotice(stop);
			Assert.True(StandInHost.RunUntil(() => report != null, 10));
			Assert.NotNull(VoiceInputContainer.GetAssessmentReport("Record_apple.bin"));
		}
	}
}
