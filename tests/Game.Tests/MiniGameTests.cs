using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Game.Components.TenonGameFacade.CatchToy;
using Game.Components.TenonGameFacade.ClickBubble;
using Game.Components.TenonGameFacade.DrinkMilk;
using Game.Components.TenonGameFacade.ShootFish;
using Game.Components.TenonGameFacade.WordTestTest;
using Host;
using Jalnera.Applications.Data;
using Jalnera.Applications.UI;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;
using UnityEditor.Events;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Xunit;

namespace Game.Tests
{
	public class MiniGameTests
	{
		const int ReadyId = 40003;
		readonly ProxyEnMissions mMission;

		/// <summary>The start's part: the scene's client config; the files (bundles: zips) of the manifest, the letters' words, the game
		/// and its config, and the mission proxy's tables; the preload of the manifest and the tables; the proxy and the letters.</summary>
		public MiniGameTests()
		{
			TestWorld.Restart(new VoiceInputContainer()); // with the recording's container, as the game registers it
			var setting = new GameObject("Setting");
			setting.SetActive(false);
			setting.AddComponent<GameSettingComponent>().clientConfig = new ClientConfig();
			setting.SetActive(true);

			string res = Path.Combine(Application.streamingAssetsPath, "AB_Res", "res"), datas = Path.Combine(Application.streamingAssetsPath, "AB_Res", "datas");
			foreach (string bundle in new[] { "res", "games/game_3.ab" })
				Bundle(Path.Combine(res, bundle));
			// each letter's bundles hold the sounds the games play (its words', slow, quick, normal...; art is missing: blank)
			for (int l = 1; l <= 3; l++)
			{
				Bundle(Path.Combine(res, $"word_{l}/word_{l}.ab"), new[] { $"ws_chd_sq_{l}1", $"ws_chd_sq_{l}2", $"ws_chd_sq_{l}3", $"word_ad_single3_sl_{l}",
					$"word_chd_single3_qk_{l}", $"word_chd_{l}", $"word_sound_normal_{l}",
					$"ws_ad_spell_{l}1", $"ws_ad_spell_{l}2", $"ws_ad_spell_{l}3" }.Select(n => (n + ".wav", "")).ToArray());
				Bundle(Path.Combine(res, $"word_test_{l}/word_test_{l}.ab"), ($"cut_null_ws_chd_sq_{l}.wav", ""));
			}
			// the games' configs: bubble levels, and the drag game's stages (from the lesson's stage 301 on to 302, the last)
			Bundle(Path.Combine(datas, "en_game_conf/en_game_conf.ab"), ("en_game_3_config.json", "{\"1\":{\"id\":1,\"levels\":\"1;2\"}}"),
				("en_game_2_config.json", "{\"301\":{\"id\":301,\"open_window\":0,\"capital_small\":0,\"next\":302},\"302\":{\"id\":302,\"open_window\":1,\"capital_small\":1,\"next\":-1}}"),
				("en_game_7_config.json", "{\"1\":{\"id\":1,\"game_type\":0,\"word_count\":1,\"cur_correct_count\":2,\"cur_word_index\":1,\"is_case_sensitive\":false},"
					+ "\"2\":{\"id\":2,\"game_type\":0,\"word_count\":1,\"cur_correct_count\":2,\"cur_word_index\":1,\"is_case_sensitive\":true},"
					+ "\"3\":{\"id\":3,\"game_type\":1,\"word_count\":1,\"cur_correct_count\":2,\"cur_word_index\":1,\"is_case_sensitive\":false},"
					+ "\"4\":{\"id\":4,\"game_type\":1,\"word_count\":1,\"cur_correct_count\":2,\"cur_word_index\":2,\"is_case_sensitive\":false}}"));
			// the mission proxy's tables (empty but for the letters, their words and groups, and the game's stage)
			var tables = new Dictionary<string, string>
			{
				["en_word_contrast.json"] = "{\"1\":{\"id\":1,\"w_name\":\"A\"},\"2\":{\"id\":2,\"w_name\":\"B\"},\"3\":{\"id\":3,\"w_name\":\"C\"}}",
				["en_ws_list.json"] = "{\"1\":{\"id\":1,\"lis\":[\"11\",\"12\",\"13\"]},\"2\":{\"id\":2,\"lis\":[\"21\",\"22\",\"23\"]},\"3\":{\"id\":3,\"lis\":[\"31\",\"32\",\"33\"]}}",
				["en_ws_relate.json"] = "{\"11\":{\"id\":11,\"en_name\":\"apple\"},\"12\":{\"id\":12,\"en_name\":\"ant\"},\"13\":{\"id\":13,\"en_name\":\"axe\"},\"21\":{\"id\":21,\"en_name\":\"bag\"},\"22\":{\"id\":22,\"en_name\":\"bee\"},\"23\":{\"id\":23,\"en_name\":\"bus\"},\"31\":{\"id\":31,\"en_name\":\"cat\"},\"32\":{\"id\":32,\"en_name\":\"cup\"},\"33\":{\"id\":33,\"en_name\":\"cow\"}}",
				// group 1 (level 1) holds the letters; group 5 (level 2, letter 1's review) holds level 2's words of letters 1 and 2
				["en_word_group.json"] = "{\"1\":{\"id\":1,\"level_count\":1,\"lis\":[1,2,3]},\"5\":{\"id\":5,\"level_count\":2,\"lis\":[101,102,0]}}",
				["en_word.json"] = "{\"101\":{\"id\":101,\"point_id\":1},\"102\":{\"id\":102,\"point_id\":2}}",
				["en_c_stage_res.json"] = "{\"301\":{\"id\":301,\"prefab_id\":" + ReadyId + ",\"ab_name\":\"games/game_3.ab\",\"stage_res_name\":\"game_3\"}}",
				// the lesson video's hint times of letter 1's step (long: a test's notices come first)
				["en_videogame_hint_conf.json"] = "{\"1\":{\"id\":1,\"step_sc003\":\"60;90\"}}",
			};
			mMission = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			var sources = (TabelSource[])typeof(ProxyGame).GetProperty("TabelSourceList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mMission);
			var preload = new SimpleLoader();
			bool loaded = false;
			preload.OnLoaded += l => loaded = true;
			preload.AddLoad(0, "res");
			foreach (var bundle in sources.GroupBy(t => t.ABName))
			{
				Bundle(Path.Combine(datas, bundle.Key), bundle.Select(t => (t.TabelName, tables.GetValueOrDefault(t.TabelName, "{}"))).ToArray());
				preload.AddLoad(2, bundle.Key);
			}
			preload.StartLoad();
			Assert.True(StandInHost.RunUntil(() => loaded, 2));
			mMission.InitProxy();
			Singletons<AllLettersData>.Instance.Dispose();
			Singletons<AllLettersData>.Instance.Init();
			// the start scene's main camera, and its core controller that plays the games' sounds
			StartScene.MainCamera();
			var core = new GameObject("CoreController");
			core.SetActive(false);
			var controller = core.AddComponent<CoreController>();
			controller.m_IsInitInRun = controller.m_IsActiveInRun = true;
			var sound = core.AddComponent<SoundCommand>();
			TestWorld.Set(sound, "m_Controller", controller);
			StartScene.SoundPlayer(sound);
			core.SetActive(true);
		}

		/// <summary>A bundle in the stand-in's form: a zip of its asset files (in place of the bundle that was there).</summary>
		internal static void Bundle(string path, params (string name, string text)[] files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.Delete(path);
			using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
			foreach (var f in files)
				using (var w = new StreamWriter(zip.CreateEntry(f.name).Open())) w.Write(f.text);
		}

		/// <summary>Instances the game as the lesson does: the words' bundles, the game's bundle by stage, then the prefab, started at once
		/// (standalone), or else left for the lesson's timeline to start.</summary>
		internal static GameFoundation Play(GameObject prefab, bool standalone = true)
		{
			StandInHost.AssetProvider = (name, type) => name == prefab.name && type == typeof(GameObject) ? prefab : null;
			var games = Singletons<GameInstanceManager>.Instance;
			games.LoadGameRes(false, () => games.InstanceGamePrefab(new KeyValueList<int, bool> { [301] = true }, Vector3.zero,
				() => games.InstanceGame(ReadyId, standalone, 0, null, false), false), false);
			Assert.True(StandInHost.RunUntil(() => games.GetGameFoundation(ReadyId) != null, 2));
			return games.GetGameFoundation(ReadyId);
		}

		internal static T Child<T>(GameObject root, string name, float x = 0) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(root.transform);
			go.transform.localPosition = new Vector3(x, 0, 0);
			return go.AddComponent<T>();
		}

