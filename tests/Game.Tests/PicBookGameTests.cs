using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Game.Components.TenonGameFacade.ChildrenTest;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Game.Components.TenonGameFacade.PicBookGame_2;
using Jalnera.Applications.Data;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Game.Tests.MiniGameTests;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>The picture-book games (the lesson's quick game and question game, the full-screen games) and the children's
	/// evaluations, each played through its phases with taps and drags on a layout built as its prefab holds it.</summary>
	public class PicBookGameTests
	{
		const int Layer = 8, BookId = 7;
		static readonly string Res = Path.Combine(Application.streamingAssetsPath, "AB_Res", "res");
		static readonly string Datas = Path.Combine(Application.streamingAssetsPath, "AB_Res", "datas");

		/// <summary>The lesson's world of the mini-game tests (tables, letters, the game's stage and bundle, the main camera,
		/// the core controller with its sound command) on the picture book's lesson (letter 1, book 7).</summary>
		public PicBookGameTests()
		{
			new MiniGameTests();
			var mission = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			mission.WordIDs = new[] { "1" };
			mission.CurPicbookLessonID = BookId;
		}

		// ---------------- layouts ----------------

		static GameObject Part(Transform parent, string name, float x, float y, params Type[] components)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			go.transform.localPosition = new Vector3(x, y, 0);
			foreach (Type c in components) go.AddComponent(c);
			return go;
		}

		static T Part<T>(Component parent, string name, float x = 0, float y = 0) where T : Component =>
			Part(parent.transform, name, x, y, typeof(T)).GetComponent<T>();

		/// <summary>What a tap or a drag can hit: the game's click info (its place in its list) and a collider (a unit box) on
		/// the game's layer.</summary>
		static void Tappable(GameObject go, Type clickInfo, int index)
		{
			if (clickInfo != null)
			{
				Component info = go.AddComponent(clickInfo);
				clickInfo.GetField("index")?.SetValue(info, index);
			}
			go.AddComponent<BoxCollider>().size = Vector3.one;
			go.layer = Layer;
		}

		static Sprite Blank(string name)
		{
			Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			s.name = name;
			return s;
		}

		static int s_ConfigId = 6000;

		/// <summary>A game's root whose config tables (name, rows) it loads from one bundle, as its prefab names them.</summary>
		static GameObject Root(params (string name, string rows)[] tables)
		{
			string bundle = tables.Length > 0 ? tables[0].name + "/" + tables[0].name + ".ab" : null;
			if (tables.Length > 0) Bundle(Path.Combine(Datas, bundle), tables.Select(t => (t.name + ".json", t.rows)).ToArray());
			var root = new GameObject("game_3");
			root.SetActive(false);
			TestWorld.Set(root.AddComponent<GameFoundation>(), "m_ConfDefs",
				tables.Select(t => new ConfDef { ABPath = bundle, sourcePath = t.name + ".json", name = t.name, proxyConfigName = ++s_ConfigId }).ToArray());
			return root;
		}

		/// <summary>The parts that a component's serialized fields hold, as their types imply, each field in a row of its own
		/// (a list side by side): a picture (a sprite with its Spine animation, tappable, another picture on a child); a
		/// list of Spine pictures (tappable, the picture on a child); a Spine object (a car, a speaker) carrying a tappable
		/// picture on a child; a list of panels (Spine, a child below); an object with a tappable picture two levels down (a
		/// transfer); a position; a text; a game component with its own parts. Fields of the given phases link to them.</summary>
		static void Wire(Component owner, int items, Type clickInfo, params Component[] phases)
		{
			int row = 0;
			foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
				Type type = list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
				if (phases.FirstOrDefault(type.IsInstanceOfType) is Component phase)
				{
					if (!list) f.SetValue(owner, phase);
					continue;
				}
				if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) || list && ((IList)f.GetValue(owner))?.Count > 0
					|| !list && f.GetValue(owner) != null) continue;
				float y = 3 - 2 * row++;
				if (!list)
				{
					f.SetValue(owner, Make(owner, f.Name, type, false, owner is GamePhase ? -9 : 8, y, 0, items, clickInfo, phases));
					continue;
				}
				// the transfer panels lie a screen apart, as their scenes slide them (19 units); a question shows three pictures
				bool panels = f.Name.StartsWith("transferList");
				var parts = (IList)Activator.CreateInstance(f.FieldType);
				for (int i = 0, count = panels ? 2 : f.Name == "quePicList" ? 3 : items; i < count; i++)
					parts.Add(Make(owner, f.Name + "_" + i, type, true, -5 + (panels ? 19 : 2) * i, y, i, items, clickInfo, phases));
				f.SetValue(owner, parts);
			}
		}

		static object Make(Component owner, string name, Type type, bool inList, float x, float y, int index, int items, Type clickInfo, Component[] phases)
		{
			GameObject go = Part(owner.transform, name, x, y);
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(GameObject) && !inList)
			{
				Tappable(Part(Part(go.transform, "frame", 0, 0).transform, "picture", 0, 0, typeof(SpriteRenderer)), clickInfo, index);
				return go;
			}
			if (type == typeof(SpriteRenderer) || type == typeof(SkeletonAnimation) || type == typeof(GameObject))
			{
				GameObject picture = Part(go.transform, "picture", 0, 0, typeof(SpriteRenderer));
				if (type == typeof(SpriteRenderer)) go.AddComponent<SpriteRenderer>();
				if (type != typeof(SpriteRenderer) || inList) go.AddComponent<SkeletonAnimation>().gameObject.AddComponent<MeshRenderer>();
				if (inList && type != typeof(GameObject)) Tappable(go, clickInfo, index);
				else if (type == typeof(SkeletonAnimation)) Tappable(picture, clickInfo, index);
				return type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			Component part = go.AddComponent(type);
			if (inList) Tappable(go, clickInfo, index);
			if (part is MonoBehaviour) Wire(part, items, clickInfo, phases);
			return part;
		}

		// ---------------- a child's taps and drags ----------------

		/// <summary>The clip of the words that a sound player plays now, if any.</summary>
		static string Playing(ICollection<string> words) =>
			Object.FindObjectsOfType<SoundPlayerComponent>().Select(p => p.SoundName).FirstOrDefault(words.Contains);

		/// <summary>Runs until a word has been heard to its end; the word's clip.</summary>
		static string Heard(ICollection<string> words)
		{
			string word = null;
			Assert.True(StandInHost.RunUntil(() => (word = Playing(words)) != null, 20), "no word heard");
			Assert.True(StandInHost.RunUntil(() => Playing(words) == null, 5));
			return word;
		}

		/// <summary>The item that a picture or a clip stands for: the number its name ends with ("normalPic3", "sound3").</summary>
		static int Index(string name) => int.Parse(Regex.Match(name, @"\d+$").Value);

		static void Tap(Component target)
		{
			StandInHost.Tap(target.gameObject);
			StandInHost.RunSeconds(0.3f);
		}

		static void DragTo(Component item, Vector3 world)
		{
			Camera camera = Camera.main;
			StandInHost.Drag(item.gameObject, camera.WorldToScreenPoint(world) - camera.WorldToScreenPoint(item.transform.position));
			StandInHost.RunSeconds(0.8f);
		}

		static int Score(Component phase) => (int)phase.GetType().GetField("score").GetValue(phase);

		// ---------------- the lesson's quick game and question game ----------------

		/// <summary>The book's bundle: the pictures that its games' config names, and the question game's fixed pictures.</summary>
		static void BookBundle() => Bundle(Path.Combine(Res, $"en_game_picbook_no_{BookId}/en_game_picbook_no_{BookId}.ab"),
			new[] { "pb_1", "pb_2", "pb_3", "bg", "q1", "q2", "main_bg", "mark_bg", "a", "b", "c" }.Select(n => (n + ".png", "")).ToArray());

		/// <summary>The quick game's prefab (50004 in the lesson): its config (the book's bubble pictures and their scale), the
		/// resource phase, and the game phase with the bubble (Spine, its picture on a child, tappable), three points the
		/// bubbles rise from, the score, the countdown pictures and the result animations.</summary>
		static GameObject QuickGame()
		{
			GameObject root = Root(("picbook_conf_paopao", "{\"" + BookId + "\":{\"id\":" + BookId + ",\"scale\":0.5,\"content\":\"pb_1;pb_2;pb_3\"}}"));
			var res = Part<PicBookGame_2_ResPhase>(root.transform, "Res");
			res.resReader = res.gameObject.AddComponent<PicBookGame_2_ResReader>();
			res.resReader.resPhase = res;
			var game = Part<PicBookGame_2_GamePhase>(root.transform, "Game");
			game.layerMask = 1 << Layer;
			game.resPhase = res;
			game.paoPaoListParent = Part(root.transform, "Bubbles", 0, 0).transform;
			game.pointListParent = Part(root.transform, "Points", 0, -5).transform;
			foreach (float x in new[] { -4f, 0f, 4f }) Part(game.pointListParent, "Point", x, 0);
			game.pao = Part(root.transform, "Bubble", 0, 0, typeof(SkeletonAnimation));
			Part(game.pao.transform, "Picture", 0, 0, typeof(SpriteRenderer));
			Tappable(game.pao, typeof(PicBookGame_2_ClickInfo), 0);
			game.pao.SetActive(false);
			game.scoreText = Part<TextMesh>(root.transform, "Score");
			game.timePicList = new List<Sprite> { Blank("3"), Blank("2"), Blank("1") };
			game.timePic = Part<SpriteRenderer>(root.transform, "Countdown");
			game.bubbleMaterial = new Material(Shader.Find("Sprites/Default"));
			game.resultAni = Part<SkeletonAnimation>(root.transform, "Result");
			game.huaAni = Part<SkeletonAnimation>(root.transform, "Flowers");
			StandInHost.AsPrefab(root);
			return root;
		}

		/// <summary>The question game's prefab (50003 in the lesson): its config (two questions of page layout 1: background,
		/// question picture, three answers, the right one), the resource phase, and the game phase with its two pages (the
		/// second behind the first), each with its three layouts; layout 1's pictures (its tappable answers with their Spine
		/// marks) lie on the page, shown under the other page as it turns, while the layout object is switched.</summary>
		static GameObject QuestionGame()
		{
			GameObject root = Root(("picbook_conf_" + BookId, "{\"1\":{\"id\":1,\"allNum\":2,\"type\":1,\"content\":\"bg;q1;pb_1;pb_2;pb_3\",\"answer\":2},"
				+ "\"2\":{\"id\":2,\"type\":1,\"content\":\"bg;q2;pb_3;pb_1;pb_2\",\"answer\":3}}"));
			var res = Part<PicBookGame_1_ResPhase>(root.transform, "Res");
			res.resReader = res.gameObject.AddComponent<PicBookGame_1_ResReader>();
			res.resReader.resPhase = res;
			var game = Part<PicBookGame_1_GamePhase>(root.transform, "Game");
			game.layerMask = 1 << Layer;
			foreach (string name in new[] { "page1", "page2" })
			{
				var page = Part<PicBookGame_1_Page>(root.transform, name);
				page.transform.localPosition = new Vector3(0, 0, name == "page1" ? 0 : 1);
				page.pageTypeList = new List<PicBookGame_1_PageTypeBase> { Part<PicBookGame_1_PageType_1>(page, "Type1"),
					Part<PicBookGame_1_PageType_2>(page, "Type2"), Part<PicBookGame_1_PageType_3>(page, "Type3") };
				Wire(page.pageTypeList[0], 3, typeof(PicBookGame_1_ClickInfo), res, game);
				foreach (Transform picture in page.pageTypeList[0].GetComponentsInChildren<Transform>(true).Where(t => t.parent == page.pageTypeList[0].transform).ToList())
					picture.SetParent(page.transform, false);
				typeof(PicBookGame_1_GamePhase).GetField(name).SetValue(game, page);
			}
			Wire(game, 3, null, res);
			StandInHost.AsPrefab(root);
			return root;
		}

		/// <summary>The quick game as the lesson plays it (its video's notices 2134: the countdown, then the next word, then
		/// the end): bubbles of the current word count, another word's bubble is only turned off, and the result shows the
		/// score; taps after the end count nothing.</summary>
		[Fact]
		public void QuickGameCountsTheBubblesOfEachWord()
		{
			BookBundle();
			var phase = Play(QuickGame()).GetPhase<PicBookGame_2_GamePhase>();
			Assert.True(StandInHost.RunUntil(() => phase.IsRunning, 2));
			PicBookGame_2_ClickInfo Bubble(Func<int, bool> word)
			{
				PicBookGame_2_ClickInfo bubble = null;
				Assert.True(StandInHost.RunUntil(() => (bubble = phase.paoPaoListParent.GetComponentsInChildren<PicBookGame_2_ClickInfo>()
					.FirstOrDefault(b => word(b.bubbleIndex) && b.GetComponent<Collider>().enabled && b.transform.position.y > -3 && b.transform.position.y < 3)) != null, 10));
				return bubble;
			}

			NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
			Tap(Bubble(w => w == 0));
			PicBookGame_2_ClickInfo other = Bubble(w => w != 0);
			Tap(other);
			Assert.False(other.GetComponent<Collider>().enabled);
			Assert.Equal("1", phase.scoreText.text);
			for (int word = 1; word < 3; word++)
			{
				NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
				Tap(Bubble(w => w == word));
			}
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
			Assert.Equal("3", phase.scoreText.text);
			StandInHost.RunSeconds(2.5f);
			Assert.Equal("jiesuan", phase.resultAni.state.GetCurrent(0).ToString());
			Tap(Bubble(w => true));
			Assert.Equal("3", phase.scoreText.text);
		}

		/// <summary>In the lesson's order: the quick game (with its tap handler) is destroyed, then the question game's pages
		/// turn on the lesson's notices and each answer, right or wrong, is reported with its place (2135), the streak
		/// score broken by the wrong one; the lesson then passes the game (its commit; picture-book games count no mistakes).</summary>
		[Fact]
		public void QuestionGameAfterTheQuickGameReportsEachAnswer()
		{
			BookBundle();
			GameFoundation quick = Play(QuickGame());
			Assert.True(StandInHost.RunUntil(() => quick.GetPhase<PicBookGame_2_GamePhase>().IsRunning, 2));
			var games = Singletons<GameInstanceManager>.Instance;
			games.DestroyGamePrefab(quick.ReadyNoticeName);
			StandInHost.Frame();
			var answers = new List<(bool right, int index)>(); // what the lesson hears of each answer (notice 2135)
			Consts.NOTICE_VIDEO_GAME_RESULT.AddNotice((ref INotice n) => answers.Add((((Picbook1ResultNotice)n).IsRight, ((Picbook1ResultNotice)n).AnsId)));
			GameFoundation game = Play(QuestionGame());
			var phase = game.GetPhase<PicBookGame_1_GamePhase>();
			PicBookGame_1_PageType_1 Page() => game.GetComponentsInChildren<PicBookGame_1_PageType_1>().Single(p => p._canClick);

			// question 1 (the page slides in; the lesson's video, then input opens): the right answer, the second
			StandInHost.RunSeconds(3.5f);
			Singletons<MouseInputer>.Instance.OpenInput();
			Tap(Page().quePicList[1]);
			Assert.Equal(1, phase.score);
			// question 2 on the other page: a wrong answer
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
			StandInHost.RunSeconds(2.5f);
			Singletons<MouseInputer>.Instance.OpenInput();
			Tap(Page().quePicList[0]);
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_VIDEO_GAME_NEXT);
			Assert.Equal(new[] { (true, 1), (false, 0) }, answers);
			Assert.Equal(0, phase.score);
			games.PassGame(game.ReadyNoticeName);
			Assert.Equal((0, 0, 3), (game.PlayedDataParam.dataCorrect, game.PlayedDataParam.dataMistake, game.PlayedDataParam.star));
		}

		// ---------------- the full-screen picture-book games ----------------

		/// <summary>A full-screen game's prefab: the resource phase with its reader and the book's word items (blank pictures
		/// and sounds named by field and item: "normalPic2", "sound2"), the game phase with its parts and its three scenes,
		/// each wired as its fields imply (Wire), with the game's click info.</summary>
		static GameObject FsGame(Type phaseType, int items)
		{
			string prefix = phaseType.Namespace + "." + phaseType.Name.Replace("GamePhase", "");
			Type Own(string name) => phaseType.Assembly.GetType(prefix + name, true);
			GameObject root = Root();
			Component res = Part(root.transform, "Res", 0, 0, Own("ResPhase")).GetComponent(Own("ResPhase"));
			Component reader = res.gameObject.AddComponent(Own("ResReader"));
			reader.GetType().GetField("resPhase").SetValue(reader, res);
			res.GetType().GetField("resReader").SetValue(res, reader);
			FieldInfo resList = res.GetType().GetField("resList");
			var words = (IList)Activator.CreateInstance(resList.FieldType);
			for (int i = 0; i < items; i++)
			{
				object word = Activator.CreateInstance(resList.FieldType.GetGenericArguments()[0]);
				foreach (FieldInfo f in word.GetType().GetFields())
					f.SetValue(word, f.FieldType == typeof(Sprite) ? Blank(f.Name + i) : AudioClip.Create(f.Name + i, 44100, 1, 44100, false));
				words.Add(word);
			}
			resList.SetValue(res, words);
			Component phase = Part(root.transform, "Game", 0, 0, phaseType).GetComponent(phaseType);
			phaseType.GetField("layerMask").SetValue(phase, (LayerMask)(1 << Layer));
			FieldInfo sceneList = phaseType.GetField("sceneList");
			var scenes = (IList)Activator.CreateInstance(sceneList.FieldType);
			for (int n = 1; n <= 3; n++) scenes.Add(Part(root.transform, "Scene_" + n, 0, 0, Own("Scene_" + n)).GetComponent(Own("Scene_" + n)));
			sceneList.SetValue(phase, scenes);
			Wire(phase, items, null, res);
			foreach (Component scene in scenes) Wire(scene, items, Own("ClickInfo"), res, phase);
			StandInHost.AsPrefab(root);
			return root;
		}

		/// <summary>A child plays a scene: hears each word and taps its picture (a wrong picture once, in the second round);
		/// drags each picture that comes in onto its outline; drags each name board onto its place (under its picture, or
		/// where it lay before it was shuffled down).</summary>
		static void PlayScene(Component scene, Component phase, int items, ICollection<string> words, Dictionary<Transform, Vector3> home)
		{
			List<Component> Parts(params string[] names) => names.Select(n => scene.GetType().GetField(n)).Where(f => f != null)
				.Select(f => ((IList)f.GetValue(scene)).Cast<Component>().ToList()).FirstOrDefault();
			Sprite Shown(Component part) => part.GetComponentInChildren<SpriteRenderer>().sprite;
			if (Parts("normalPicList", "chuanShangPicList", "quePicList") is List<Component> pictures)
			{
				for (int round = 0; round < items; round++)
				{
					int word = Index(Heard(words));
					Component Showing(Func<int, bool> which) => pictures.First(p => p.GetComponent<Collider>().enabled && Shown(p) is Sprite s && which(Index(s.name)));
					if (round == 1)
					{
						Tap(Showing(i => i != word));
						Assert.Equal(0, Score(phase));
					}
					Tap(Showing(i => i == word));
				}
			}
			else if (Parts("xuXianPicList", "quePicList2") is List<Component> outlines)
			{
				for (int placed = 0; placed < items; placed++)
				{
					Collider item = null;
					Assert.True(StandInHost.RunUntil(() => (item = scene.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.enabled
						&& !outlines.Contains(c.GetComponent(outlines[0].GetType())) && c.GetComponent<SpriteRenderer>()?.sprite != null)) != null, 20));
					StandInHost.RunSeconds(1.5f);
					DragTo(item, outlines[Index(Shown(item).name)].transform.position);
				}
			}
			else
			{
				List<Component> boards = Parts("paiziList", "boxPicList4"), under = Parts("paiziBjList");
				for (int i = 0; i < items; i++) DragTo(boards[i], under != null ? under[i].transform.position : home[boards[i].transform]);
			}
		}

		/// <summary>Each full-screen game through its three scenes (hear and tap the word's picture, drag the pictures onto
		/// their outlines, the names onto their pictures): the streak score counts the right answers after the wrong one,
		/// and the game commits its end (picture-book games count no mistakes: three stars).</summary>
		[Theory]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1.PicBookGame_3_GamePhase), 4)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2.PicBookGame_fs_2_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3.PicBookGame_fs_3_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4.PicBookGame_fs_4_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5.PicBookGame_fs_5_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6.PicBookGame_fs_6_GamePhase), 6)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7.PicBookGame_fs_7_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8.PicBookGame_fs_8_GamePhase), 5)]
		[InlineData(typeof(Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9.PicBookGame_fs_9_GamePhase), 5)]
		public void FullScreenGamePlaysThroughItsScenes(Type phaseType, int items)
		{
			GameFoundation game = Play(FsGame(phaseType, items));
			Dictionary<Transform, Vector3> home = game.GetComponentsInChildren<Transform>(true).ToDictionary(t => t, t => t.position);
			GamePhase phase = game.GetComponentsInChildren<GamePhase>().Single(phaseType.IsInstanceOfType);
			var scenes = ((IList)phaseType.GetField("sceneList").GetValue(phase)).Cast<Component>().ToList();
			GamePhase res = game.GetComponentsInChildren<GamePhase>().First(p => p.GetType().GetField("resList") != null);
			var words = new HashSet<string>(((IList)res.GetType().GetField("resList").GetValue(res)).Cast<object>()
				.SelectMany(word => word.GetType().GetFields().Select(f => f.GetValue(word)).OfType<AudioClip>()).Select(clip => clip.name));
			// a tap in the first second, before the first scene is set up, is ignored
			var errors = new List<string>();
			Application.LogCallback log = (condition, trace, type) => { if (type == LogType.Exception) errors.Add(condition); };
			Assert.True(StandInHost.RunUntil(() => phase.IsRunning, 5));
			Application.logMessageReceived += log;
			try { Tap(scenes[0].GetComponentInChildren<Collider>()); }
			finally { Application.logMessageReceived -= log; }
			Assert.Empty(errors);
			foreach (Component scene in scenes)
			{
				Assert.True(StandInHost.RunUntil(() => scenes.All(s => s.gameObject.activeSelf == (s == scene)), 30), scene.name);
				PlayScene(scene, phase, items, words, home);
			}
			Assert.True(StandInHost.RunUntil(() => game.PlayedDataParam.star > 0, 10));
			Assert.Equal(3 * items - 1, Score(phase));
			Assert.Equal((0, 0, 3), (game.PlayedDataParam.dataCorrect, game.PlayedDataParam.dataMistake, game.PlayedDataParam.star));
		}

		// ---------------- the children's evaluations ----------------

		/// <summary>The evaluation's save as the net controller's evaluation command gets it from NetIOC's
		/// SaveEvluationResult sender (its result text); no server here.</summary>
		sealed class SavedEvaluations : Command
		{
			public readonly List<string> Results = new List<string>();
			public override int Name => Consts.COMMAND_NET_EVALUATING;
			public override void Execute(ICommandParam param) => Results.Add(((ITextValue)param).TextResult);
		}

		/// <summary>The net container (the game's net senders) and the net controller with the evaluation's save.</summary>
		static SavedEvaluations Saves()
		{
			new NetIOC().Registered();
			TestWorld.RunUntilContainersFinished();
			var net = new GameObject("NetController");
			net.SetActive(false);
			var controller = net.AddComponent<NetController>();
			controller.m_IsInitInRun = controller.m_IsActiveInRun = true;
			var saves = net.AddComponent<SavedEvaluations>();
			TestWorld.Set(controller, "m_Commands", new List<Command> { saves });
			net.SetActive(true);
			return saves;
		}

		/// <summary>The older evaluation's prefab: its config (three games of nine levels: three answers, which of them is
		/// right), the resource phase reading the letters' test bundles, and the game phase with its answer groups (three and
		/// four tappable answers, each with its text, picture and Spine frame), the speaker and the word picture.</summary>
		static GameObject ChildrenTestGame()
		{
			string levels = string.Join(",", Enumerable.Range(1, 9).Select(j => $"\"level_{j}\":\"3;1.0;2.1;3.0;1;{(j - 1) % 3 + 1}\""));
			GameObject root = Root(("en_game_children_test_config", "{" + string.Join(",", new[] { 1, 2, 3 }.Select(r => $"\"{r}\":{{\"id\":{r},{levels}}}")) + "}"));
			for (int w = 1; w <= 3; w++)
				Bundle(Path.Combine(Res, $"word_test_{w}/word_test_{w}.ab"), ($"cut_null_word_test_{w}.wav", ""), ($"ws_pic_{w}.png", ""), ($"cut_null_ws_chd_sq_{w}.wav", ""));
			var res = Part<ChildrenTestResPhase>(root.transform, "Res");
			res.ResReader = res.gameObject.AddComponent<ChildrenTestResReader>();
			res.ResReader.ResPhase = res;
			var game = Part<ChildrenTestGamePhase>(root.transform, "Game");
			game.layerMask = 1 << Layer;
			game.GameRes = res;
			List<AnswerPicInfo> Answers(Component group, int count) => Enumerable.Range(0, count).Select(i =>
			{
				var answer = Part<AnswerPicInfo>(group, "Answer" + (i + 1), 3 * i - 3, -2);
				answer.AnswerID = i + 1;
				Tappable(answer.gameObject, null, i);
				Part<SkeletonAnimation>(answer, "Frame");
				answer.Text = Part<TextMesh>(answer, "Text");
				answer.WordPic = Part<SpriteRenderer>(answer, "Picture");
				return answer;
			}).ToList();
			game.ThreeAnsGO = Part<ThreeAnsList>(root.transform, "ThreeAnswers");
			game.ThreeAnsGO.AnsList = Answers(game.ThreeAnsGO, 3);
			game.FourAnsGO = Part<FourAnsList>(root.transform, "FourAnswers");
			game.FourAnsGO.AnsList = Answers(game.FourAnsGO, 4);
			game.LabaGO = Part<AnswerPicInfo>(root.transform, "Laba", 0, 2).gameObject;
			Tappable(game.LabaGO, null, 0);
			game.LabaPic = Part<SkeletonAnimation>(root.transform, "LabaPic", 0, 2).gameObject;
			game.WordPic = Part<SpriteRenderer>(root.transform, "WordPic", 0, 2);
			foreach (string p in new[] { "p1", "p2", "p3", "p1_1", "p2_1", "p3_1" })
				typeof(ChildrenTestGamePhase).GetField(p).SetValue(game, Part(root.transform, p, 0, 4));
			StandInHost.AsPrefab(root);
			return root;
		}

		/// <summary>The older evaluation's three games (letters, pictures, words), each level a word heard and its answer
		/// tapped (the first a wrong one): two right levels in a row skip a level, and at level 8 the game; the result is
		/// saved after the last game: the three games passed, level 4, the course at the last level that holds lessons.</summary>
		[Fact]
		public void ChildrenTestPlaysItsThreeGamesAndSavesTheResult()
		{
			TestWorld.Set(ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS), "mAllLevelCount", 2); // the lesson setting's levels
			SavedEvaluations saves = Saves();
			GameFoundation game = Play(ChildrenTestGame());
			var phase = game.GetPhase<ChildrenTestGamePhase>();
			var words = new HashSet<string>(new[] { 1, 2, 3 }.SelectMany(w => new[] { "cut_null_word_test_" + w, "cut_null_ws_chd_sq_" + w }));
			for (int level = 0; level < 19; level++)
			{
				string word = Heard(words);
				Tap(phase.ThreeAnsGO.AnsList.First(a => (a.WordSoundName == word) == (level > 0)));
			}
			Assert.True(StandInHost.RunUntil(() => saves.Results.Count > 0, 5));
			Assert.Equal((18, 1, 2), (game.DataCorrect, game.DataMistake, game.StarNum));
			Assert.Equal("{\"eval_level\":2,\"true_level\":4}", saves.Results.Single());
		}
	}
}
