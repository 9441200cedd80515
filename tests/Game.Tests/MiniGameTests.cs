using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Game.Components.TenonGameFacade.ClickBubble;
using Game.Components.TenonGameFacade.DrinkMilk;
using Jalnera.Applications.Data;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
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
			TestWorld.Restart();
			var setting = new GameObject("Setting");
			setting.SetActive(false);
			setting.AddComponent<GameSettingComponent>().clientConfig = new ClientConfig();
			setting.SetActive(true);

			string res = Path.Combine(Application.streamingAssetsPath, "AB_Res", "res"), datas = Path.Combine(Application.streamingAssetsPath, "AB_Res", "datas");
			foreach (string bundle in new[] { "res", "games/game_3.ab", "word_2/word_2.ab", "word_3/word_3.ab" })
				Bundle(Path.Combine(res, bundle));
			// letter 1's bundle holds the sound of its third word and its slow and quick sounds (other art is missing: blank)
			Bundle(Path.Combine(res, "word_1/word_1.ab"), ("ws_chd_sq_13.wav", ""), ("word_ad_single3_sl_1.wav", ""), ("word_chd_single3_qk_1.wav", ""));
			Bundle(Path.Combine(datas, "en_game_conf/en_game_conf.ab"), ("en_game_3_config.json", "{\"1\":{\"id\":1,\"levels\":\"1;2;3\"}}"));
			// the mission proxy's tables (empty but for the letters, their words and groups, and the game's stage)
			var tables = new Dictionary<string, string>
			{
				["en_word_contrast.json"] = "{\"1\":{\"id\":1,\"w_name\":\"A\"},\"2\":{\"id\":2,\"w_name\":\"B\"},\"3\":{\"id\":3,\"w_name\":\"C\"}}",
				["en_ws_list.json"] = "{\"1\":{\"id\":1,\"lis\":[\"11\",\"12\",\"13\"]}}",
				["en_ws_relate.json"] = "{\"11\":{\"id\":11,\"en_name\":\"apple\"},\"12\":{\"id\":12,\"en_name\":\"ant\"},\"13\":{\"id\":13,\"en_name\":\"axe\"}}",
				["en_word_group.json"] = "{\"1\":{\"id\":1,\"level_count\":1,\"lis\":[1,2,3]}}",
				["en_c_stage_res.json"] = "{\"301\":{\"id\":301,\"prefab_id\":" + ReadyId + ",\"ab_name\":\"games/game_3.ab\",\"stage_res_name\":\"game_3\"}}",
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
			// the start scene's main camera, with its water-wave effect, looks at the games from z -10
			var camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.AddComponent<WaterWaveEffect>();
			camera.transform.position = new Vector3(0, 0, -10);
			// and its core controller plays the games' sounds (the player prefab: an audio source)
			var core = new GameObject("CoreController");
			core.SetActive(false);
			var controller = core.AddComponent<CoreController>();
			controller.m_IsInitInRun = controller.m_IsActiveInRun = true;
			var sound = core.AddComponent<SoundCommand>();
			TestWorld.Set(sound, "m_Controller", controller);
			var player = new GameObject("SoundPlayer");
			player.SetActive(false);
			TestWorld.Set(player.AddComponent<SoundPlayerComponent>(), "m_Player", player.AddComponent<AudioSource>());
			TestWorld.Set(sound, "m_SoundPrefab", StandInHost.AsPrefab(player).GetComponent<SoundPlayerComponent>());
			core.SetActive(true);
		}

		/// <summary>A bundle in the stand-in's form: a zip of its asset files.</summary>
		static void Bundle(string path, params (string name, string text)[] files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
			foreach (var f in files)
				using (var w = new StreamWriter(zip.CreateEntry(f.name).Open())) w.Write(f.text);
		}

		/// <summary>Instances the game as the lesson does: the words' bundles, the game's bundle by stage, then the prefab, started at once.</summary>
		static GameFoundation Play(GameObject prefab)
		{
			StandInHost.AssetProvider = (name, type) => name == prefab.name && type == typeof(GameObject) ? prefab : null;
			var games = Singletons<GameInstanceManager>.Instance;
			games.LoadGameRes(false, () => games.InstanceGamePrefab(new KeyValueList<int, bool> { [301] = true }, Vector3.zero,
				() => games.InstanceGame(ReadyId, true, 0, null, false), false), false);
			Assert.True(StandInHost.RunUntil(() => games.GetGameFoundation(ReadyId) != null, 2));
			return games.GetGameFoundation(ReadyId);
		}

		[Fact]
		public void ClickBubbleResourcePhaseReadsLetterWordsAndLevels()
		{
			mMission.WordIDs = new[] { "1" };
			var root = new GameObject("game_3");
			root.SetActive(false);
			var foundation = root.AddComponent<GameFoundation>();
			TestWorld.Set(foundation, "m_ConfDefs", new[] { new ConfDef { ABPath = "en_game_conf/en_game_conf.ab", sourcePath = "en_game_3_config.json", name = "game3_config", proxyConfigName = 3001 } });
			var phase = Child<Game_3_SetResPhase>(root, "SetRes");
			phase.gameRes = phase.gameObject.AddComponent<Game_3_res>();
			phase.gameRes.wordList.Add(new Game3ResItem());
			phase.gameResTemp = phase.gameObject.AddComponent<GameSourceReader_Game_3>();
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			Game3ResItem letter = game.GetPhase<Game_3_SetResPhase>().gameRes.wordList[0];
			Assert.True(StandInHost.RunUntil(() => letter.wordItemList != null && letter.wordItemList.Count == 5, 2));
			Assert.Equal("A", letter.itemName);
			Assert.Equal("ws_chd_sq_13", letter.wordItemList[4].wordSound.name);
			Assert.Equal("1;2;3", game.GetConfValueByName("game3_config", "1", "levels").Value);
			Assert.Equal("", game.GetConfValueByName("game3_config", "2", "levels").Value);
		}

		static T Child<T>(GameObject root, string name, float x = 0) where T : Component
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

		/// <summary>Wires the component's empty serialized references as its prefab does: each GameObject, Transform or
		/// component field (but a phase, which the test hands in) gets a blank child of that name carrying it.</summary>
		static T Wire<T>(T c) where T : Component
		{
			for (System.Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					System.Type ft = f.FieldType;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(c) is Object o && o != null
						|| ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || typeof(GamePhase).IsAssignableFrom(ft))) continue;
					var go = new GameObject(f.Name);
					go.transform.SetParent(c.transform);
					f.SetValue(c, ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform : go.AddComponent(ft));
				}
			return c;
		}

		/// <summary>A tappable shape: a ClickResult with a collider on layer 8, at (x, y) before the camera.</summary>
		static ClickResult Shape(GameObject root, string name, float x, float y = 0)
		{
			var shape = Child<ClickResult>(root, name, x);
			shape.transform.localPosition = new Vector3(x, y, 0);
			shape.gameObject.layer = 8;
			shape.gameObject.AddComponent<BoxCollider>();
			return shape;
		}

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

		[Fact]
		public void PickShapePlaysItsLevelsAndCommitsItsCounts()
		{
			// the pick game's prefab: the ready phase with two levels, the letter's config, the pick and the pass phases
			mMission.WordIDs = new[] { "1" };
			var root = GameRoot();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			Child<PickBubbleConfigPhase>(root, "Config").gameObject.AddComponent<GameSourceReader_1>();
			Child<PickShapeClickPhase>(root, "Pick").layerMask = 1 << 8;
			Child<PickShapePassPhase>(root, "Pass").passingEvent = new UnityEvent();
			TestWorld.Set(root.GetComponentInChildren<PickBubbleConfigPhase>(true), "m_Game1Res", root.GetComponentInChildren<GameSourceReader_1>(true));
			TestWorld.Set(ready, "m_Levels", new List<LevelComponent> { PickLevel(root, 0, "R1", "W1", "R2"), PickLevel(root, 3, "R3", "W2") });
			StandInHost.AsPrefab(root);

			GameFoundation game = Play(root);
			var pick = game.GetPhase<PickShapeClickPhase>();
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 2));
			// level 1: a wrong shape (its press and its release count), two right ones; level 2 starts
			Tap(game, "W1");
			Tap(game, "R1");
			Tap(game, "R2", 2);
			Assert.Equal((2, 2), (game.DataCorrect, game.DataMistake));
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 2));
			Tap(game, "W2");
			Tap(game, "R3", 2);
			Assert.Equal((3, 4, 1), Committed(game));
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
			Child<PickShapePassPhase>(root, "Pass").passingEvent = new UnityEvent();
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
			Assert.Equal((2, 2, 2), Committed(game));
		}

		[Fact]
		public void DrinkMilkResourcePhasePutsTheRightLetterFirst()
		{
			mMission.WordIDs = new[] { "2" };
			mMission.GroupID = "1";
			var root = new GameObject("game_3");
			root.SetActive(false);
			root.AddComponent<GameFoundation>();
			var phase = Child<DrinkMilkResPhase>(root, "Res");
			phase.MilkResReader = phase.gameObject.AddComponent<DrinkMilkResReader>();
			StandInHost.AsPrefab(root);

			var res = Play(root).GetPhase<DrinkMilkResPhase>();
			Assert.True(StandInHost.RunUntil(() => res.DrinkMilkResList.Count == 3, 2));
			Assert.Equal(new[] { "2", "1", "3" }, res.DrinkMilkResList.Select(i => i.ID));
		}
	}
}