		/// <summary>A game prefab's root, built inactive, with its foundation.</summary>
		static GameObject GameRoot()
		{
			var root = new GameObject("game_3");
			root.SetActive(false);
			root.AddComponent<GameFoundation>();
			return root;
		}

		static T Wire<T>(T c) where T : Component => StartScene.Wire(c);

		/// <summary>A tappable object carrying T, with a collider on layer 8, at (x, y) before the camera.</summary>
		static T Tappable<T>(GameObject root, string name, float x, float y = 0) where T : Component
		{
			var c = At(Child<T>(root, name), x, y);
			c.gameObject.layer = 8;
			c.gameObject.AddComponent<BoxCollider>();
			return c;
		}

		static ClickResult Shape(GameObject root, string name, float x, float y = 0) => Tappable<ClickResult>(root, name, x, y);

		/// <summary>A private field's value.</summary>
		static T Field<T>(object o, string name) => (T)StartScene.Get(o, name);

		/// <summary>A pick level: its answers are tappable shapes in a row at height y, the right ones named "R..".</summary>
		static LevelComponent PickLevel(GameObject root, float y, params string[] shapes)
		{
			var level = Child<LevelComponent>(root, "Level" + y);
			var answers = level.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			level.answer = answers;
			for (int i = 0; i < shapes.Length; i++)
				answers.answers.Add(new Answer { name = shapes[i], isCorrect = shapes[i][0] == 'R', answerResult = Shape(root, shapes[i], 3 * i - 3, y) });
			return level;
		}

		/// <summary>The ready phase's levels: count of them, all over the one answer list (a game that deals its answers each round).</summary>
		static void Levels(ReadyGamePhase ready, int count, AnswerComponent answer) =>
			TestWorld.Set(ready, "m_Levels", Enumerable.Range(0, count).Select(i =>
			{
				var level = Child<LevelComponent>(ready.transform.parent.gameObject, "Level" + i);
				level.answer = answer;
				return level;
			}).ToList());

		/// <summary>The pass phase, its passing event serialized (never null in a prefab) but wired to nothing.</summary>
		static void PassPhase(GameObject root) => Child<PickShapePassPhase>(root, "Pass").passingEvent = new UnityEvent();

		/// <summary>The game's config table (from the games' config bundle) under its name.</summary>
		static void Config(GameObject root, string file, string name, int id) => TestWorld.Set(root.GetComponent<GameFoundation>(), "m_ConfDefs",
			new[] { new ConfDef { ABPath = "en_game_conf/en_game_conf.ab", sourcePath = file, name = name, proxyConfigName = id } });

		/// <summary>Taps the shape by its name and lets the game run a while.</summary>
		static void Tap(GameFoundation game, string name, float seconds = 0.5f)
		{
			StandInHost.Tap(game.transform.Find(name).gameObject);
			StandInHost.RunSeconds(seconds);
		}

		/// <summary>What the game last committed (its counts and stars; all 0 before its first commit).</summary>
		static (int right, int wrong, int star) Committed(GameFoundation game)
		{
			GamePlayedDataParam data = game.PlayedDataParam;
			return (data.dataCorrect, data.dataMistake, data.star);
		}

		/// <summary>The pick game's prefab: the ready phase with the given levels, the letter's config, the pick and the pass phases.</summary>
		GameObject PickShapeGame(System.Func<GameObject, List<LevelComponent>> levels)
		{
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			Child<PickBubbleConfigPhase>(root, "Config").gameObject.AddComponent<GameSourceReader_1>();
			Child<PickShapeClickPhase>(root, "Pick").layerMask = 1 << 8;
			PassPhase(root);
			TestWorld.Set(root.GetComponentInChildren<PickBubbleConfigPhase>(true), "m_Game1Res", root.GetComponentInChildren<GameSourceReader_1>(true));
			TestWorld.Set(ready, "m_Levels", levels(root));
			StandInHost.AsPrefab(root);
			return root;
		}

