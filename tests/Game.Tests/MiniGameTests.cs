using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Game.Components.TenonGameFacade.ClickBubble;
using Game.Components.TenonGameFacade.DrinkMilk;
using Jalnera.Applications.Data;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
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
			// letter 1's bundle holds the sound of its third word (other art is missing: blank)
			Bundle(Path.Combine(res, "word_1/word_1.ab"), ("ws_chd_sq_13.wav", ""));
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
		}

		/// <summary>A bundle in the stand-in's form: a zip of its asset files.</summary>
		internal static void Bundle(string path, params (string name, string text)[] files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
			foreach (var f in files)
				using (var w = new StreamWriter(zip.CreateEntry(f.name).Open())) w.Write(f.text);
		}

		/// <summary>Instances the game as the lesson does: the words' bundles, the game's bundle by stage, then the prefab, started at once.</summary>
		internal static GameFoundation Play(GameObject prefab)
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

		internal static T Child<T>(GameObject root, string name, float x = 0) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(root.transform);
			go.transform.localPosition = new Vector3(x, 0, 0);
			return go.AddComponent<T>();
		}

		[Fact]
		public void PickPhaseCountsRightAndWrongAnswersThroughFoundation()
		{
			// the pick game's prefab: a ready phase with one level, whose answers are two tappable shapes, and the pick phase
			var root = new GameObject("game_3");
			root.SetActive(false);
			root.AddComponent<GameFoundation>();
			var ready = Child<ReadyGamePhase>(root, "Ready");
			Child<PickShapeClickPhase>(root, "Pick").layerMask = 1 << 8;
			var level = Child<LevelComponent>(root, "Level");
			var answers = level.gameObject.AddComponent<PickAnswerList>();
			level.answer = answers;
			TestWorld.Set(ready, "m_Levels", new List<LevelComponent> { level });
			foreach (var (name, x) in new[] { ("Right", -2f), ("Wrong", 2f) })
			{
				var shape = Child<ClickResult>(root, name, x);
				shape.gameObject.layer = 8;
				shape.gameObject.AddComponent<BoxCollider>();
				answers.answers.Add(new Answer { name = name, isCorrect = name == "Right", answerResult = shape });
			}
			StandInHost.AsPrefab(root);
			var camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);

			GameFoundation game = Play(root);
			var pick = game.GetPhase<PickShapeClickPhase>();
			Assert.True(StandInHost.RunUntil(() => pick.IsRunning, 1));
			// a wrong shape: mistakes (the phase checks the press and again the release), no right answer
			StandInHost.Tap(game.transform.Find("Wrong").gameObject);
			StandInHost.RunSeconds(0.2f);
			int mistakes = game.DataMistake;
			Assert.Equal(0, game.DataCorrect);
			Assert.True(mistakes > 0);
			// the last right shape counts once and passes the phase
			StandInHost.Tap(game.transform.Find("Right").gameObject);
			StandInHost.RunSeconds(0.2f);
			Assert.Equal((1, mistakes), (game.DataCorrect, game.DataMistake));
			Assert.False(pick.IsRunning);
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
