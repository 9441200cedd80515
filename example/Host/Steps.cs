// The child's taps past the first page (Program's --steps): each named step taps what an open page holds, as a child
// would, and runs frames until the page or state that the tap opens is there. Nothing else is done for the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Game.Components.TenonGameFacade.ChildrenTest_New;
using Jalnera.Applications;
using Jalnera.AppointerIOC.IOC;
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
		/// <summary>The parents' centre's items (their keys in the centre's config) and the pages that they open.</summary>
		static readonly Dictionary<string, string> s_CentreItems = new Dictionary<string, string>
		{
			["child_info"] = "ChildPage", ["growth_record"] = "GrowthRecordPage", ["study_report"] = "StudyReportPage", ["sign_in"] = "SignInPage",
			["shop"] = "ShopPage", ["redeem_code"] = "RedeemCodeWidget", ["game_time"] = "ExtendGameTime",
			["language"] = "EnglishChineseSettingPage", ["about_us"] = "AboutUsPage", ["feedback"] = "FeedbackPage", ["customer_service"] = "CustomerServicePage",
		};

		public static readonly string[] Names = new[] { "start", "evaluate", "skip", "songs", "songmenu", "song", "nextsong", "locked", "picbook", "book", "autoplay", "followread", "book2", "parents", "store", "signin", "dailysignin", "account", "wrongcode", "login", "guide",
			"gate", "wrong", "buy", "pay", "banner", "rulesbuy", "redeem", "settime",
			"evacard", "answer", "allright", "wronganswers", "result", "lessons", "item", "lesson", "play", "report", "offer" }.Concat(s_CentreItems.Keys).ToArray();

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
			Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_UI_OPENING, (ref INotice n) => Console.WriteLine("host: opened " + (n as IValueHolder<string>)?.GetValue()));
			Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_UI_CLOSED, (ref INotice n) => Console.WriteLine("host: closed " + (n as IValueHolder<string>)?.GetValue()));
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
				case "songmenu": // the children's-song page's first mode button (admire) -> the song menu
					return TapThen(() => ((Button[])Field(View<ChildrenSongPage>(Consts.UI_PAGE_CHILDREN_SONG), "m_SelectModeButtons"))?[0], null,
						() => View<ChildrenSongMenuPage>("ChildrenSongMenuPage") != null, seconds);
				case "song": // the menu's middle song's start button -> the song played to its end: replay and next song shown
					return TapThen(() => (Component)Field(View<ChildrenSongMenuPage>("ChildrenSongMenuPage"), "mCurrentItem"), "m_StartSongButton",
						() => View<AdmireModeShotPage>("AdmireModeShotPage")?.shotAnimation.replayBtn.gameObject.activeInHierarchy == true, seconds);
				case "nextsong": // the ended song's next-song button -> the next song's scene
				{
					int ended = SongScene().SongStartID;
					return TapThen(() => View<AdmireModeShotPage>("AdmireModeShotPage")?.shotAnimation, "nextSongBtn",
						() => View<ChildrenSongPlayScenePage>("ChildrenSongPlayScenePage") != null && SongScene().SongStartID != ended, seconds);
				}
				case "locked": // a locked song's buy button on the menu -> the page suggesting to buy
					return TapThen(() => Array.Find(View<ChildrenSongMenuPage>("ChildrenSongMenuPage")?.GetComponentsInChildren<Button>() ?? new Button[0],
						b => b.name == "m_SuggestBuyBtn" && b.gameObject.activeInHierarchy), null, () => View<SuggestBuyPage>("SuggestBuyPage") != null, seconds);
				case "picbook":
					return Entrance(1, ApplicationStateNames.PICTURE_BOOK, () => View<PicbookSelectPage>("PicbookSelectPage") != null, seconds);
				case "book": // the picture-book select page's centre book -> the book's page
					return TapThen(() => { var page = View<PicbookSelectPage>("PicbookSelectPage"); return page == null ? null : (PicbookItem)Field(page, "tempCenterItem"); }, "m_selfBtn", () => View<PicbookMainPage>("PicbookMainPage") != null, seconds);
				case "autoplay": // the book's auto-play button, once the book's pages are read -> its pages played to the end, back at the book's menu
					return Module("AutoPlayButton", () => View<PicbookMainPage>("PicbookMainPage")?.GetComponentInChildren<PicbookAutoPlayCom>(true).misAutoPlay, null, seconds);
				case "followread": // the follow-read button -> each page read after the narration and scored; the first recording stopped at once
					return Module("FollowReadButton", () => View<PicbookMainPage>("PicbookMainPage")?.GetComponentInChildren<PicbookFollowReadCom>(true).misFollowRead,
						() => { var read = View<PicbookMainPage>("PicbookMainPage")?.GetComponentInChildren<PicbookFollowReadCom>(true);
							return read != null && (bool)Field(read, "isInRecording") ? (Button)Field(read, "m_cancelVoiceSpriteBtn") : null; }, seconds);
				case "book2": // the book page's back button -> the select page; the book left of the middle one -> that book's page
					return TapThen(() => { var page = View<PicbookMainPage>("PicbookMainPage"); return page != null && ((Button)Field(page, "m_btnGoBack")).interactable ? page : null; },
						"m_btnGoBack", () => View<PicbookMainPage>("PicbookMainPage") == null && ((Button)Field(View<PicbookSelectPage>("PicbookSelectPage"), "m_btnGoBack"))?.interactable == true, seconds)
						&& TapThen(() => { var page = View<PicbookSelectPage>("PicbookSelectPage"); return page == null ? null : ((ISlideUnit[])Field(page, "m_Items"))
							.Cast<PicbookViewUnit>().OrderBy(u => u.Position2D.x).ElementAt(1).childItem; }, "m_selfBtn", () => View<PicbookMainPage>("PicbookMainPage") != null
							&& Singletons<DataManager>.Instance.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).PicbookData.bookType != 1, seconds);
				case "parents":
					return Entrance(2, ApplicationStateNames.PARENTS_CENTER, () => View<IView>("ParentCenterPage") != null, seconds);
				case "store": // the user overview's entrances -> their pages
					return TapThen(() => Entrance("StoreEntrance"), "m_Button", () => View<ShopPage>("ShopPage") != null, seconds);
				case "signin":
					return TapThen(() => Entrance("SignInEntrance"), "m_Button", () => View<IView>(Consts.UI_PAGE_SIGN_IN) != null, seconds);
				case "dailysignin": // the day's sign-in entrance (the page closed) -> the sign-in page, signing in for today, answered by the server (waited for no more)
					return TapThen(() => View<SignInPage>("SignInPage") == null ? Entrance("DailySignInEntrance") : null, "m_Button", () => View<SignInPage>("SignInPage") != null
						&& !Singletons<NoticeManager>.Instance.HasNotice((int)SceneNoticeBase.PreSignInResult), seconds);
				case "evacard": // the main page's evaluation card -> the mission state machine's evaluating state and its game
					return TapThen(() => Part<MainestEvaCardComponent>(View<MainestPage>("MainestPage"))?.GetComponentInChildren<Button>(), null, Evaluating, seconds);
				case "answer": // the evaluation's questions, each answered once, the second one wrong -> the evaluating state left
					return AnswerEvaluation(2, seconds);
				case "allright": // the evaluation's questions, each answered rightly -> the evaluating state left
					return AnswerEvaluation(0, seconds);
				case "wronganswers": // the evaluation's questions, each answered wrongly -> the evaluating state left (the lowest level)
					return AnswerEvaluation(-1, seconds);
				case "result": // the evaluation result's start button -> the result closed, the trial course received (an hour on the account)
					// and the course status that follows it in (the main page's card: the evaluated level's lesson)
					return TapThenAnswer(() => Part<EvaluatingResult>(View<EvaluatingPage>("EvaluatingPage")), "m_StartGame", NetCommonCommand.SUB_GET_COURSE_STATUS,
						() => View<EvaluatingPage>("EvaluatingPage") == null && ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UserOverview?.course_total > 0, seconds);
				case "lessons": // the user overview's lessons entrance, once the main page's course status is in (its card's lesson)
					// -> the lesson page, its levels and the shown level's lessons
					return TapThen(() => ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).MainItemData == null ? null : Entrance("LessonsEntrance"), "m_Button",
						() => View<LessonsPage>("LessonsPage")?.ShownLevel > 0, seconds);
				case "item": // the lesson page's item of the server's current lesson -> the lesson's mission state (or the window that stops it)
					return TapThen(() => Array.Find(View<LessonsPage>("LessonsPage")?.GetComponentsInChildren<LessonsItemRender>() ?? new LessonsItemRender[0], item =>
						((LessonViewItemData)Field(item, "mData"))?.lessonID.ToString()
						== ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).Words[0]), "lessonBtn", LessonTaken, seconds);
				case "lesson": // the main page's recommended lesson card, once its lesson is in and the entrances that its tap hides are open
					// -> the lesson's mission state (or the window that stops it)
					return TapThen(() => { var card = Part<MainestLessonCardComponent>(View<MainestPage>("MainestPage")); return card == null
						|| ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).MainItemData == null || View<IView>("TopicEntrancesWidget") == null ? null
						: Shown((Button)Field(card, "m_StartLessonBtn")); },
						null, LessonTaken, seconds);
				case "play": // the lesson taken, answered through to its study report (LessonSteps)
					return LessonSteps.Play(seconds);
				case "report": // the study report's continue button -> the report closed, the lesson left for the main page
					return TapThen(() => View<StudyReportPage>("StudyReportPage"), "continueStudyBtn",
						() => View<StudyReportPage>("StudyReportPage") == null && View<MainestPage>("MainestPage") != null, seconds);
				case "offer": // the new-user offer's store button -> the offer closed, the store (behind its parental gate)
					return TapThen(() => View<NewUserDiscountsPage>("NewUserDiscountsPage"), "m_ShopBtn",
						() => View<NewUserDiscountsPage>("NewUserDiscountsPage") == null && View<ShopPage>("ShopPage") != null, seconds);
				case "account": // the evaluating pop-up's "I have an account" button -> the login page
					return TapThen(() => View<EvaluatingPage>("EvaluatingPage"), "m_HasAccount", () => View<LoginPage>("LoginPage") != null, seconds);
				case "wrongcode": // the login page: the phone and a code that was never sent -> the wrong code's tip
					return Login("0000", () => Array.Exists(UnityEngine.Object.FindObjectsOfType<TipBox>(), t => t.GetComponentInChildren<Text>().text == "msg_code_valid".ToLocalsLanguage()), seconds);
				case "login": // the login page: the phone, "get code", the code that the server sent -> logged in (the child list in), the page closed
					return Login(null, () => Singletons<PlayerLocalData>.Instance.IsLogined && View<LoginPage>("LoginPage") == null, seconds);
				case "guide": // the guide layer, once it shows a guide: its next button on each step, its send button on the last -> the layer closed
					return StandInHost.RunUntil(() => GuideLayer() != null, seconds) && StandInHost.RunUntil(() => GuideLayer() == null || TapGuide(GuideLayer()), seconds);
				case "gate": // the parental gate's question, answered rightly -> the gate closed, the page behind it let through
					return Answer(true, seconds);
				case "wrong": // the parental gate's question, answered wrongly -> the gate still open, asking again
					return Answer(false, seconds);
				case "buy": // the store's first product's buy button -> the pay page, or for a guest the login page
					return TapThen(() => { var page = View<ShopPage>("ShopPage"); return page == null ? null : Array.Find(page.GetComponentsInChildren<ShopItemBase>(), i => i.gameObject.activeInHierarchy); },
						"m_BuyBtn", () => View<IView>("ConfirmPayPage") != null || View<IView>(Consts.UI_PAGE_LOGIN) != null, seconds);
				case "pay": // the pay page's confirm button -> the order made, WeChat pay not done (cancelled): the page closed
					return TapThen(() => View<ConfirmPayPage>("ConfirmPayPage"), "m_ConfirmButton", () => View<ConfirmPayPage>("ConfirmPayPage") == null, seconds);
				case "banner": // the store's banner shown first (the cash-back one), once the list is in -> the cash-back rules page
					return TapThen(() => { var banners = (Component)Field(View<ShopPage>("ShopPage"), "m_AdvertisePlay");
						return (Field(banners, "m_CarouselItemCollections") as List<CarouselItem>)?.Count > 0 ? banners : null; }, "m_OpenOneItemBtn",
						() => View<IView>("CashBackRulesPage") != null, seconds);
				case "rulesbuy": // the cash-back rules page's buy button -> the parental gate, or for a guest the login page
					return TapThen(() => View<CashBackRulesPage>("CashBackRulesPage"), "m_BuyBtn",
						() => View<IView>("ParentUnlockPage") != null || View<IView>(Consts.UI_PAGE_LOGIN) != null, seconds);
				case "redeem": // the redeem code widget: a code typed in, its confirm button -> the widget's answer (a message box)
					return TapThen(() => { var widget = View<RedeemCodeWidget>("RedeemCodeWidget"); if (widget != null) widget.GetComponentInChildren<InputField>().text = "TESTCODE"; return widget; },
						"m_Confirm", () => View<IView>("MessageBox") != null, seconds);
				case "settime": // the game-time page: its time list opened, "1" (minute) picked, its confirm button -> the page closed
					return TapThen(() =>
					{
						var page = View<ExtendGameTime>("ExtendGameTime");
						Dropdown times = page == null ? null : page.GetComponentInChildren<Dropdown>();
						if (times == null || times.options.Count == 0) return null;
						StandInHost.Tap(times.gameObject);
						times.value = times.options.FindIndex(o => o.text == "1");
						return page;
					}, "m_SetGameTIme", () => View<ExtendGameTime>("ExtendGameTime") == null, seconds);
				default:
					if (s_CentreItems.TryGetValue(step, out string page)) // a parents' centre item -> its page
					{
						IItemEntry item = null;
						if (!StandInHost.RunUntil(() => (item = CentreItem(step)) != null, seconds)) return false;
						Console.WriteLine("host: tap the parents' centre's " + step + (StandInHost.Tap(item.GetComponentInChildren<Button>().gameObject) ? "" : " (nothing took it)"));
						return StandInHost.RunUntil(() => View<IView>(page) != null, seconds);
					}
					throw new ArgumentException("no step " + step + "; steps: " + string.Join(",", Names));
			}
		}

		/// <summary>Types the phone on the login page and the code (null: taps "get code" and, once its answer is in, types the
		/// code that the server sent), taps the confirm button, then runs until the login has led where it should.</summary>
		static bool Login(string code, Func<bool> reached, float seconds)
		{
			LoginPage page = null;
			if (!StandInHost.RunUntil(() => (page = View<LoginPage>("LoginPage")) != null, seconds)) return false;
			Input(page, "m_CellphoneNumber", Phone);
			// the code's answer in, as the SMS on the phone
			if (code == null && !TapThenAnswer(() => page, "m_GetMessageCode", NetCommonCommand.SUB_MSG_CODE, () => (code = SmsCode(Phone)) != null, seconds))
				return false;
			Input(page, "m_MessageCode", code);
			return TapThen(() => page, "m_Confirm", reached, seconds);
		}

		/// <summary>Types into an input field of a page.</summary>
		static void Input(Component page, string field, string text)
		{
			((InputField)Field(page, field)).text = text;
			Console.WriteLine("host: type " + page.GetType().Name + "." + field + " " + text);
		}

		/// <summary>Taps a bottom button of the main page, then runs until the application is in the button's state and its
		/// page is shown.</summary>
		static bool Entrance(int button, int state, Func<bool> shown, float seconds)
		{
			Component page = null;
			if (!StandInHost.RunUntil(() => (page = View<MainestPage>("MainestPage")) != null, seconds)) return false;
			var buttons = (Button[])Field(page, "m_MainestBottomButtons");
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
		/// one for the question given, none for 0, each for -1), then runs until the mission state machine has left the
		/// evaluating state.</summary>
		static bool AnswerEvaluation(int wrong, float seconds)
		{
			var game = Singletons<GameInstanceManager>.Instance.GetGameFoundation(40001)?.GetPhase<ChildrenTestGamePhaseNew>();
			for (int question = 1; game != null && MissionState() == MissionStateNames.GAME_EVALUATING; question++)
			{
				if (!StandInHost.RunUntil(() => game == null || game.curreGame == question && game.canClick || MissionState() != MissionStateNames.GAME_EVALUATING, seconds)) return false;
				if (game == null || MissionState() != MissionStateNames.GAME_EVALUATING) break;
				int right = (int)Field(game, "rightIndex");
				int tap = question == wrong || wrong < 0 ? (right + 1) % 3 : right;
				Component answer = game.answerType == ChildrenTestNewAnswerType.Pictures ? game.answerPics[tap] : game.answerTexts[tap];
				StandInHost.Tap(answer.gameObject); // the game's input casts the press onto its colliders
				Console.WriteLine("host: tap " + answer.name + " (question " + question + ")");
			}
			return StandInHost.RunUntil(() => MissionState() != MissionStateNames.GAME_EVALUATING, seconds);
		}

		/// <summary>A lesson taken: the mission state machine in the lesson's video state, or the window that stops a lesson.</summary>
		static bool LessonTaken() => MissionState() == MissionStateNames.GAME_VIDEO_LESSON || View<IView>("NoClassTimeWindow") != null;

		/// <summary>Answers the parental gate's question ("a × b = ?") with the button showing the product, or with another
		/// one, then runs until the gate has closed, or tells the answer was wrong.</summary>
		static bool Answer(bool right, float seconds)
		{
			ParentUnlockPage gate = null;
			if (!StandInHost.RunUntil(() => (gate = View<ParentUnlockPage>("ParentUnlockPage")) != null, seconds)) return false;
			var question = (Text)Field(gate, "m_Question");
			string asked = question.text;
			MatchCollection numbers = Regex.Matches(asked, @"\d+");
			string product = (int.Parse(numbers[0].Value) * int.Parse(numbers[1].Value)).ToString();
			var answers = (Button[])Field(gate, "m_Answers");
			Button answer = Array.Find(answers, b => (b.GetComponentInChildren<Text>().text == product) == right);
			Console.WriteLine("host: answer " + asked + " with " + answer.GetComponentInChildren<Text>().text + (StandInHost.Tap(answer.gameObject) ? "" : " (nothing took it)"));
			return StandInHost.RunUntil(() => right ? View<ParentUnlockPage>("ParentUnlockPage") == null : View<ParentUnlockPage>("ParentUnlockPage") != null
				&& Array.Exists(UnityEngine.Object.FindObjectsOfType<TipBox>(), t => t.GetComponentInChildren<Text>().text == ParentUnlockPage.WRONG_ANSWER_TIP), seconds);
		}

		/// <summary>An item of the parents' centre's setting panel by its key, once the panel is shown (past the gate).</summary>
		static IItemEntry CentreItem(string key)
		{
			var setting = Part<ParentSetting>(View<ParentCenterPage>("ParentCenterPage"));
			return setting == null ? null : Array.Find(setting.GetComponentsInChildren<IItemEntry>(), i => i.ItemKeyName == key && i.gameObject.activeInHierarchy);
		}

		/// <summary>The guide layer (the guide overlay of ui_guides.ab), while it shows.</summary>
		static GuideComponent GuideLayer() => Array.Find(UnityEngine.Object.FindObjectsOfType<GuideComponent>(), g => g.gameObject.activeInHierarchy);

		/// <summary>Taps the button that the guide's step shows (next, or the window's), else the send button; false: the guide goes on.</summary>
		static bool TapGuide(GuideComponent guide)
		{
			string button = guide.NextGuideVisible ? "m_NextStepBtn" : guide.WindowBtnVisible ? "m_WindowBtn" : "m_SendBtn";
			var text = (Text)Field(guide, "m_DialogContent");
			var go = ((Button)Field(guide, button)).gameObject;
			Console.WriteLine("host: guide shows \"" + text.text + "\", tap GuideComponent." + button + (StandInHost.Tap(go) ? "" : " (nothing took it)"));
			return false;
		}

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
		internal static T View<T>(string name) where T : IView
		{
			T view = UIService<UIManager>.Instance.GetView<T>(name, false);
			return view != null && view.IsVisable && view.gameObject.activeInHierarchy ? view : null;
		}

		/// <summary>What the children's-song scene plays (the song, its roles and title).</summary>
		static ChildrenSongPlaySceneData SongScene() => IOCManager.Emit<ChildrenSongPlaySceneData>("GetChildrenSongPlaySceneData", null, "GetChildrenSongPlaySceneDataNotice");

		/// <summary>Taps a button of the picture book's menu once the book's pages are read, then runs until its module (auto
		/// play, follow read) has started and ended, back at the menu; a stop button given is tapped as soon as it can be, once.</summary>
		static bool Module(string button, Func<bool?> running, Func<Button> stop, float seconds)
		{
			bool started = false, stopped = stop == null;
			return TapThen(() => { var page = View<PicbookMainPage>("PicbookMainPage"); return page == null || Field(Field(page.GetComponentInChildren<PicbookMenuCom>(true),
				"m_ToModuleShowerCallbacker"), "mModuleDataList") == null ? null : Array.Find(page.GetComponentsInChildren<Button>(), b => b.name == button); }, null, () =>
				{
					if (!stopped && stop()?.interactable == true) Console.WriteLine("host: tap stop" + ((stopped = StandInHost.Tap(stop().gameObject)) ? "" : " (nothing took it)"));
					started |= running() == true;
					return started && running() == false;
				}, seconds * 3);
		}

		/// <summary>A field of a part (private ones too, its base types' too); null: no part.</summary>
		static object Field(object target, string name) => target == null ? null : StartScene.Get(target, name);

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
			object value = field == null ? c : Field(c, field);
			GameObject go = value as GameObject ?? ((Component)value).gameObject;
			Console.WriteLine("host: tap " + c.GetType().Name + "." + (field ?? c.name) + (StandInHost.Tap(go) ? "" : " (nothing took it)"));
			return StandInHost.RunUntil(reached, seconds);
		}

		/// <summary>TapThen, reached once the server's answer of the net task (notice 2023) is in as well.</summary>
		static bool TapThenAnswer(Func<Component> holder, string field, int netTask, Func<bool> reached, float seconds)
		{
			bool answered = false;
			NoticeDelegate onAnswer = (ref INotice n) => answered |= (n as INetResultNotice)?.NetTaskID == netTask;
			Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_NET_COMMON, onAnswer);
			bool done = TapThen(holder, field, () => answered && reached(), seconds);
			Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_NET_COMMON, onAnswer);
			return done;
		}
	}
}