		[Fact]
		public void PickShapePlaysItsLevelsAndCommitsItsCounts()
		{
			// two levels
			GameFoundation game = Play(PickShapeGame(root => new List<LevelComponent> { PickLevel(root, 0, "R1", "W1", "R2"), PickLevel(root, 3, "R3", "W2") }));
			var pick = game.GetPhase<PickShapeClickPhase>();
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 2));
			// level 1: a wrong shape (one mistake for its press and its release), two right ones; level 2 starts
			Tap(game, "W1");
			Tap(game, "R1");
			Tap(game, "R2", 2);
			Assert.Equal((2, 1), (game.DataCorrect, game.DataMistake));
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 2));
			Tap(game, "W2");
			Tap(game, "R3", 2);
			Assert.Equal((3, 2, 2), Committed(game));
		}

		[Fact]
		public void PickShapeInALessonPassesOnceTheTimelineGoesOn()
		{
			// one level, played in a lesson: the timeline starts it, and stops at its pass
			GameFoundation game = Play(PickShapeGame(root => new List<LevelComponent> { PickLevel(root, 0, "R1", "W1") }), false);
			int passed = 0;
			game.GetPhase<PickShapePassPhase>().passingEvent.AddListener(() => passed++);
			Singletons<GameInstanceManager>.Instance.StartGame(ReadyId, false);
			var pick = game.GetPhase<PickShapeClickPhase>();
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 2));
			Tap(game, "R1", 2);
			// the pass waits for the timeline; the passing event fires once it goes on
			Assert.Equal(0, passed);
			Singletons<GameInstanceManager>.Instance.StartGame(ReadyId, false);
			StandInHost.RunSeconds(1);
			Assert.Equal(1, passed);
		}

		[Fact]
		public void BoardKeepsInputClosedWhileItsShuffleIsStillStuck()
		{
			// a board of two cells, never a chain of three: it is shuffled again and again, and the player never gets input
			var shape = new GameObject("Shape");
			shape.SetActive(false);
			var item = shape.AddComponent<ShapeItem>();
			item.shapeSprite = Child<SpriteRenderer>(shape, "Sprite");
			item.shapeBg = Child<SpriteRenderer>(shape, "Bg");
			item.shapeCollider = shape.AddComponent<BoxCollider>();
			StandInHost.AsPrefab(shape);
			var board = new GameObject("Board");
			board.SetActive(false);
			var manager = board.AddComponent<BoardManager>();
			manager.tile = StandInHost.AsPrefab(new GameObject("Tile"));
			manager.shapeItemPool.Add(new ShapePool { shapeItem = item });
			(manager.xSize, manager.ySize, manager.boardSize, manager.fallCurve) = (2, 1, Vector2.one, new AnimationCurve());
			board.SetActive(true);
			var input = Singletons<MouseInputer>.Instance;
			Assert.True(StandInHost.RunUntil(() => !input.IsOpenInput, 1)); // the board closes the input as it is built
			Assert.False(StandInHost.RunUntil(() => input.IsOpenInput, 6));
		}

		[Fact]
		public void LittleOHintShowsTheNextPictureForEachNextNotice()
		{
			// the helper's letter hint in a letter lesson of letter 1: its bundle (loaded) with the letter's pictures, the blackboard
			// and the picture; the step started, then the next hint asked for: the blackboard shows the first picture
			mMission.WordIDs = new[] { "1" };
			mMission.CurLessonType = 1;
			Bundle(Path.Combine(Application.streamingAssetsPath, "AB_Res", "res", "word_1/word_1.ab"), ("videogame_up_1.png", ""), ("videogame_down_1.png", ""));
			bool loaded = false;
			Singletons<GameInstanceManager>.Instance.LoadGameRes("1", () => loaded = true);
			Assert.True(StandInHost.RunUntil(() => loaded, 2));
			var root = new GameObject("Hint");
			root.SetActive(false);
			var hint = root.AddComponent<LittleOHint>();
			hint.hintChild = Child<SkeletonGraphic>(root, "Child");
			hint.magic_blackboard = hint.farm_blackboard = hint.zoo_blackboard = hint.sea_blackboard = Child<SkeletonGraphic>(root, "Board");
			hint.curElementImg = Child<UnityEngine.UI.Image>(root, "Picture");
			hint.elementImgGroup = Child<CanvasGroup>(root, "Group");
			root.SetActive(true);
			StandInHost.Frame();
			new LittleOHintNotice().StartHint("step_sc003", false);
			Consts.NOTICE_VIDEO_GAME_LITTLE_O_HINT.Dispatch(); // the next hint
			StandInHost.RunSeconds(1);
			Assert.Equal("videogame_up_1", hint.curElementImg.sprite.texture.name);
		}

		[Fact]
		public void Game1CountsEachBubbleOnce()
		{
			// game 1's prefab: its pick phase counts the taps itself, so the foundation's click counting is off; the left
			// bubble's right answer lets the right bubble be tapped
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			TestWorld.Set(root.GetComponent<GameFoundation>(), "m_IsCheckMistake", false);
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var config = Child<PickBubbleConfigPhase>(root, "Config");
			TestWorld.Set(config, "m_Game1Res", config.gameObject.AddComponent<GameSourceReader_1>());
			var init = Child<Game1InitAnimPhase>(root, "Init");
			Wire(Child<Game1PickPhase>(root, "Pick")).layerMask = 1 << 8;
			PassPhase(root);
			LevelComponent level = PickLevel(root, 0, "R1", "W1", "R2");
			TestWorld.Set(ready, "m_Levels", new List<LevelComponent> { level });
			var answers = ((PickAnswerList)level.answer).answers;
			TestWorld.Set(init, "init_1", answers[0].answerResult.transform);
			TestWorld.Set(init, "init_2", answers[2].answerResult.transform);
			answers[0].answerResult.right = new UnityEvent();
			Wire(init);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			game.transform.Find("R1").GetComponent<ClickResult>().right.AddListener(() => game.transform.Find("R2").GetComponent<Collider>().enabled = true);
			var pick = game.GetPhase<Game1PickPhase>();
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 20));
			Tap(game, "W1");
			Tap(game, "R1", 1);
			Tap(game, "R2", 2);
			Assert.Equal((2, 1, 2), Committed(game));
		}

		/// <summary>Runs until the phase waits for taps (it runs and the input is open).</summary>
		static void WaitForTaps(GamePhase phase, float seconds = 10) =>
			Assert.True(StandInHost.RunUntil(() => phase.IsRunning && Singletons<MouseInputer>.Instance.IsOpenInput, seconds));

		[Fact]
		public void SubmarinePlaysThreeRoundsOfTheLettersPictures()
		{
			// the submarine's prefab: three levels over one answer list (its three buttons), the letter's reader
			mMission.WordIDs = new[] { "1" };
			mMission.GroupID = "1";
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var init = Child<SubmarineInitPhase>(root, "Init");
			var answers = init.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			TestWorld.Set(init, "m_PickAnswerList", answers);
			TestWorld.Set(init, "gameSourceReader", init.gameObject.AddComponent<GameSourceReader_5_Submarine>());
			init.submarineButtons = Enumerable.Range(0, 3).Select(i => Wire(Shape(root, "B" + i, 3 * i - 3).gameObject.AddComponent<SubmarineButton>())).ToList();
			Wire(Wire(init).submarine);
			Child<SubmarinePickPhase>(root, "Pick").layerMask = 1 << 8;
			Wire(Child<SubmarineExitPhase>(root, "Exit"));
			PassPhase(root);
			Levels(ready, 3, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var pick = game.GetPhase<SubmarinePickPhase>();
			var buttons = game.GetPhase<SubmarineInitPhase>().submarineButtons;
			for (int round = 0; round < 3; round++)
			{
				WaitForTaps(pick);
				if (round == 0)
					Tap(game, buttons.First(b => !b.isCorrect).name);
				Tap(game, buttons.First(b => b.isCorrect).name);
			}
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 10));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		[Fact]
		public void VideoReaderTakesTheCommonListsClipsFromTheCommonBundle()
		{
			// the common bundle holds the word lesson's common clips; the word's bundle every other clip, named with the word's id
			var common = VideoNameConsts.GetCommonVideoNameList(2);
			var others = typeof(VideoNameConsts).GetFields().Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)).Except(common);
			string res = Path.Combine(Application.streamingAssetsPath, "AB_Res", "res");
			foreach (var (ab, clips) in new[] { ("word_video_game_common", common.Select(n => n + ".mp4")), ("word_video_game_1", others.Select(n => n + "_1.mp4")) })
			{
				string path = Path.Combine(res, ab, ab + ".ab");
				Bundle(path, clips.Select(n => (n, "")).ToArray());
				Singletons<AssetBundlesManager>.Instance.AddAB(ab + "/" + ab + ".ab", AssetBundle.LoadFromFile(path));
			}
			var reader = new GameObject("Reader").AddComponent<VideoGameSourceReader>();
			reader.WordID = "1";
			reader.Init();
			Assert.True(StandInHost.RunUntil(() => reader.VideoManagerLists.Count > 0, 2));
			Assert.Empty(reader.VideoManagerLists.Where(v => v.video == null).Select(v => v.videoId));
		}

		/// <summary>Drags the piece onto the target (its place on screen) and lets the game run a while.</summary>
		static void DragOnto(GameObject piece, GameObject target, float seconds = 1)
		{
			Camera cam = Camera.main;
			StandInHost.Drag(piece, cam.WorldToScreenPoint(target.transform.position) - cam.WorldToScreenPoint(piece.transform.position));
			StandInHost.RunSeconds(seconds);
		}

		static T At<T>(T c, float x, float y) where T : Component
		{
			c.transform.localPosition = new Vector3(x, y, 0);
			return c;
		}

		[Fact]
		public void FerrisWheelPairsTheLettersWithTheOpenShells()
		{
			// the wheel's prefab: three levels over one pair list; three shells (drop targets, layer 9) and the capital and
			// lowercase bubbles (dragged, layer 8)
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var init = Child<FerrisWheelInitPhase>(root, "Init");
			var pairs = init.gameObject.AddComponent<ShapePairAnswerList>();
			TestWorld.Set(init, "answerList", pairs);
			TestWorld.Set(init, "gameSourceReader", init.gameObject.AddComponent<GameSourceReader_2_FerrisWheel>());
			init.shellPosList = Enumerable.Range(0, 3).Select(i => At(Child<Transform>(root, "Slot" + i), 3 * i - 3, 3)).ToList();
			init.shellList = Enumerable.Range(0, 3).Select(i =>
			{
				ClickResult shell = Shape(root, "Shell" + i, 3 * i - 3, 3);
				shell.gameObject.layer = 9;
				return Wire(shell.gameObject.AddComponent<Shell>());
			}).ToList();
			init.paopao_l = Shape(root, "Capital", -2, -3).gameObject.AddComponent<SkeletonAnimation>();
			init.paopao_r = Shape(root, "Lowercase", 2, -3).gameObject.AddComponent<SkeletonAnimation>();
			TestWorld.Set(init, "word_C_stay_pos", At(Child<Transform>(root, "StayC"), -2, -3));
			TestWorld.Set(init, "word_L_stay_pos", At(Child<Transform>(root, "StayL"), 2, -3));
			Wire(init);
			var drag = Child<FerrisWhellDragPhase>(root, "Drag");
			drag.layerMask = 1 << 8;
			drag.pairLayerMask = 1 << 9;
			PassPhase(root);
			Levels(ready, 3, pairs);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var phase = game.GetPhase<FerrisWhellDragPhase>();
			var answers = game.GetPhase<FerrisWheelInitPhase>();
			var list = answers.GetComponent<ShapePairAnswerList>();
			// round 1: the capital dropped on a shut shell goes back (a mistake), then onto the open one
			WaitForTaps(phase);
			StandInHost.RunSeconds(3);
			DragOnto(answers.paopao_l.gameObject, answers.shellList.First(sh => !sh.isOpenState).gameObject);
			DragOnto(answers.paopao_l.gameObject, list.GetPairObjFromCode(1)[0], 2);
			Assert.Equal((1, 1), (game.DataCorrect, game.DataMistake));
			// round 2: the lowercase; round 3: both
			WaitForTaps(phase);
			StandInHost.RunSeconds(3);
			DragOnto(answers.paopao_r.gameObject, list.GetPairObjFromCode(2)[0], 2);
			WaitForTaps(phase);
			StandInHost.RunSeconds(3);
			DragOnto(answers.paopao_l.gameObject, list.GetPairObjFromCode(1)[0]);
			DragOnto(answers.paopao_r.gameObject, list.GetPairObjFromCode(2)[0], 2);
			Assert.Equal((4, 1, 2), Committed(game));
		}

		[Fact]
		public void DragShapeFollowsItsStagesConfig()
		{
			// the drag game's prefab: its stages config, two levels over one pair list; the submarine's two windows (drop
			// targets, layer 9) and the capital and lowercase bubbles (dragged, layer 8)
			mMission.WordIDs = new[] { "1" };
			mMission.StageIDs = new[] { "301" };
			var root = GameRoot();
			Config(root, "en_game_2_config.json", "en_game_2", 2001);
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var anim = Child<DragShapeAnimPhase>(root, "Anim");
			var pairs = anim.gameObject.AddComponent<ShapePairAnswerList>();
			TestWorld.Set(anim, "answerList", pairs);
			TestWorld.Set(anim, "gameSourceReader", anim.gameObject.AddComponent<GameSourceReader_2>());
			foreach (var (side, x) in new[] { ("L", -3), ("R", 3) })
			{
				TestWorld.Set(anim, "window_" + side, Shape(root, "Window" + side, x, 3).gameObject.AddComponent<SpriteRenderer>());
				root.transform.Find("Window" + side).gameObject.layer = 9;
				TestWorld.Set(anim, "answer_" + side, Shape(root, "Bubble" + side, x, -3).gameObject.AddComponent<SkeletonAnimation>());
				TestWorld.Set(anim, "anchor_" + side, At(Child<Transform>(root, "Anchor" + side), x, -3));
			}
			Wire(anim);
			var drag = Child<DragPhase>(root, "Drag");
			drag.layerMask = 1 << 8;
			drag.pairLayerMask = 1 << 9;
			Wire(Child<DragShapePassAnimPhase>(root, "PassAnim"));
			PassPhase(root);
			Levels(ready, 2, pairs);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var phase = game.GetPhase<DragPhase>();
			var list = game.GetPhase<DragShapeAnimPhase>().GetComponent<ShapePairAnswerList>();
			GameObject Bubble(int code) => new[] { "BubbleL", "BubbleR" }.Select(n => game.transform.Find(n).gameObject).First(b => list.GetPairCode(b) == code);
			// stage 301 opens both windows: each bubble onto its window
			WaitForTaps(phase, 15);
			DragOnto(Bubble(1), list.GetPairObjFromCode(1)[0]);
			DragOnto(Bubble(2), list.GetPairObjFromCode(2)[0]);
			// stage 302 opens the capital's window only: the lowercase dropped there goes back, then the capital
			WaitForTaps(phase, 15);
			DragOnto(Bubble(2), list.GetPairObjFromCode(1)[0]);
			DragOnto(Bubble(1), list.GetPairObjFromCode(1)[0]);
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 15));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		public void KnockToothPlaysEachStageOfItsConfig(int stages)
		{
			// the crab game's prefab (a word stage): its stages config (both word stages, or the first alone), a level for each
			// stage over one pick list, one group of four cards
			if (stages == 1)
				Bundle(Path.Combine(Application.streamingAssetsPath, "AB_Res", "datas", "en_game_conf/en_game_conf.ab"), ("en_game_7_config.json",
					"{\"1\":{\"id\":1,\"game_type\":0,\"word_count\":1,\"cur_correct_count\":2,\"cur_word_index\":1,\"is_case_sensitive\":false}}"));
			mMission.WordIDs = new[] { "1" };
			mMission.GroupID = "1";
			var root = GameRoot();
			Config(root, "en_game_7_config.json", "stage_1_conf", 7001);
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var init = Child<KnockToothInitPhase>(root, "Init");
			init.stageType = 0;
			init.gameSourceReader_Review_Crab = init.gameObject.AddComponent<GameSourceReader_Review_Crab>();
			var answers = init.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			TestWorld.Set(init, "pickAnswerList", answers);
			var group = Child<Transform>(root, "Group").gameObject;
			init.crabPuzzleGroups = new List<CrabPuzzleGroup> { new CrabPuzzleGroup { index = 0, crabCards = Enumerable.Range(0, 4).Select(i =>
			{
				ClickResult card = Shape(group, "Card" + i, 3 * i - 4.5f);
				card.gameObject.AddComponent<Rigidbody>();
				return Wire(card.gameObject.AddComponent<CrabCard>());
			}).ToList() } };
			Wire(init);
			Child<CrabGamePhase>(root, "Pick").layerMask = 1 << 8;
			PassPhase(root);
			Levels(ready, stages, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var pick = game.GetPhase<CrabGamePhase>();
			var cards = game.GetPhase<KnockToothInitPhase>().crabPuzzleGroups[0].crabCards;
			// stage 1: a card of another letter, then the letter's two cards; stage 2 (the cards dealt again): its two. Each
			// stage's taps begin after the letter's hint.
			for (int stage = 1; stage <= stages; stage++)
			{
				Assert.True(StandInHost.RunUntil(() => game.GetReadyGamePhase().CurPlayIndex == stage && pick.IsRunning, 10));
				StandInHost.RunSeconds(1.5f);
				if (stage == 1)
					Tap(game, "Group/" + cards.First(c => c.wordName != "1").name);
				foreach (CrabCard card in cards.Where(c => c.wordName == "1").ToList())
					Tap(game, "Group/" + card.name);
			}
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 2 * stages, 10));
			Assert.Equal((2 * stages, 1, 2), Committed(game));
		}

		[Fact]
		public void WhaleFindsTheReviewLettersCardsInTurn()
		{
			// the whale's prefab (a letter stage: the review's letters): its stages config, two levels over one pick list, one group of
			// four cards (the fourth pickable from the third level on), the whale
			mMission.WordIDs = new[] { "1" };
			mMission.GroupID = "1";
			var root = GameRoot();
			Config(root, "en_game_7_config.json", "stage_1_conf", 7001);
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var init = Child<WhaleInitPhase>(root, "Init");
			init.gameSourceReader_Review_Crab = init.gameObject.AddComponent<GameSourceReader_Whale>();
			var answers = init.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			TestWorld.Set(init, "pickAnswerList", answers);
			var group = Child<Transform>(root, "Group").gameObject;
			var cards = Enumerable.Range(0, 4).Select(i =>
			{
				ClickResult card = Shape(group, "Card" + i, 3 * i - 4.5f);
				card.gameObject.AddComponent<Rigidbody>();
				return Wire(card.gameObject.AddComponent<CrabCard>());
			}).ToList();
			init.crabPuzzleGroups = new List<CrabPuzzleGroup> { new CrabPuzzleGroup { index = 0, crabCards = cards } };
			init.fourCard = cards[3];
			init.fourCard.isPick = false;
			Wire(init);
			Child<WhaleGamePhase>(root, "Pick").layerMask = 1 << 8;
			PassPhase(root);
			Levels(ready, 2, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var pick = game.GetPhase<WhaleGamePhase>();
			var whale = game.GetPhase<WhaleInitPhase>();
			cards = whale.crabPuzzleGroups[0].crabCards;
			// stage 1: a card of another letter, then the first review letter's two cards; stage 2: the second letter's two
			for (int stage = 1; stage <= 2; stage++)
			{
				Assert.True(StandInHost.RunUntil(() => game.GetReadyGamePhase().CurPlayIndex == stage && pick.IsRunning, 10));
				StandInHost.RunSeconds(1.5f);
				string letter = whale.curCorrectWord;
				if (stage == 1)
					Tap(game, "Group/" + cards.First(c => c.isPick && c.wordName != letter).name);
				foreach (CrabCard card in cards.Where(c => c.wordName == letter).ToList())
					Tap(game, "Group/" + card.name);
			}
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 4, 10));
			Assert.Equal((4, 1, 2), Committed(game));
		}

		[Fact]
		public void CardFlipMatchesThePicturePairsOfEachRound()
		{
			// the card game's prefab: two levels over one pick list, the card phase (it counts the pairs itself, so the
			// foundation's click counting is off) with its card reader, the card prefab (its sides, a tap flips it) and the
			// card places of two and of four cards
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			TestWorld.Set(root.GetComponent<GameFoundation>(), "m_IsCheckMistake", false);
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var phase = Child<CardFlipPhase>(root, "Cards");
			phase.layerMask = 1 << 8;
			phase.gameSourceReader_5_Card = phase.gameObject.AddComponent<GameSourceReader_5_Card>();
			TestWorld.Set(phase, "m_CardMaterial", new Material(Shader.Find("Sprites/Default")));
			var card = new GameObject("Card") { layer = 8 };
			card.SetActive(false);
			card.AddComponent<BoxCollider>();
			card.AddComponent<SortingGroup>();
			phase.card = Wire(card.AddComponent<CardFlip>());
			UnityEventTools.AddPersistentListener(card.AddComponent<ClickResult>().right = new UnityEvent(), phase.card.Flip);
			StandInHost.AsPrefab(card);
			phase.cardPosLists = new[] { 2, 4 }.Select(n => new CardPosList { cardCount = n,
				cardPosList = Enumerable.Range(0, n).Select(i => At(Child<Transform>(root, $"Places{n}_{i}"), 3 * i - 4.5f, 0)).ToList() }).ToList();
			Wire(phase);
			PassPhase(root);
			var answers = ready.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			Levels(ready, 2, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var cards = game.GetComponentInChildren<PickAnswerList>();
			void Turn(int count, bool mismatch)
			{
				Assert.True(StandInHost.RunUntil(() => cards.answers.Count == count && Singletons<MouseInputer>.Instance.IsOpenInput, 10));
				var pairs = cards.answers.GroupBy(a => a.name).Select(p => p.Select(a => a.answerResult.gameObject).ToList()).ToList();
				if (mismatch)
				{
					StandInHost.Tap(pairs[0][0]);
					Tap(game, pairs[1][0].transform.parent.name + "/" + pairs[1][0].name, 1);
				}
				foreach (var pair in pairs)
				{
					StandInHost.Tap(pair[0]);
					Tap(game, pair[1].transform.parent.name + "/" + pair[1].name, 1);
				}
			}
			// two cards (one pair), then four: two cards that differ first (turned back), then the two pairs
			Turn(2, false);
			Turn(4, true);
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 10));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		[Fact]
		public void FollowReadGameShapeScoresEachWordsReading()
		{
			// the scene's recording component (the world's recording container has the oral evaluation score what was recorded)
			new GameObject("Recording").AddComponent<CallVoiceStepComponent>();
			// the follow-read game's prefab: three levels (the letter's words) over one pick list, the reading phase with its reader,
			// the reading card prefab and its place, the blackboard with the sentence, the microphone, the cancel button (shown
			// while recording) and the replay button, tappable, the mask, the words' rows of three stars and the star animations
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var phase = Child<FollowReadGameShapePhase>(root, "Read");
			phase.layerMask = 1 << 8;
			phase.gameSourceReader_6_Card = phase.gameObject.AddComponent<GameSourceReader_6>();
			foreach (string material in new[] { "m_CardMaterial", "m_lastTimeMaterial" })
				TestWorld.Set(phase, material, new Material(Shader.Find("Sprites/Default")));
			var card = new GameObject("Card");
			card.SetActive(false);
			card.AddComponent<SortingGroup>();
			phase.card = Wire(card.AddComponent<CardReadVoice>());
			StandInHost.AsPrefab(card);
			var cancel = Tappable<SpriteRenderer>(root, "CancelVoice", 3, -3).gameObject;
			cancel.SetActive(false);
			TestWorld.Set(phase, "m_cancelVoiceSprite", cancel);
			Tappable<SpriteRenderer>(root, "PlayVoice", -3, -3);
			TestWorld.Set(phase, "m_maskCard", Child<SpriteRenderer>(root, "Mask").gameObject);
			TestWorld.Set(phase, "m_Stars", Enumerable.Range(0, 3).Select(w => new FollowReadGameShapePhase.StarList { starList =
				Enumerable.Range(0, 3).Select(i => Child<SpriteRenderer>(root, $"Star{w}_{i}")).ToList() }).ToList());
			TestWorld.Set(phase, "m_StarsAnimation", Enumerable.Range(0, 3).Select(i => Child<SkeletonAnimation>(root, "StarsAnim" + i)).ToList());
			Wire(phase);
			PassPhase(root);
			var answers = ready.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			Levels(ready, 3, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			cancel = game.transform.Find("CancelVoice").gameObject;
			// the child reads the sentence for that long once the recording shows, then taps the cancel button (the recording ends)
			void Read(string sentence, float seconds)
			{
				Assert.True(StandInHost.RunUntil(() => cancel.activeSelf, 30));
				Assert.Equal(sentence, Field<string>(game.GetPhase<FollowReadGameShapePhase>(), "_sourceContent"));
				StandInHost.RunSeconds(seconds);
				Tap(game, "CancelVoice");
				Assert.False(cancel.activeSelf);
			}
			// the first word's recording stopped half way (two words read: it is asked again), then read; the others read
			Read("A is for apple", 1);
			Read("A is for apple", 2.5f);
			Read("A is for ant", 2.5f);
			Read("A is for axe", 2.5f);
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 30));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		[Fact]
		public void PictureBookGameShapeAutoPlaysItsPagesThenGoesOn()
		{
			// the picture-book game's prefab: three levels (its pages) over one pick list, the page phase with its reader, the cover
			// with its play button, the page (its number, sentence and picture), the page pictures, the three stars and the buttons
			// of the two modes; the right arrow that goes on
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			var phase = Child<PictureBookGameShapePhase>(root, "Book");
			phase.layerMask = 1 << 8;
			phase.gameSourceReader_6_Card = phase.gameObject.AddComponent<GameSourceReader_6>();
			TestWorld.Set(phase, "m_lastTimeMaterial", new Material(Shader.Find("Sprites/Default")));
			var cover = Child<Transform>(root, "Cover");
			TestWorld.Set(phase, "m_FirstPage", cover);
			Tappable<SpriteRenderer>(cover.gameObject, "Play", 0, -3);
			TestWorld.Set(phase, "m_ContentPage", At(Child<Transform>(root, "Page"), 15, 0));
			Tappable<SpriteRenderer>(root, "Right", 6, -3);
			TestWorld.Set(phase, "m_Star", Enumerable.Range(0, 3).Select(i => Child<Transform>(root, "Star" + i).gameObject).ToArray());
			TestWorld.Set(phase, "m_CardBackground", Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray());
			Wire(phase);
			PassPhase(root);
			var answers = ready.gameObject.AddComponent<PickAnswerList>();
			answers.answers = new List<Answer>();
			Levels(ready, 3, answers);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var book = game.GetPhase<PictureBookGameShapePhase>();
			(string, string) Page() => (Field<TextMesh>(book, "m_PageIndex").text, Field<TextMesh>(book, "m_PageContent").text);
			Assert.True(StandInHost.RunUntil(() => Page().Item2 == "The grapes", 5));
			// auto play: the cover turns away and each page shows in turn, then the cover comes back
			Tap(game, "Cover/Play");
			foreach (var page in new[] { ("1/3", "The grapes"), ("2/3", "The apple"), ("3/3", "The banana") })
				Assert.True(StandInHost.RunUntil(() => Page() == page, 10), page.ToString());
			Assert.True(StandInHost.RunUntil(() => game.transform.Find("Cover").localPosition.x == -2, 15));
			Assert.True(game.IsCheckMistake);
			// the right arrow goes on: the book is passed (its last commit, the game over)
			Tap(game, "Right", 3);
			Assert.False(game.IsCheckMistake);
			Assert.Equal((0, 0, 3), Committed(game));
		}

		[Fact]
		public void ClickBubblePlaysItsConfiguredLevelsWithFreshBubbles()
		{
			// the bubble game's prefab, as the host lays it out: its levels config, the letter's resources, the bubble phase with its bubble prefab
			mMission.WordIDs = new[] { "1" };
			var root = StartScene.ClickBubble();
			root.name = "game_3";
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var bubbles = game.GetPhase<ClickBubblePhase>().bubbleListParent;
			List<BubbleBody> Flying(int count)
			{
				Assert.True(StandInHost.RunUntil(() => bubbles.GetComponentsInChildren<BubbleBody>().Count(b => !b.isClick) == count, 10));
				StandInHost.RunSeconds(1);
				return bubbles.GetComponentsInChildren<BubbleBody>().Where(b => !b.isClick).ToList();
			}
			// level 1: one bubble; once it has popped (and gone back to the pool) it takes no tap
			BubbleBody first = Flying(1)[0];
			StandInHost.Tap(first.gameObject);
			StandInHost.RunSeconds(2.2f);
			StandInHost.Tap(first.gameObject);
			// level 2: two new bubbles, each popped by a tap; then the game ends, counting no answers
			foreach (BubbleBody b in Flying(2))
				StandInHost.Tap(b.gameObject);
			Assert.True(StandInHost.RunUntil(() => Committed(game).star == 3, 5));
			Assert.Equal((0, 0, 3), Committed(game));
		}

		[Fact]
		public void CatchToyGrabsABallForEachRightButton()
		{
			// the claw game's prefab: the group's resources (its reader), the claw phase with three balls in the sliding row and
			// three letter buttons
			mMission.WordIDs = new[] { "1" };
			mMission.GroupID = "1";
			var root = GameRoot();
			var res = Child<CatchToyResPhase>(root, "Res");
			res.CatchToyResReader = res.gameObject.AddComponent<CatchToyResReader>();
			res.CatchToyResReader.ResPhase = res;
			var phase = Child<CatchToyPhase>(root, "Catch");
			phase.ResPhase = res;
			phase.layerMask = 1 << 8;
			phase.TransferList = Child<Transform>(root, "Row").gameObject;
			for (int i = 1; i <= 3; i++)
			{
				var ball = Wire(Child<CatchInfo>(phase.TransferList, "Ball" + i));
				ball.gameObject.AddComponent<SpriteRenderer>();
				ball.gameObject.AddComponent<SphereCollider>();
				ball.gameObject.AddComponent<Rigidbody>();
				TestWorld.Set(phase, "Ball_" + i, ball.gameObject);
				var button = Wire(Tappable<CatchInfo>(root, "Button" + i, 3 * i - 6, -3));
				button.ID = i;
				button.gameObject.AddComponent<SkeletonAnimation>();
				TestWorld.Set(phase, "Btn_" + i, button.gameObject);
			}
			phase.Zhuazi = Child<SkeletonAnimation>(root, "Claw").gameObject;
			Wire(phase);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var claw = game.GetPhase<CatchToyPhase>();
			void Press(bool right)
			{
				Assert.True(StandInHost.RunUntil(() => Field<bool>(claw, "_isInitRes"), 15));
				int id = Field<int>(claw, "_gameRightID");
				Tap(game, "Button" + (right ? id : id % 3 + 1));
			}
			// round 1: a wrong letter, then the right one; rounds 2 and 3: the right one
			Press(false);
			for (int round = 0; round < 3; round++)
				Press(true);
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 15));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		[Fact]
		public void ShootFishSendsEachFishWithItsOtherCase()
		{
			// the fish game's prefab, as the host lays it out: the group's resources, three fish and three answer buttons
			mMission.WordIDs = new[] { "1" };
			mMission.GroupID = "1";
			var root = StartScene.ShootFish();
			root.name = "game_3";
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var fish = game.GetPhase<ShootFishPhase>();
			// two times three fish: the first time a wrong button first (it greys out)
			for (int shot = 0; shot < 6; shot++)
			{
				Assert.True(StandInHost.RunUntil(() => Field<bool>(fish, "_canClick"), 15));
				int right = Field<int>(fish, "_curreBtnID");
				if (shot == 0)
					Tap(game, "Button" + (right == 3 ? 4 : 3));
				Tap(game, "Button" + right);
			}
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 6, 15));
			Assert.Equal((6, 1, 2), Committed(game));
		}

		[Fact]
		public void DrinkMilkPlaysThreeRoundsOfTheLetter()
		{
			// the milk game's prefab (letter 2 of group 1): the group's resources, the crocodile and three bottles
			mMission.WordIDs = new[] { "2" };
			mMission.GroupID = "1";
			var root = GameRoot();
			var res = Child<DrinkMilkResPhase>(root, "Res");
			res.MilkResReader = res.gameObject.AddComponent<DrinkMilkResReader>();
			var phase = Child<DrinkMilkPhase>(root, "Milk");
			phase.ResPhase = res;
			phase.layerMask = 1 << 8;
			phase.MilkList = Child<Transform>(root, "Bottles").gameObject;
			phase.MilkInfoList = Enumerable.Range(1, 3).Select(i =>
			{
				var milk = Wire(Tappable<MilkInfo>(phase.MilkList, "Milk" + i, 3 * i - 6));
				milk.ID = i;
				milk.gameObject.AddComponent<SkeletonAnimation>();
				TestWorld.Set(phase, "Milk_" + i, milk.gameObject);
				return milk;
			}).ToList();
			// the crocodile's skeleton has a skin for each bottle
			var crocodile = At(Child<SkeletonAnimation>(root, "Crocodile"), 0, 3);
			crocodile.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			crocodile.skeletonDataAsset.skeletonJSON = new TextAsset("{\"skins\":{\"bai\":{},\"hong\":{},\"huang\":{}}}");
			phase.Fish = crocodile.gameObject;
			Wire(phase);
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var milk = game.GetPhase<DrinkMilkPhase>();
			void Press(bool right)
			{
				Assert.True(StandInHost.RunUntil(() => Field<bool>(milk, "_isInitRes"), 20));
				int id = Field<int>(milk, "_gameRightID");
				// the letter played is the mission's: its sound is the right bottle's
				Assert.Equal("word_sound_normal_2", milk.MilkInfoList[id - 1].WordSoundName);
				Tap(game, "Bottles/Milk" + (right ? id : id % 3 + 1), 2);
			}
			Press(false);
			for (int round = 0; round < 3; round++)
				Press(true);
			Assert.True(StandInHost.RunUntil(() => Committed(game).right == 3, 20));
			Assert.Equal((3, 1, 2), Committed(game));
		}

		/// <summary>The word-card test, a game out of the lessons: its card resources come by the start's resource versions, so it
		/// is played after the start (the host's start scene, against the game-server stand-in serving the host's data).</summary>
		public class WordCardTestFromTheStart : HostTests
		{
			[Fact]
			public void WordCardTestAsksEachCardTwiceThenCloses()
			{
				Start();
				StandInHost.RealTime = false;
				// the word-card test's prefab: the cards' resources (the child's six cards of category 3, from the word-card
				// table), the two answer rows (pictures, then words), the speaker, the back button and the score panel
				var cards = new List<string> { "11", "12", "13", "21", "22", "23" };
				ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).SetWordCardGameInfo(3, ref cards);
				var root = GameRoot();
				root.name = "WordCardTest";
				var res = Child<WordCardTestResPhase>(root, "Res");
				res.ResReader = res.gameObject.AddComponent<WordCardTestResReader>();
				res.ResReader.ResPhase = res;
				var phase = Child<WordCardTestGamePhase>(root, "Test");
				phase.layerMask = 1 << 8;
				phase.GameRes = res;
				AnswerPicInfo_WordCard1 Button(GameObject parent, string name, int id, float x, float y)
				{
					var button = Wire(Tappable<AnswerPicInfo_WordCard1>(parent, name, x, y));
					button.AnswerID = id;
					button.gameObject.AddComponent<SkeletonAnimation>();
					return button;
				}
				foreach (string row in new[] { "answerGO", "answerGO2" })
				{
					var answers = Child<FourAnsList_WordCard1>(root, row);
					answers.AnsList = Enumerable.Range(1, 4).Select(i => Button(answers.gameObject, "A" + i, i, 3 * i - 7.5f, 0)).ToList();
					answers.gameObject.SetActive(row == "answerGO");
					typeof(WordCardTestGamePhase).GetField(row).SetValue(phase, answers);
				}
				phase.LabaGO = Button(root, "Speaker", 0, 0, 3).gameObject;
				phase.LabaPic = phase.LabaGO;
				phase.backBtn = Button(root, "Back", 99, -6, 3).gameObject;
				phase.infoPanel = Child<Transform>(root, "Panel").gameObject;
				phase.ReGameBtn = Button(phase.infoPanel, "Again", -1, -3, -3).gameObject;
				phase.NextGameBtn = Button(phase.infoPanel, "Next", -2, 3, -3).gameObject;
				phase.NewGameOverBtnPic = Button(phase.infoPanel, "Finish", -2, 0, -3).gameObject;
				Wire(phase).infoPanel.SetActive(false);
				StandInHost.AsPrefab(root);

				// as the word-card table enters it: its prefab (stage 400002), the game made, then (notice 3083) the main page hidden
				// and the game entered
				var host = StandInHost.AssetProvider;
				StandInHost.AssetProvider = (name, type) => name == root.name ? root : host(name, type);
				var games = Singletons<GameInstanceManager>.Instance;
				games.InstanceGamePrefab(new KeyValueList<int, bool> { [400002] = true }, Vector3.zero, () => games.InstanceGame(40002, false, 0, null, false), true);
				Assert.True(StandInHost.RunUntil(() => games.GetGameFoundation(40002) != null, 5));
				GameFoundation game = games.GetGameFoundation(40002);
				FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem").IsViewVisible = false;
				games.EnterGame();
				var test = game.GetPhase<WordCardTestGamePhase>();
				void Answer(FourAnsList_WordCard1 row, bool right)
				{
					Assert.True(StandInHost.RunUntil(() => Field<bool>(test, "canClick"), 10));
					int id = Field<int>(test, "rightAnsID");
					StandInHost.Tap(row.AnsList[right ? id - 1 : id % 4].gameObject);
					StandInHost.RunSeconds(1);
				}
				void Panel(string button, string score, string rating)
				{
					Assert.True(StandInHost.RunUntil(() => test.infoPanel.activeSelf, 10));
					Assert.Equal((score, rating), (test.rightRateTextMesh.text, test.pingJiaTextMesh.text));
					Tap(game, "Panel/" + button, 2);
				}
				// level 1, a picture for each card heard (the first one wrong); level 2, a word for each card seen
				for (int i = 0; i < 6; i++)
					Answer(test.answerGO, i > 0);
				Panel("Next", "83", "great");
				for (int i = 0; i < 6; i++)
					Answer(test.answerGO2, true);
				Panel("Finish", "100", "excellent");
				// the game closes itself: it is gone and the main page (hidden when the game was entered) shows again
				Assert.True(StandInHost.RunUntil(() => games.GetGameFoundation(40002) == null, 5));
				Assert.True(FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem").IsViewVisible);
			}
		}
	}
}
