using System;
using System.Linq;
using Game.Components.TenonGameFacade.VideoGame1;
using Game.Components.TenonGameFacade.VideoGame2;
using Host;
using Jalnera.Applications.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Lessons from the start, as a child's taps reach them (the host's steps), against the game-server stand-in
	/// serving the host's data folder: the course status and the lesson page, the evaluation's end for a phone-logged-in
	/// child with its trial hour, the hour check before a lesson and a lesson played to its report; the video games as the lessons'
	/// flows count them.</summary>
	public class LessonTests : HostTests
	{
		static ProfileProxy Profile => ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);

		static ProxyEnMissions Missions => ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);

		/// <summary>The account's overview, as the server tells it (asked with the game's token).</summary>
		JToken ServerUser() => ServerResult($"v1/common/getUserInfo?user_id={Profile.UserId}&child_id={Profile.ChildID}");

		/// <summary>The hours left on the account, as the server tells them.</summary>
		int ServerHours() => (int)ServerUser()["course_total"];

		/// <summary>A guest: the main page's card shows the server's current lesson (its course status); the lesson page lists
		/// the levels and the learned level's lessons with their progress from the server; the current lesson, tapped, is
		/// stopped by the course check (no hours): the no-class-time window opens, no hour is taken and no lesson starts.</summary>
		[Fact]
		public void LessonIsBlockedWithoutHours()
		{
			Start("start", "skip");
			Assert.True(StandInHost.RunUntil(() => Missions.MainItemData?.lessonID == 1, 10));
			Assert.True(Steps.Run("lessons", 30));
			var page = UIService<UIManager>.Instance.GetView<LessonsPage>("LessonsPage", false);
			Assert.True(page.GetComponentsInChildren<LessonLevelItemRender>().Select(l => l.mDataSource.level).Distinct().Count() > 1);
			var lessons = Missions.GetChildCourseProgressData(1);
			Assert.Equal(new[] { 1, 2, 3, 4 }, lessons.Select(l => l.word_id));
			Assert.Equal(4, Missions.GetCourseCountInfoByLevel(1).total);

			Assert.True(Steps.Run("item", 30));
			Assert.NotNull(UIService<UIManager>.Instance.GetView<IView>("NoClassTimeWindow", false));
			Assert.Equal(0, ServerHours());
			Assert.NotEqual(MissionStateNames.GAME_VIDEO_LESSON, FinessECS.FindComponent<MissionFSMComponent>("missionFSM").FSM.Current.StateName);
		}

		/// <summary>A child logged in with the phone takes the evaluation from the main page's card and answers its questions,
		/// the second wrong: the server saves the level that the answers give (4) no higher than the levels that hold lessons (2),
		/// the evaluating state ends, the result shows; its start button receives the trial course, an hour on the account.</summary>
		[Fact]
		public void EvaluationResultIsSavedFromTheAnswers()
		{
			Start("start", "account", "login", "evacard", "answer");
			Assert.Equal(2, Profile.EvaluationLevel);
			Assert.True(Profile.IsEvaluated);
			Assert.Equal(0, ServerHours());
			Assert.True(Steps.Run("result", 30));
			Assert.Equal(1, ServerHours());
		}

		/// <summary>A child evaluated at level 4 (the second answer wrong; its course at level 2, the last that holds lessons), the
		/// app closed before its result (no trial hour), comes back at the next start with the same player folder: the main page's
		/// course status and its next lesson, level 2's first, which the course check stops: the no-class-time window, no hour
		/// taken, no lesson started.</summary>
		[Fact]
		public void ReturningChildsNextLessonIsBlockedWithoutHours()
		{
			Start("start", "account", "login", "evacard", "answer");
			Restart("start", "lesson");
			Assert.NotNull(UIService<UIManager>.Instance.GetView<IView>("NoClassTimeWindow", false));
			Assert.Equal((2, 5), (Missions.MainItemData.level, Missions.MainItemData.lessonID));
			Assert.Equal(0, ServerHours());
			Assert.NotEqual(MissionStateNames.GAME_VIDEO_LESSON, FinessECS.FindComponent<MissionFSMComponent>("missionFSM").FSM.Current.StateName);
		}

		/// <summary>With the trial hour, the main page's recommended lesson (the server's current one after the result, level 2's
		/// first) passes the course check (the hour consumed on the server for that lesson), then runs through its states as the
		/// child plays it: its video
		/// (the recordings and the video game's three rounds, its game instanced, the first round missed: the video game's counts
		/// are those that the lesson's flow made), its games (each instanced, played and
		/// rewarded with its stars), its song and its study report: the lesson's stars and rank as the server counts them, the
		/// child's recorded words as the recordings were scored (each sound matched, the word's accuracy its score), and the
		/// stars on the child's account. The child comes back at the next start: the lesson page shows its level (2) and its
		/// next lesson (6), which the course check stops without hours (the no-class-time window).</summary>
		[Fact]
		public void LessonConsumesAnHourAndReachesItsReport()
		{
			Start("start", "account", "login", "evacard", "answer", "result", "lesson");
			Assert.Equal(0, ServerHours());
			Assert.Equal((1, 0), (Consumed(2, 5), Consumed(1, 1)));
			// the video game (50002) as the lesson's flow counted it: the letter's and the three words' recordings and the click
			// rounds (the first one missed, and tried again)
			Assert.Equal((6, 1, 2), VideoGameCounts(50002));
			Assert.True(Steps.Run("play", 300)); // game time: the server's answers come in real time
			StandInHost.RealTime = true;
			Assert.Equal(MissionStateNames.STUDY_REPORT, FinessECS.FindComponent<MissionFSMComponent>("missionFSM").FSM.Current.StateName);
			var report = UIService<UIManager>.Instance.GetView<StudyReportPage>("StudyReportPage", false);
			Assert.True(StandInHost.RunUntil(() => report.studyLevel.text != "", 10));
			Assert.Equal(("共获得8", "A+"), (report.starNum.text, report.studyLevel.text));
			Assert.Equal(new[] { "eɡ", "elf", "elk" }, report.m_StudyReportWs.Select(w => w.m_Symbol.text));
			Assert.All(report.m_StudyReportWs, w => Assert.InRange(((AssessmentReport)Get(w, "assessmentReport")).PronAccuracy, 70f, 100f));
			Assert.Equal(8, (int)ServerUser()["reward_total"]);

			Restart("start", "lessons", "item");
			Assert.Equal(2, UIService<UIManager>.Instance.GetView<LessonsPage>("LessonsPage", false).ShownLevel);
			Assert.Equal("6", Missions.Words[0]);
			Assert.NotNull(UIService<UIManager>.Instance.GetView<IView>("NoClassTimeWindow", false));
			Assert.Equal(0, Consumed(2, 6));
		}

		/// <summary>Whether the server has the lesson's hour consumed (1) or not (0).</summary>
		int Consumed(int level, int lesson) =>
			(int)ServerResult($"v1/engame/getChildCourseProgress?child_id={Profile.ChildID}&level={level}").First(l => (int)l["word_id"] == lesson)["is_consume"];

		/// <summary>Plays the lesson on game time until its video game has been passed (committed, with a star at least): what
		/// the lesson's flow counted in it (right, wrong, stars).</summary>
		static (int, int, int) VideoGameCounts(int readyId)
		{
			StandInHost.RealTime = false; // the lesson's videos and games pass in game time
			GameFoundation video = null;
			Assert.True(LessonSteps.Play(300, () => (video ??= Singletons<GameInstanceManager>.Instance.GetGameFoundation(readyId))?.PlayedDataParam.star > 0));
			GamePlayedDataParam counted = video.PlayedDataParam;
			return (counted.dataCorrect, counted.dataMistake, counted.star);
		}

		/// <summary>A child evaluated at the lowest level (each answer wrong) takes level 1's first lesson: its video game (50001)
		/// as the lesson's flow (VideoGameFlowLevel_1) counted it: the letter's and the word's recordings, the capitals' and the
		/// lowercase letters' rounds (a letter of another kind tapped first), the child's two writings (not the teacher's), its
		/// letter group's pictures; then its games, to the study report (its rows filled) and back to the main page.</summary>
		[Fact]
		public void LevelOneVideoGameCountsWhatTheChildDid()
		{
			Start("start", "account", "login", "evacard", "wronganswers", "result", "lesson");
			Assert.Equal((6, 1, 2), VideoGameCounts(50001));
			// its letter group's other letters (1, 3, 4, 7, 8, 12, 16 but its own), each pictured from its own bundle
			var others = Singletons<GameInstanceManager>.Instance.GetGameFoundation(50001).GetComponentInChildren<VideoGame1ResPhase>(true).resItem.otherItems;
			Assert.Equal(new[] { 3, 4, 7, 8, 12, 16 }.Select(i => ($"videogame_1_U_{i}", $"videogame_1_D_{i}")), others.Select(o => (o.letterUPic?.name, o.letterDPic?.name)));
			// then its two games (then the song's intro video, and VideoGameFlowLevel_1 goes to the study report): its rows
			// the word that en_ws_relate gives each of the letter's word sounds, the recorded one's symbol as the recording was scored,
			// the others' from WsSymbol (in red); the report closed for the main page
			Assert.True(Steps.Run("play", 300));
			StandInHost.RealTime = true;
			var report = UIService<UIManager>.Instance.GetView<StudyReportPage>("StudyReportPage", false);
			Assert.Equal(new[] { ("ant", "ænt"), ("apple", "<color=red>ˈæpl</color>"), ("arm", "<color=red>ɑːm</color>") },
				report.m_StudyReportWs.Select(w => (w.m_WsName.text, w.m_Symbol.text)));
			Assert.True(Steps.Run("report", 30));
		}

		/// <summary>The earlier video game 2 (its phase over four scenes, letter 5's the cars, each carrying a word), laid out as its
		/// prefab holds it and loaded in place of the lesson's: the level-2 lesson's flow (VideoGameFlowLevel_2) counts it as the
		/// lesson's own, the first round's answer wrong (the next round goes on).</summary>
		[Fact]
		public void EarlierVideoGameTwoCountsWhatTheChildDid()
		{
			Start("start", "account", "login", "evacard", "answer", "result");
			var host = StandInHost.AssetProvider;
			StandInHost.AssetProvider = (name, type) => name == "VideoGame2" && type == typeof(GameObject) ? StandInHost.AsPrefab(CarsVideoGame()) : host(name, type);
			Assert.True(Steps.Run("lesson", 30));
			Assert.Equal((6, 1, 2), VideoGameCounts(50002));
		}

		/// <summary>The earlier video game 2's prefab: its resources phase with its reader, the game phase with scene 4 (the cars
		/// that a tap hits, each with its Spine, its click info and its word picture, their right/wrong Spine, the scene's parts).</summary>
		static GameObject CarsVideoGame()
		{
			var root = new GameObject("VideoGame2");
			root.SetActive(false);
			root.AddComponent<GameFoundation>();
			var res = MiniGameTests.Child<VideoGame2ResPhase>(root, "Res");
			res.resReader = res.gameObject.AddComponent<VideoGame2ResReader>();
			var phase = MiniGameTests.Child<VideoGame2Phase>(root, "Game");
			phase.layerMask = 1 << StartScene.GameLayer;
			var scene = phase.scene4 = MiniGameTests.Child<VideoGame2Scene4>(root, "Scene4");
			scene.resPhase = res;
			scene.carParent = MiniGameTests.Child<Transform>(root, "Cars").gameObject;
			for (int i = 1; i <= 3; i++)
			{
				var car = MiniGameTests.Child<VideoGame2ClickInfo>(scene.carParent, "Car" + i, 3 * i - 6);
				car.gameObject.layer = StartScene.GameLayer;
				car.gameObject.AddComponent<BoxCollider>();
				car.gameObject.AddComponent<SkeletonAnimation>();
				typeof(VideoGame2Scene4).GetField($"wordPic{i}_4").SetValue(scene, MiniGameTests.Child<SpriteRenderer>(car.gameObject, "Word"));
			}
			StartScene.Wire(scene);
			return root;
		}
	}
}
