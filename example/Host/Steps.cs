// The child's taps past the first page (Program's --steps): each named step taps what an open page holds, as a child
// would, and runs frames until the page or state that the tap opens is there. Nothing else is done for the game.
using System;
using System.IO;
using System.Reflection;
using Game.Components.TenonGameFacade.ChildrenTest_New;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Steps
	{
		public static readonly string[] Names = { "start", "evaluate", "skip", "songs", "picbook", "book", "parents", "store", "signin", "account", "wrongcode", "login",
			"evacard", "answer", "result", "lessons", "item", "lesson" };

		/// <summary>The phone that the login steps type.</summary>
		public const string Phone = "13800138000";

		/// <summary>The SMS code that the server stand-in sent to a phone: the last one it printed ("[sms] code for &lt;phone&gt;
		/// ...: &lt;code&gt;") in its output, the file that GAME_SERVER_LOG names (start.sh sets it); null before one.</summary>
		public static Func<string, string> SmsCode = phone =>
		{
			string log = Environment.GetEnvironmentVariable("GAME_SERVER_LOG");
			string line = log == null || !File.Exists(log) ? null : Array.FindLast(File.ReadAllLines(log), l => l.StartsWith("[sms] code for " + phone + " "));
			return line?.Substring(line.LastIndexOf(' ') + 1);
		};

		/// <summary>Prints each page that the game opens or closes (its notices 3094 and 2040).</summary>
		public static void Watch()
		{
			Singletons<NoticeManager>.Instance.Register(3094, (ref INotice n) => Console.WriteLine("host: opened " + (n as IValueHolder<string>)?.GetValue()));
			Singletons<NoticeManager>.Instance.Register(2040, (ref INotice n) => Console.WriteLine("host: closed " + (n as IValueHolder<string>)?.GetValue()));
		}

		public static bool Run(string step, float seconds)
		{
			switch (step)
			{
				case "start": // the start page's start button -> the main state and page
					return TapThen(() => View<GameStartPage>("GameStartPage"), "m_StartButton",
						() => AppState() == ApplicationStateNames.MAINEST && View<MainestPage>("MainestPage") != null, seconds);
				case "evaluate": // the evaluating pop-up's start button -> the mission state machine's evaluating state and its game
					return TapThen(() => Part<PublicityEvaluating>(View<EvaluatingPage>("EvaluatingPage")), "m_StartEvaluating", Evaluating, seconds);
				case "skip": // the evaluating pop-up's back button -> the pop-up closed, the main page under it
					return TapThen(() => View<EvaluatingPage>("EvaluatingPage"), "m_btnGoBack", () => View<EvaluatingPage>("EvaluatingPage") == null, seconds);
				case "songs": // the main page's bottom buttons -> the state and its page
					return Entrance(0, ApplicationStateNames.CHILDREN_SONG, () => View<IView>(Consts.UI_PAGE_CHILDREN_SONG) != null, seconds);
				case "picbook":
					return Entrance(1, ApplicationStateNames.PICTURE_BOOK, () => View<PicbookSelectPage>("PicbookSelectPage") != null, seconds);
				case "book": // the picture-book select page's centre book -> the book's page
					return TapThen(() => { var page = View<PicbookSelectPage>("PicbookSelectPage"); return page == null ? null : (PicbookItem)typeof(PicbookSelectPage)
						.GetField("tempCenterItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page); }, "m_selfBtn", () => View<PicbookMainPage>("PicbookMainPage") != null, seconds);
				case "parents":
					return Entrance(2, ApplicationStateNames.PARENTS_CENTER, () => View<IView>("ParentCenterPage") != null, seconds);
				case "store": // the user overview's entrances -> their pages
					return TapThen(() => Entrance("StoreEntrance"), "m_Button", () => View<ShopPage>("ShopPage") != null, seconds);
				case "signin":
					return TapThen(() => Entrance("SignInEntrance"), "m_Button", () => View<IView>(Consts.UI_PAGE_SIGN_IN) != null, seconds);
				case "evacard": // the main page's evaluation card -> the mission state machine's evaluating state and its game
					return TapThen(() => Part<MainestEvaCardComponent>(View<MainestPage>("MainestPage"))?.GetComponentInChildren<Button>(), null, Evaluating, seconds);
				case "answer": // the evaluation's questions, each answered once, the second one wrong -> the evaluating state left
					return Answer(seconds);
				case "result": // the evaluation result's start button -> the result closed, the trial course received (an hour on the account)
					return TapThen(() => Part<EvaluatingResult>(View<EvaluatingPage>("EvaluatingPage")), "m_StartGame",
						() => View<EvaluatingPage>("EvaluatingPage") == null && ApplicationExtensions.GetDataProxy<ProfileProxy>(200).UserOverview?.course_total > 0, seconds);
				case "lessons": // the user overview's lessons entrance -> the lesson page, its levels and the shown level's lessons
					return TapThen(() => Entrance("LessonsEntrance"), "m_Button", () => View<LessonsPage>("LessonsPage")?.ShownLevel > 0, seconds);
				case "item": // the lesson page's item of the server's current lesson -> the lesson's mission state (or the window that stops it)
					return TapThen(() => Array.Find(View<LessonsPage>("LessonsPage")?.GetComponentsInChildren<LessonsItemRender>() ?? new LessonsItemRender[0], item =>
						((LessonViewItemData)typeof(LessonsItemRender).GetField("mData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item))?.lessonID.ToString()
						== ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208).Words[0]), "lessonBtn", LessonTaken, seconds);
				case "lesson": // the main page's recommended lesson card -> the lesson's mission state (or the window that stops it)
					return TapThen(() => { var card = Part<MainestLessonCardComponent>(View<MainestPage>("MainestPage")); return card == null ? null
						: Shown((Button)typeof(MainestLessonCardComponent).GetField("m_StartLessonBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(card)); },
						null, LessonTaken, seconds);
				case "account": // the evaluating pop-up's "I have an account" button -> the login page
					return TapThen(() => View<EvaluatingPage>("EvaluatingPage"), "m_HasAccount", () => View<LoginPage>("LoginPage") != null, seconds);
				case "wrongcode": // the login page: the phone and a code that was never sent -> the wrong code's tip
					return Login("0000", () => Array.Exists(UnityEngine.Object.FindObjectsOfType<TipBox>(), t => t.GetComponentInChildren<Text>().text == "msg_code_valid".ToLocalsLanguage()), seconds);
				case "login": // the login page: the phone, "get code", the code that the server sent -> logged in (the child list in), the page closed
					return Login(null, () => Singletons<PlayerLocalData>.Instance.IsLogined && View<LoginPage>("LoginPage") == null, seconds);
				default: throw new ArgumentException("no step " + step + "; steps: " + string.Join(",", Names));
			}
		}

		/// <summary>Types the phone on the login page and the code (null: taps "get code" and, once its answer is in, types the
		/// code that the server sent), taps the confirm button, then runs until the login has led where it should.</summary>
		static bool Login(string code, Func<bool> reached, float seconds)
		{
			LoginPage page = null;
			if (!StandInHost.RunUntil(() => (page = View<LoginPage>("LoginPage")) != null, seconds)) return false;
			Input(page, "m_CellphoneNumber", Phone);
			if (code == null) // the code's answer (net task 0 of notice 2023) in, as the SMS on the phone
			{
				bool answered = false;
				NoticeDelegate onCode = (ref INotice n) => answered |= (n as INetResultNotice)?.NetTaskID == NetCommonCommand.SUB_MSG_CODE;
				Singletons<NoticeManager>.Instance.Register(2023, onCode);
				bool sent = TapThen(() => page, "m_GetMessageCode", () => answered && (code = SmsCode(Phone)) != null, seconds);
				Singletons<NoticeManager>.Instance.Unregister(2023, onCode);
				if (!sent) return false;
			}
			Input(page, "m_MessageCode", code);
			return TapThen(() => page, "m_Confirm", reached, seconds);
		}

		/// <summary>Types into an input field of a page.</summary>
		static void Input(Component page, string field, string text)
		{
			((InputField)page.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).text = text;
			Console.WriteLine("host: type " + page.GetType().Name + "." + field + " " + text);
		}

		/// <summary>Taps a bottom button of the main page, then runs until the application is in the button's state and its
		/// page is shown.</summary>
		static bool Entrance(int button, int state, Func<bool> shown, float seconds)
		{
			Component page = null;
			if (!StandInHost.RunUntil(() => (page = View<MainestPage>("MainestPage")) != null, seconds)) return false;
			var buttons = (Button[])page.GetType().GetField("m_MainestBottomButtons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
			Console.WriteLine("host: tap MainestPage.m_MainestBottomButtons[" + button + "]" + (StandInHost.Tap(buttons[button].gameObject) ? "" : " (nothing took it)"));
			return StandInHost.RunUntil(() => AppState() == state && shown(), seconds);
		}

		/// <summary>An entrance of the user overview widget, once it is shown.</summary>
		static UIEntrancerInfo Entrance(string name)
		{
			IView overview = View<TopicUserOverviewWidget>("TopicUserOverviewWidget"); // views are named after their script
			return overview == null ? null : Array.Find(overview.GetComponentsInChildren<UIEntrancerInfo>(), e => e.name == name && e.gameObject.activeInHierarchy);
		}

		/// <summary>The evaluating state with its game (40001) in it.</summary>
		static bool Evaluating() => MissionState() == MissionStateNames.GAME_EVALUATING && Singletons<GameInstanceManager>.Instance.GetGameFoundation(40001) != null;

		/// <summary>Taps an answer of each question of the evaluation as it comes (the one the game takes as right, but a wrong
		/// one for the second question), then runs until the mission state machine has left the evaluating state.</summary>
		static bool Answer(float seconds)
		{
			var game = Singletons<GameInstanceManager>.Instance.GetGameFoundation(40001)?.GetPhase<ChildrenTestGamePhaseNew>();
			for (int question = 1; game != null && MissionState() == MissionStateNames.GAME_EVALUATING; question++)
			{
				if (!StandInHost.RunUntil(() => game == null || game.curreGame == question && game.canClick || MissionState() != MissionStateNames.GAME_EVALUATING, seconds)) return false;
				if (game == null || MissionState() != MissionStateNames.GAME_EVALUATING) break;
				int right = (int)typeof(ChildrenTestGamePhaseNew).GetField("rightIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
				int tap = question == 2 ? (right + 1) % 3 : right;
				Component answer = game.answerType == ChildrenTestNewAnswerType.Pictures ? game.answerPics[tap] : game.answerTexts[tap];
				StandInHost.Tap(answer.gameObject); // the game's input casts the press onto its colliders
				Console.WriteLine("host: tap " + answer.name + " (question " + question + ")");
			}
			return StandInHost.RunUntil(() => MissionState() != MissionStateNames.GAME_EVALUATING, seconds);
		}

		/// <summary>A lesson taken: the mission state machine in the lesson's video state, or the window that stops a lesson.</summary>
		static bool LessonTaken() => MissionState() == MissionStateNames.GAME_VIDEO_LESSON || View<IView>("NoClassTimeWindow") != null;

		/// <summary>The state of the application's state machine (the "appFSM" component), -1 before it runs.</summary>
		static int AppState() => FinessECS.FindComponent<AppFSMComponent>("appFSM")?.FSM?.Current?.StateName ?? -1;

		/// <summary>The state of the mission state machine (the "missionFSM" component).</summary>
		static int MissionState() => FinessECS.FindComponent<MissionFSMComponent>("missionFSM")?.FSM?.Current?.StateName ?? -1;

		/// <summary>A part of a page (a component on the page's objects), once it is shown.</summary>
		static T Part<T>(Component page) where T : Component
		{
			T part = page != null ? page.GetComponentInChildren<T>(true) : null;
			return part != null && part.gameObject.activeInHierarchy ? part : null;
		}

		/// <summary>A part, once it is shown (null: none).</summary>
		static T Shown<T>(T part) where T : Component => part != null && part.gameObject.activeInHierarchy ? part : null;

		/// <summary>An open page, once it is shown.</summary>
		static T View<T>(string name) where T : IView
		{
			T view = UIService<UIManager>.Instance.GetView<T>(name, false);
			return view != null && view.IsVisable && view.gameObject.activeInHierarchy ? view : null;
		}

		/// <summary>Waits for what holds the object to tap, taps the object that its field holds (a button, an image, a child
		/// object...; no field: the holder), then runs until the tap has led where it should.</summary>
		static bool TapThen(Func<Component> holder, string field, Func<bool> reached, float seconds)
		{
			Component c = null;
			if (!StandInHost.RunUntil(() => (c = holder()) != null, seconds))
			{
				Console.WriteLine("host: nothing shown to tap for " + field);
				return false;
			}
			object value = field == null ? c : c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c);
			GameObject go = value as GameObject ?? ((Component)value).gameObject;
			Console.WriteLine("host: tap " + c.GetType().Name + "." + (field ?? c.name) + (StandInHost.Tap(go) ? "" : " (nothing took it)"));
			return StandInHost.RunUntil(reached, seconds);
		}
	}
}
