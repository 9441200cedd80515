// Stand-in for the game's own server: the in-memory store and the handler of each action. It keeps what the game posts
// (accounts, tokens, children, played records, course hours, sign-ins, orders, evaluations, play time) for as long as
// the program runs, and answers from it with the field names that the game's parsers read (the *ResultParser classes,
// the GameServerResult subclasses and the pages named beside each handler). Orders are never paid: there is no payment
// provider behind this stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class Account
	{
		public int Id, CurrentChild, Hours, TrialCount;
		public string Phone = "", Password = "";
		public bool Guest, TrialReceived;
		public DateTime Created = DateTime.Now;
		public long FirstLogin;
		public DateTime? LastConsumeDay;
		public readonly List<JObject> Ledger = new List<JObject>();
		public readonly Dictionary<string, long> Activities = new Dictionary<string, long>();
		public int InviteeCourses;
	}

	sealed class Child
	{
		public int Id, AccountId, EvalLevel;
		public string Nickname = "", Gender = "", Birthday = "";
		public byte[] Head;
		public float? Residue;
		public readonly List<Rec> Records = new List<Rec>();
		public readonly List<JObject> SignIns = new List<JObject>();
		public readonly HashSet<int> Consumed = new HashSet<int>();
		public readonly List<int[]> Cards = new List<int[]>(); // {bag id, word id}
		public readonly Dictionary<int, int> ReplayPos = new Dictionary<int, int>();
		public readonly List<JObject> Uploads = new List<JObject>();
	}

	/// <summary>One played game, from a record_params item (NetGameCommand.SetGameRecord).</summary>
	sealed class Rec
	{
		public int Word, Level, Game, Relate, Type, Group, Stage, Star, Right, Wrong;
		public DateTime At = DateTime.Now;
	}

	sealed class Order
	{
		public string Id, Items = "", Channel = "", Activity = "";
		public int AccountId;
		public string Device = "";
		public bool Paid; // never set: there is no payment provider here
	}

	sealed class GameStore
	{
		public int PlaySeconds = 86400;
		public readonly string FilesRoot;
		readonly CourseTables m_Tables;
		readonly Dictionary<string, int> m_Tokens = new Dictionary<string, int>();        // access token -> account id (0: device only)
		readonly Dictionary<string, int> m_Refresh = new Dictionary<string, int>();
		readonly Dictionary<string, (string code, DateTime until)> m_Codes = new Dictionary<string, (string, DateTime)>();
		readonly Dictionary<int, Account> m_Accounts = new Dictionary<int, Account>();
		readonly Dictionary<int, Child> m_Children = new Dictionary<int, Child>();
		readonly Dictionary<string, Order> m_Orders = new Dictionary<string, Order>();
		int m_NextAccount = 10001, m_NextChild = 20001, m_NextOrder = 300001, m_NextSign = 1, m_NextBag = 1;

		public GameStore(CourseTables tables, string filesRoot)
		{
			m_Tables = tables;
			FilesRoot = filesRoot;
		}

		static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();

		// ---------------- tokens and accounts ----------------

		/// <summary>Every action but v1/auth/token needs a token that this server handed out (NetDistributer.CheckTokenParam).</summary>
		public void CheckToken(Req r)
		{
			if (string.IsNullOrEmpty(r.Token) || !m_Tokens.TryGetValue(r.Token, out int id))
				throw new ApiError(403, "access token is missing, unknown or expired", 403);
			r.Account = id != 0 && m_Accounts.TryGetValue(id, out Account a) ? a : null;
		}

		/// <summary>The account that a request is about: its user_id (or client_user_id) field, else the token's account.</summary>
		Account User(Req r, string field = "user_id")
		{
			if (int.TryParse(r.S(field), out int id) && m_Accounts.TryGetValue(id, out Account a)) return a;
			if (r.Account != null) return r.Account;
			throw new ApiError(400, "unknown user");
		}

		/// <summary>The child that a request is about: its child_id field, else the current child of the request's account.</summary>
		Child Kid(Req r, string field = "child_id")
		{
			if (int.TryParse(r.S(field), out int id) && m_Children.TryGetValue(id, out Child c)) return c;
			Account a = r.Account;
			if (a == null && int.TryParse(r.S("user_id"), out int uid)) m_Accounts.TryGetValue(uid, out a);
			if (a != null && m_Children.TryGetValue(a.CurrentChild, out c)) return c;
			throw new ApiError(400, "unknown child");
		}

		Account NewAccount(string phone, bool guest)
		{
			var a = new Account { Id = m_NextAccount++, Phone = phone ?? "", Guest = guest };
			m_Accounts[a.Id] = a;
			// a real account's child has a birthday and a gender (ProfileProxy reads them at a login), until the game sends its
			// own: the day it was registered, and the child form's first choice (CreateRect: "2")
			var c = new Child { Id = m_NextChild++, AccountId = a.Id, Birthday = DateTime.Today.ToString("yyyy-M-d"), Gender = "2" };
			m_Children[c.Id] = c;
			a.CurrentChild = c.Id;
			return a;
		}

		Account ByPhone(string phone) => m_Accounts.Values.FirstOrDefault(a => !a.Guest && a.Phone == phone);

		/// <summary>The code sent to the phone; a wrong one is 4011 (NetErrorParser.RETCODE_MSG_CODE_NOT_MATCH).</summary>
		void CheckCode(string phone, string code)
		{
			bool sent = m_Codes.TryGetValue(phone, out var c) && c.until > DateTime.Now && c.code == code;
			if (!sent) throw new ApiError(4011, "verification code does not match");
		}

		static string Phone(Req r)
		{
			string phone = r.S("cellphone").Trim();
			if (phone.Length == 0 || !phone.All(char.IsDigit)) throw new ApiError(400, "cellphone is missing or not a number");
			return phone;
		}

		/// <summary>NetTokenCommand: client_credentials gives a device token, refresh_token swaps a refresh token for a new pair.</summary>
		public JToken Token(Req r)
		{
			int account = 0;
			if (r.S("grant_type") == "refresh_token")
			{
				if (!m_Refresh.Remove(r.S("refresh_token"), out account)) throw new ApiError(402, "refresh token is unknown", 402);
			}
			else if (r.S("grant_type") != "client_credentials" || r.S("client_id") == "" || r.S("client_secret") == "")
				throw new ApiError(400, "grant_type, client_id and client_secret are required");
			return IssueTokens(account);
		}

		JObject IssueTokens(int account)
		{
			string access = NewToken(), refresh = NewToken();
			m_Tokens[access] = account;
			m_Refresh[refresh] = account;
			return new JObject { ["access_token"] = access, ["refresh_token"] = refresh };
		}

		/// <summary>"Sends" the code: a random 6 digit code (LoginPage.CheckCodeNumberInput takes 4 or 6 digits) kept for 10
		/// minutes and printed on the console.</summary>
		public JToken SendCode(Req r)
		{
			string phone = Phone(r);
			string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
			m_Codes[phone] = (code, DateTime.Now.AddMinutes(10));
			Console.WriteLine("[sms] code for " + phone + " (type " + r.S("type") + "): " + code);
			return new JObject { ["cellphone"] = phone, ["expires_in"] = 600 };
		}

		public JToken Register(Req r)
		{
			string phone = Phone(r);
			CheckCode(phone, r.S("code"));
			if (ByPhone(phone) != null) throw new ApiError(400, "this cellphone is already registered");
			Account a = NewAccount(phone, false);
			a.Password = r.S("password");
			return UserIds(a);
		}

		/// <summary>LoginNetResultParser reads access_token, refresh_token, user_info.user_id and client_user_info.account_id.</summary>
		public JToken Login(Req r)
		{
			Account a;
			if (r.Fields.ContainsKey("token"))
			{
				// token login (NetCommonCommand.SUB_LOGIN_ACCESSTOKEN): a token that this server gave to the account
				if (!m_Tokens.TryGetValue(r.S("token"), out int id) || id == 0 || !m_Accounts.TryGetValue(id, out a) || (r.S("cellphone") != "" && a.Phone != r.S("cellphone")))
					throw new ApiError(403, "login token is not valid");
			}
			else
			{
				string phone = Phone(r);
				if (r.S("code") != "") CheckCode(phone, r.S("code"));
				a = ByPhone(phone);
				if (a == null) throw new ApiError(4009, "this cellphone is not registered"); // NetErrorParser.RETCODE_NO_REGISTER_USER
				if (r.S("code") == "" && (r.S("password") == "" || r.S("password") != a.Password)) throw new ApiError(400, "code or password is wrong");
			}
			JObject answer = IssueTokens(a.Id);
			answer["user_info"] = new JObject { ["user_id"] = a.Id, ["cellphone"] = a.Phone };
			answer["client_user_info"] = UserIds(a);
			// and the account's child's birthday and gender (UserDataInfo), which the profile holds at the login (ProfileProxy.UpdateAfterLogin)
			Child child = m_Children[a.CurrentChild];
			answer["client_user_info"]["birthday"] = child.Birthday;
			answer["client_user_info"]["gender"] = child.Gender;
			return answer;
		}

		static JObject UserIds(Account a) =>
			new JObject { ["user_id"] = a.Id, ["account_id"] = a.Id, ["client_user_id"] = a.Id, ["cellphone"] = a.Phone };

		public JToken ResetPassword(Req r)
		{
			string phone = Phone(r);
			CheckCode(phone, r.S("code"));
			Account a = ByPhone(phone) ?? throw new ApiError(4009, "this cellphone is not registered");
			a.Password = r.S("new_pwd");
			return new JObject { ["user_id"] = a.Id };
		}

		/// <summary>GuestDataInfo: user_id, child_id, client_user_id. One guest account a token.</summary>
		public JToken Guest(Req r)
		{
			Account a = r.Account;
			if (a == null)
			{
				a = NewAccount("", true);
				m_Tokens[r.Token] = a.Id;
			}
			return new JObject { ["user_id"] = a.Id, ["child_id"] = a.CurrentChild, ["client_user_id"] = a.Id };
		}

		/// <summary>No WeChat behind this stand-in: the code cannot be checked, so it never matches (4022, NetErrorParser.RETCODE_QRCODE_NOT_MATCH).</summary>
		public JToken WechatAuth(Req r) => throw new ApiError(4022, "wechat authorization is not available on this server");

		public JToken SaveFirstLogin(Req r)
		{
			Account a = User(r);
			if (a.FirstLogin == 0) a.FirstLogin = Now;
			return new JObject { ["first_login_time"] = a.FirstLogin };
		}

		/// <summary>NetExaminingModeCommand: only "1" switches the client to the review account; this server never does.</summary>
		public JToken IsVerify(Req r) => "0";

		/// <summary>NetGameCommand.OnGetGongGaoSuccess reads content and appNotice ("1" shows it): no announcement here.</summary>
		public JToken Notice(Req r) => new JObject { ["appNotice"] = "0", ["content"] = "" };

		// ---------------- children ----------------

		/// <summary>ChildDataInfo fields.</summary>
		JObject ChildJson(Child c, string host) => new JObject
		{
			["user_id"] = c.AccountId, ["child_id"] = c.Id, ["client_user_id"] = c.AccountId, ["client_child_id"] = c.Id,
			["en_nickname"] = c.Nickname, ["gender"] = c.Gender, ["birthday"] = c.Birthday, ["age"] = Age(c.Birthday).ToString(),
			["head"] = c.Head != null ? "http://" + host + "/head/" + c.Id : "", ["reward_count"] = Stars(c).ToString(),
		};

		static int Age(string birthday)
		{
			if (!DateTime.TryParse(birthday, out DateTime b)) return 0;
			int age = DateTime.Today.Year - b.Year;
			return Math.Max(0, b.Date > DateTime.Today.AddYears(-age) ? age - 1 : age);
		}

		/// <summary>NetChildCommand SUB_GET_CHILD_INFORMATION: an array, the bound child first (the game takes res[0]).</summary>
		public JToken Children(Req r)
		{
			Account a = User(r, "client_user_id");
			return new JArray(m_Children.Values.Where(c => c.AccountId == a.Id).OrderBy(c => c.Id == a.CurrentChild ? 0 : 1).Select(c => ChildJson(c, r.Host)));
		}

		public JToken UpdateChild(Req r)
		{
			Child c = Kid(r, "client_child_id");
			c.Nickname = r.S("en_nickname");
			c.Gender = r.S("gender");
			c.Birthday = r.S("birthday");
			if (r.Files.TryGetValue("client_child_head", out byte[] head) && head.Length > 0) c.Head = head;
			return ChildJson(c, r.Host);
		}

		public JToken BindChild(Req r)
		{
			Child c = Kid(r, "client_child_id");
			if (m_Accounts.TryGetValue(c.AccountId, out Account a)) a.CurrentChild = c.Id;
			return ChildJson(c, r.Host);
		}

		public byte[] HeadImage(string childId) =>
			int.TryParse(childId, out int id) && m_Children.TryGetValue(id, out Child c) ? c.Head : null;

		/// <summary>The nicknames that children of that gender carry here, most used first ({"nickname"} items).</summary>
		public JToken HotNicknames(Req r) => new JArray(m_Children.Values
			.Where(c => c.Nickname != "" && (r.S("gender") == "" || c.Gender == r.S("gender")))
			.GroupBy(c => c.Nickname).OrderByDescending(g => g.Count()).Take(10)
			.Select(g => new JObject { ["nickname"] = g.Key }));

		/// <summary>NetChildCommand SUB_GET_ENGLISH_REWARD reads reward_count: the stars the current child has won.</summary>
		public JToken ChildReward(Req r) => new JObject { ["reward_count"] = Stars(Kid(r)) };

		// ---------------- versions and files ----------------

		/// <summary>The newest app version that the checks of each app type and channel have sent.</summary>
		readonly Dictionary<string, int> m_AppVersions = new Dictionary<string, int>();

		/// <summary>GetAppVersionUpdate: the newest app is the highest version that a check of the same app type and channel
		/// has sent here; an older app is told of it (is_update), never forced to it (there is no installer to hand out).</summary>
		public JToken AppVersion(Req r)
		{
			string app = r.S("app_type") + "/" + r.S("channel");
			int sent = r.I("version_code"), newest = Math.Max(sent, m_AppVersions.GetValueOrDefault(app));
			m_AppVersions[app] = newest;
			return new JObject { ["is_update"] = newest > sent, ["force_upgrade"] = "0", ["version_code"] = newest.ToString(), ["resource_url"] = "" };
		}

		/// <summary>The folder's bundles: each file, and each folder named *.ab as one bundle (the AssetBundle stand-in's folder
		/// form; its files are its assets, served zipped).</summary>
		IEnumerable<string> Bundles() => Directory.EnumerateFileSystemEntries(FilesRoot, "*", SearchOption.AllDirectories)
			.Where(p => (File.Exists(p) || p.EndsWith(".ab", StringComparison.OrdinalIgnoreCase))
				&& !Path.GetRelativePath(FilesRoot, Path.GetDirectoryName(p)).Split(Path.DirectorySeparatorChar).Any(d => d.EndsWith(".ab", StringComparison.OrdinalIgnoreCase)));

		/// <summary>
		/// ResVersionInfo items, one a bundle of the folder. resource_url starts with "https" because
		/// ResVersionsCommand.ShouldNeedUpdateServerVersion drops the first "s" of it; version_code is the file's time;
		/// files outside "AB_Res/res/" (config) and the "res" manifest update at start (is_auto_update 1), bundles on use.
		/// </summary>
		public JToken ResourceVersions(Req r)
		{
			var list = new JArray();
			if (FilesRoot == null) return list;
			string appVersion = r.S("app_version_code").All(char.IsDigit) && r.S("app_version_code") != "" ? r.S("app_version_code") : "0";
			foreach (string file in Bundles().OrderBy(f => f, StringComparer.Ordinal))
			{
				string rel = Path.GetRelativePath(FilesRoot, file).Replace('\\', '/');
				string name = Path.GetFileName(file);
				bool auto = !rel.Contains("AB_Res/res/") || name == "res";
				list.Add(new JObject
				{
					["resource_name"] = name, ["resource_dir"] = rel,
					["resource_url"] = "https://" + r.Host + "/" + Program.FilesPrefix + string.Join("/", rel.Split('/').Select(Uri.EscapeDataString)),
					["version_code"] = new DateTimeOffset(Directory.Exists(file) ? Directory.EnumerateFiles(file, "*", SearchOption.AllDirectories)
						.Select(File.GetLastWriteTimeUtc).DefaultIfEmpty(Directory.GetLastWriteTimeUtc(file)).Max() : File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds().ToString(),
					["app_version"] = appVersion, ["is_auto_update"] = auto ? 1 : 0,
				});
			}
			return list;
		}

		// ---------------- play time ----------------

		/// <summary>NetGameTimeCommand reads residue_time (seconds left); none set means a day (PlaySeconds), until the game sets it.</summary>
		public JToken GetGameTime(Req r)
		{
			Child c = Kid(r);
			return new JObject { ["child_id"] = c.Id, ["residue_time"] = c.Residue ?? PlaySeconds };
		}

		public JToken SetGameTime(Req r)
		{
			Child c = Kid(r);
			if (!float.TryParse(r.S("residue_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float t))
				throw new ApiError(400, "residue_time is not a number");
			c.Residue = Math.Max(0, t);
			return new JObject { ["child_id"] = c.Id, ["residue_time"] = c.Residue };
		}

		// ---------------- played games, lessons and progress ----------------

		List<Rec> ReadRecords(Req r)
		{
			JArray items;
			try { items = JArray.Parse(r.S("record_params")); }
			catch (Exception) { throw new ApiError(400, "record_params is not a JSON array"); }
			var recs = new List<Rec>();
			foreach (JObject o in items.OfType<JObject>())
			{
				JToken stage = o["stage_id"];
				recs.Add(new Rec
				{
					Word = o["word_list"] is JArray words && words.Count > 0 ? CourseTables.I(words[0]["en_word_id"]) : 0,
					Level = CourseTables.I(o["level"]), Game = CourseTables.I(o["game_id"]), Relate = CourseTables.I(o["en_game_relate_id"]),
					Type = CourseTables.I(o["game_type"]), Group = CourseTables.I(o["group_id"]), Star = CourseTables.I(o["star"]),
					Stage = stage is JArray sa ? (sa.Count > 0 ? CourseTables.I(sa[0]) : 0) : CourseTables.I(stage),
					Right = CourseTables.I(o["op_right_num"]), Wrong = CourseTables.I(o["op_wrong_num"]),
				});
			}
			if (recs.Count == 0) throw new ApiError(400, "record_params holds no record");
			return recs;
		}

		/// <summary>The child named in the first record, else the request's child.</summary>
		Child RecordsChild(Req r) =>
			m_Children.TryGetValue(CourseTables.I(JArray.Parse(r.S("record_params"))[0]["child_id"]), out Child c) ? c : Kid(r);

		bool Done(Child c, JObject relate, int word) =>
			c.Records.Any(x => (CourseTables.I(relate["id"]) != 0 && x.Relate == CourseTables.I(relate["id"])) || (x.Word == word && x.Game == CourseTables.I(relate["game_id"])));

		/// <summary>0 not studied, 1 finished, 2 studying (ChildCourseProgressInfo.status).</summary>
		int Status(Child c, int word, int level)
		{
			if (!c.Records.Any(x => x.Word == word)) return 0;
			List<JObject> games = m_Tables.GamesOf(word, level);
			return games.Count == 0 || games.All(g => Done(c, g, word)) ? 1 : 2;
		}

		/// <summary>The level's lessons: from en_word, or (no table) the lessons played at that level.</summary>
		List<int> LessonsAt(Child c, int level) => m_Tables.HasWords
			? m_Tables.WordsAtLevel(level).Select(w => CourseTables.I(w["id"])).ToList()
			: c.Records.Where(x => x.Level == level && x.Word != 0).Select(x => x.Word).Distinct().ToList();

		/// <summary>The level last played, else the evaluated one.</summary>
		int CurrentLevel(Child c) => c.Records.Count > 0 ? Math.Max(1, c.Records[c.Records.Count - 1].Level) : Math.Max(1, c.EvalLevel);

		/// <summary>NewGameDataInfo: level, game_type, en_game_relate_id, group_id, game_list, word_list, stage_list.</summary>
		JObject Step(int level, int word, JObject relate)
		{
			var step = new JObject
			{
				["level"] = level, ["game_type"] = relate != null ? m_Tables.GameType(relate) : CourseTables.I(m_Tables.Word(word)?["word_type"]),
				["en_game_relate_id"] = CourseTables.I(relate?["id"]), ["group_id"] = CourseTables.I(relate?["group_id"]),
				["game_list"] = relate != null ? new JArray(CourseTables.I(relate["game_id"])) : new JArray(),
				["word_list"] = new JArray(word),
			};
			JToken stage = relate?["stage_list"] ?? relate?["stage_id"];
			step["stage_list"] = stage is JArray a ? a : stage != null ? new JArray(stage) : new JArray();
			return step;
		}

		/// <summary>The first game not yet played, in lesson order then relate_sort order; the last lesson once all are done.</summary>
		JObject NextStepFor(Child c, int level)
		{
			List<int> lessons = LessonsAt(c, level);
			foreach (int w in lessons)
			{
				List<JObject> games = m_Tables.GamesOf(w, level);
				JObject open = games.FirstOrDefault(g => !Done(c, g, w));
				if (open != null) return Step(level, w, open);
				if (games.Count == 0 && !c.Records.Any(x => x.Word == w)) return Step(level, w, null);
			}
			if (lessons.Count > 0) return Step(level, lessons[lessons.Count - 1], m_Tables.GamesOf(lessons[lessons.Count - 1], level).FirstOrDefault());
			Rec last = c.Records.LastOrDefault(x => x.Word != 0);
			if (last != null) return Step(level, last.Word, null);
			throw new ApiError(404, "no course data for level " + level);
		}

		/// <summary>GetNextStepRequester: user_id, child_id, level.</summary>
		public JToken NextStep(Req r)
		{
			Child c = Kid(r);
			return NextStepFor(c, Math.Max(1, r.I("level")));
		}

		/// <summary>NetGameCommand.OnSendSaveGameDataSuccess: the records are kept; the answer is the next step plus finish_time.</summary>
		public JToken SaveGame(Req r)
		{
			List<Rec> recs = ReadRecords(r);
			Child c = RecordsChild(r);
			c.Records.AddRange(recs);
			JObject next = NextStepFor(c, Math.Max(1, recs[recs.Count - 1].Level));
			next["finish_time"] = Now.ToString();
			return next;
		}

		/// <summary>A replayed game (saveReportGame): kept, and the replay moves to the lesson's next game.</summary>
		public JToken SaveReplay(Req r)
		{
			List<Rec> recs = ReadRecords(r);
			Child c = RecordsChild(r);
			c.Records.AddRange(recs);
			foreach (Rec x in recs) c.ReplayPos[x.Word] = (c.ReplayPos.TryGetValue(x.Word, out int p) ? p : 0) + 1;
			return new JObject { ["saved"] = recs.Count, ["finish_time"] = Now.ToString() };
		}

		/// <summary>selectReportWord: the replay's current game of that lesson (from its first game, round again at the end).</summary>
		public JToken SelectReplay(Req r)
		{
			Child c = Kid(r);
			int word = r.I("word_id"), level = Math.Max(1, r.I("level"));
			if (word == 0) throw new ApiError(400, "word_id is required");
			List<JObject> games = m_Tables.GamesOf(word, level);
			int pos = c.ReplayPos.TryGetValue(word, out int p) ? p : 0;
			return Step(level, word, games.Count > 0 ? games[pos % games.Count] : null);
		}

		static int Rank(IEnumerable<Rec> recs)
		{
			int right = recs.Sum(x => x.Right), all = right + recs.Sum(x => x.Wrong);
			if (!recs.Any()) return 0;
			float rate = all == 0 ? 1f : (float)right / all; // same bounds as StudyReportPage's local grade
			return rate > 0.85f ? 4 : rate > 0.75f ? 3 : rate > 0.66f ? 2 : 1;
		}

		static readonly string[] s_RankNames = { "", "C", "B", "A", "A+" };

		/// <summary>The best star of each game of a lesson, added up.</summary>
		static int LessonStars(Child c, int word) =>
			c.Records.Where(x => x.Word == word).GroupBy(x => x.Relate != 0 ? x.Relate : -x.Game).Sum(g => g.Max(x => x.Star));

		static int Stars(Child c) => c.Records.Select(x => x.Word).Distinct().Sum(w => LessonStars(c, w));

		/// <summary>ChildCourseProgressInfo.FillDataFromServer fields, one item a lesson of the level.</summary>
		public JToken CourseProgress(Req r)
		{
			Child c = Kid(r);
			int level = Math.Max(1, r.I("level"));
			var list = new JArray();
			foreach (int w in LessonsAt(c, level))
			{
				JObject row = m_Tables.Word(w);
				var played = c.Records.Where(x => x.Word == w).ToList();
				int status = Status(c, w, level);
				list.Add(new JObject
				{
					["level"] = level, ["word_id"] = w, ["word_sort"] = CourseTables.I(row?["word_sort"]), ["w_name"] = (string)row?["w_name"] ?? "",
					["word_type"] = CourseTables.I(row?["word_type"]), ["game_type"] = played.Count > 0 ? played[played.Count - 1].Type : 0,
					["progress"] = status == 1 ? 1 : 0, ["rank"] = Rank(played), ["point_id"] = CourseTables.I(row?["point_id"]),
					["status"] = status, ["is_consume"] = c.Consumed.Contains(w) ? 1 : 0,
				});
			}
			return list;
		}

		/// <summary>NetGameCommand.OnGetCourseDetailsSuccess reads star and rank.</summary>
		public JToken LessonDetails(Req r)
		{
			Child c = Kid(r);
			int word = r.I("word_id");
			return new JObject { ["star"] = LessonStars(c, word), ["rank"] = s_RankNames[Rank(c.Records.Where(x => x.Word == word))] };
		}

		/// <summary>NetLessonsCommand: arch_info, ArchInfo items of the games played.</summary>
		public JToken StudyReport(Req r)
		{
			Child c = Kid(r);
			return new JObject
			{
				["arch_info"] = new JArray(c.Records.Select(x => new JObject
				{
					["level"] = x.Level, ["word_id"] = x.Word, ["group_id"] = x.Group, ["game_id"] = x.Game, ["game_type"] = x.Type,
					["stage_id"] = x.Stage, ["word_sort"] = CourseTables.I(m_Tables.Word(x.Word)?["word_sort"]),
				})),
			};
		}

		/// <summary>UserOverviewInfo: course_total (hours left), reward_total (stars), nl_level (the evaluated level, 0: not evaluated);
		/// join_days (GameDataIOC: the sign-in count).</summary>
		public JToken UserOverview(Req r)
		{
			Account a = User(r);
			Child c = m_Children.TryGetValue(r.I("child_id"), out Child k) ? k : m_Children[a.CurrentChild];
			return new JObject { ["course_total"] = a.Hours, ["reward_total"] = Stars(c), ["nl_level"] = c.EvalLevel, ["join_days"] = (DateTime.Today - a.Created.Date).Days + 1 };
		}

		/// <summary>LearndOverviewInfo of the current child (course_img must be an array: NetCommonCommand.CheckResult counts it).</summary>
		public JToken CourseStatus(Req r)
		{
			Account a = User(r);
			Child c = m_Children[a.CurrentChild];
			int level = CurrentLevel(c);
			List<int> lessons = LessonsAt(c, level);
			int word = 0, next = 0;
			try { word = CourseTables.I(((JArray)NextStepFor(c, level)["word_list"])[0]); } catch (ApiError) { }
			int at = lessons.IndexOf(word);
			if (at >= 0 && at + 1 < lessons.Count) next = lessons[at + 1];
			int finished = lessons.Count(w => Status(c, w, level) == 1);
			return new JObject
			{
				["level"] = level, ["word_id"] = word, ["next_word_id"] = next, ["next_word_name"] = (string)m_Tables.Word(next)?["w_name"] ?? "",
				["word_type"] = CourseTables.I(m_Tables.Word(word)?["word_type"]),
				["is_finish"] = lessons.Count > 0 && finished == lessons.Count ? 1 : 0,
				["finish_per"] = lessons.Count > 0 ? finished * 100 / lessons.Count : 0,
				["study_days"] = c.Records.Select(x => x.At.Date).Concat(c.SignIns.Select(s => DateTimeOffset.FromUnixTimeSeconds((long)s["add_time"]).LocalDateTime.Date)).Distinct().Count(),
				["course_img"] = new JArray(),
			};
		}

		// ---------------- word cards ----------------

		/// <summary>NetGameCommand.OnGetChildCardSuccess reads en_child_bags_id and bag_item_id.</summary>
		public JToken Cards(Req r) => new JArray(Kid(r).Cards.Select(x => new JObject { ["en_child_bags_id"] = x[0], ["bag_item_id"] = x[1].ToString() }));

		/// <summary>A random card of the word group (en_word_group's lis) that the child does not hold yet.</summary>
		public JToken RandomCard(Req r)
		{
			Child c = Kid(r);
			List<int> words = m_Tables.GroupWords(r.I("en_group_id")).Where(w => !c.Cards.Any(x => x[1] == w)).ToList();
			if (words.Count == 0) throw new ApiError(404, "no card left in word group " + r.S("en_group_id"));
			int word = words[RandomNumberGenerator.GetInt32(words.Count)];
			c.Cards.Add(new[] { m_NextBag++, word });
			return new JObject { ["en_child_bags_id"] = m_NextBag - 1, ["bag_item_id"] = word.ToString() };
		}

		// ---------------- sign-in ----------------

		/// <summary>SignInResult with its sign_detail (NetSignInCommand); one sign-in a day (a second one is refused, 5003), the
		/// count of days in a row in per_count.</summary>
		public JToken SignIn(Req r)
		{
			Child c = Kid(r);
			Account a = m_Accounts[c.AccountId];
			JObject last = c.SignIns.LastOrDefault();
			DateTime lastDay = last != null ? DateTimeOffset.FromUnixTimeSeconds((long)last["add_time"]).LocalDateTime.Date : DateTime.MinValue;
			if (lastDay == DateTime.Today) throw new ApiError(5003, "already signed in today"); // SignInPage then loads the record
			foreach (JObject s in c.SignIns) s["is_current"] = 0;
			int reward = r.I("reward");
			var sign = new JObject
			{
				["child_sign_id"] = m_NextSign++, ["user_id"] = c.AccountId, ["child_id"] = c.Id, ["word_id"] = r.I("word_id"),
				["sign_count"] = c.SignIns.Count + 1, ["per_count"] = lastDay == DateTime.Today.AddDays(-1) ? (int)last["per_count"] + 1 : 1,
				["time_length"] = r.I("time_length"), ["is_current"] = 1, ["add_time"] = Now, ["motto_id"] = r.I("motto_id"),
				["is_reward"] = reward > 0 ? 1 : 0, ["img_id"] = 0,
				["reward"] = new JObject { ["exchange_code"] = "", ["is_exchange"] = 0, ["star"] = reward > 0 ? reward.ToString() : "0", ["course"] = "0" },
			};
			c.SignIns.Add(sign);
			var detail = (JObject)sign.DeepClone();
			detail.Remove("reward");
			detail["next_count"] = "0";
			detail["next_star"] = "0";
			detail["reward_course"] = "0";
			detail["exchange_code"] = "";
			detail["reward_goods"] = "";
			detail["reward_star"] = sign["reward"]["star"];
			return new JObject
			{
				["course_total"] = a.Hours, ["reward_count"] = Stars(c), ["join_days"] = (DateTime.Today - a.Created.Date).Days + 1,
				["nl_level"] = CurrentLevel(c), ["sign_detail"] = detail,
			};
		}

		/// <summary>SignInRecord(JSONObject): an array of the child's sign-ins.</summary>
		public JToken SignInRecord(Req r) => new JArray(Kid(r).SignIns.Select(s => s.DeepClone()));

		// ---------------- course hours ----------------

		void Ledger(Account a, int type, int num, string courseIds) => a.Ledger.Add(new JObject
		{
			["create_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["course_num"] = num.ToString(), ["type"] = type.ToString(),
			["status"] = "0", ["course_ids"] = courseIds,
		});

		/// <summary>
		/// NetGameCommand.OnConsumeCourseSuccess reads status and consume_time. A lesson already paid for costs nothing;
		/// a new one costs an hour, one a day ("今日已经消耗过课时" is the game's own text for status false).
		/// </summary>
		public JToken ConsumeCourse(Req r)
		{
			Account a = User(r);
			Child c = m_Children[a.CurrentChild];
			List<int> ids = r.S("course_ids").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int v) ? v : 0).Where(v => v != 0).ToList();
			if (ids.Count == 0) throw new ApiError(400, "course_ids is empty");
			List<int> fresh = ids.Where(w => !c.Consumed.Contains(w)).ToList();
			if (fresh.Count == 0) return new JObject { ["status"] = true, ["consume_time"] = Now.ToString() };
			if (a.LastConsumeDay == DateTime.Today || a.Hours < fresh.Count) return new JObject { ["status"] = false, ["course_total"] = a.Hours };
			a.Hours -= fresh.Count;
			a.LastConsumeDay = DateTime.Today;
			foreach (int w in fresh) { c.Consumed.Add(w); Ledger(a, 2, 1, w.ToString()); }
			return new JObject { ["status"] = true, ["consume_time"] = Now.ToString(), ["course_total"] = a.Hours };
		}

		/// <summary>HourDetailedPage: course_total_info {course_total, end_time} and course_detail_list (HourDetailResult; type 1 bought, 2 used, else given).</summary>
		public JToken HourDetails(Req r)
		{
			Account a = User(r);
			return new JObject
			{
				["course_total_info"] = new JObject { ["course_total"] = a.Hours, ["end_time"] = (a.Hours > 0 ? DateTimeOffset.UtcNow.AddYears(1).ToUnixTimeSeconds() : 0).ToString() },
				["course_detail_list"] = new JArray(a.Ledger.Select(x => x.DeepClone()).Reverse()),
			};
		}

		/// <summary>NetEvaluatingCommand SUB_IS_GET_PRE_COURSE: a bool, whether the trial course was received.</summary>
		public JToken HasTrial(Req r) => User(r).TrialReceived;

		/// <summary>Course/receive (type 7): the trial course, one hour, once an account.</summary>
		public JToken ReceiveTrial(Req r)
		{
			Account a = User(r);
			if (a.TrialReceived) throw new ApiError(400, "the trial course was already received");
			a.TrialReceived = true;
			a.TrialCount++;
			a.Hours++;
			Ledger(a, 3, 1, "0");
			return new JObject { ["course_total"] = a.Hours, ["type"] = r.I("type") };
		}

		/// <summary>NetFreeStudyPlanCommand keeps res["result"] as text: the trial hours received.</summary>
		public JToken TrialCount(Req r) => new JObject { ["result"] = User(r).TrialCount };

		/// <summary>CashBackPage/CashBackRulesPage read info.status (-1: not in the plan), list, count, max_num; no plan is ever bought here.</summary>
		public JToken Plan(Req r)
		{
			User(r);
			return new JObject { ["info"] = new JObject { ["status"] = -1 }, ["list"] = new JArray(), ["count"] = 0, ["max_num"] = 0 };
		}

		/// <summary>CashBackProcess: an empty array means no invitee record.</summary>
		public JToken Invitee(Req r) { User(r); return new JArray(); }

		public JToken InviteeProgress(Req r)
		{
			Account a = User(r);
			a.InviteeCourses = Math.Max(a.InviteeCourses, r.I("course_count"));
			return new JObject { ["course_count"] = a.InviteeCourses };
		}

		// ---------------- evaluation ----------------

		/// <summary>EvaluatingDataInfo.level from eval_res (ChildrenTestGamePhase posts {"eval_level":..,"true_level":..}).</summary>
		public JToken SaveEvaluation(Req r)
		{
			Child c = Kid(r);
			JObject res;
			try { res = JObject.Parse(r.S("eval_res")); } catch (Exception) { throw new ApiError(400, "eval_res is not a JSON object"); }
			int level = CourseTables.I(res["eval_level"] ?? res["true_level"]);
			if (level <= 0) throw new ApiError(400, "eval_res holds no level");
			c.EvalLevel = level;
			return new JObject { ["level"] = level };
		}

		/// <summary>No evaluation yet is 7001, the code on which NetEvaluatingCommand resets the evaluated state.</summary>
		public JToken GetEvaluation(Req r)
		{
			Child c = Kid(r);
			if (c.EvalLevel <= 0) throw new ApiError(7001, "this child has no evaluation");
			return new JObject { ["level"] = c.EvalLevel };
		}

		// ---------------- store, orders, activities ----------------

		static JObject Goods(JObject row)
		{
			var item = (JObject)row.DeepClone();
			if (item["store_id"] == null) item["store_id"] = item["id"];
			return item;
		}

		/// <summary>The kinds of product (activity_type) that a store list holds: the ones that the store page lays out (3, 30
		/// and 40 on the big card, 50, 60 and 70 on the small one, ShopPage.GetShopItemsInfo). Another kind, such as the
		/// cash-back product (7), is asked for by its kind alone (GoodsInfo).</summary>
		static readonly int[] s_ListedKinds = { 3, 30, 40, 50, 60, 70 };

		/// <summary>ShopItemInfo items: the rows of en_store of the kinds that a store list holds; empty without the table.</summary>
		public JToken Goods(Req r) => new JArray(m_Tables.Table("en_store.json").Where(g => s_ListedKinds.Contains(CourseTables.I(g["activity_type"]))).Select(Goods));

		public JToken GoodsInfo(Req r) => new JArray(m_Tables.Table("en_store.json").Where(g => (string)g["activity_type"] == r.S("activity_type")).Select(Goods));

		/// <summary>PayDataInfo.user_order_id. The order stays unpaid.</summary>
		public JToken CreateOrder(Req r)
		{
			if (r.S("items") == "") throw new ApiError(400, "items is required");
			var o = new Order { Id = (m_NextOrder++).ToString(), Items = r.S("items"), Device = r.S("device_uuid") };
			if (int.TryParse(r.S("user_id"), out int uid)) o.AccountId = uid;
			m_Orders[o.Id] = o;
			return new JObject { ["user_order_id"] = o.Id };
		}

		Order OrderOf(string id) => m_Orders.TryGetValue(id ?? "", out Order o) ? o : throw new ApiError(404, "unknown order " + id);

		/// <summary>No payment provider here: the answer carries the order, unpaid; an Apple receipt is not checked, so it pays nothing.</summary>
		public JToken PayOrder(Req r)
		{
			Order o = OrderOf(r.S("user_order_id"));
			o.Channel = r.S("pay_channel");
			return new JObject { ["user_order_id"] = o.Id, ["pay_channel"] = o.Channel, ["pay_status"] = 0, ["trade_state"] = "NOTPAY" };
		}

		/// <summary>Purchaser/ConfirmPayPage read errcode (WeChat) or resultStatus (Alipay): always the unpaid answer.</summary>
		public JToken LookupOrder(Req r)
		{
			Order o = OrderOf(r.S("serial_no"));
			return new JObject { ["serial_no"] = o.Id, ["pay_status"] = 0, ["trade_state"] = "NOTPAY", ["errcode"] = "-1", ["resultStatus"] = "4000" };
		}

		public JToken AttendActivity(Req r)
		{
			Order o = OrderOf(r.S("user_order_id"));
			o.Activity = r.S("activity_type");
			return new JObject { ["user_order_id"] = o.Id, ["activity_type"] = o.Activity };
		}

		/// <summary>No gift for an unpaid order: an empty object (NetReceivedGiftResultParser then leaves the first-pay mark alone).</summary>
		public JToken OrderGift(Req r) { OrderOf(r.S("user_order_id")); return new JObject(); }

		/// <summary>NetIsVIPUserResultParser reads a bool: whether an order of the account is paid.</summary>
		public JToken IsPayer(Req r) { Account a = User(r); return m_Orders.Values.Any(o => o.AccountId == a.Id && o.Paid); }

		/// <summary>How long the activities run for an account, from its creation.</summary>
		static readonly TimeSpan s_ActivityTime = TimeSpan.FromDays(7);

		/// <summary>ActivitiesDataOperater: an object keyed by activity_name, an item for each activity that the game's ActivityList
		/// names: activity_type (a number), status (1: the user takes part in it and it runs, else 0), start_time and end_time
		/// (seconds, as text). An activity runs a week from the account's creation; the user's part from the time they joined.</summary>
		public JToken Activities(Req r)
		{
			Account a = User(r);
			long created = new DateTimeOffset(a.Created).ToUnixTimeSeconds(), end = new DateTimeOffset(a.Created + s_ActivityTime).ToUnixTimeSeconds();
			var o = new JObject();
			foreach (JObject row in m_Tables.Table("ActivityList.json"))
			{
				bool joined = a.Activities.TryGetValue((string)row["activity_id"] ?? "", out long start);
				o[(string)row["activity_name"] ?? ""] = new JObject { ["activity_type"] = CourseTables.I(row["activity_id"]), ["status"] = joined && Now < end ? 1 : 0,
					["start_time"] = (joined ? start : created).ToString(), ["end_time"] = end.ToString() };
			}
			return o;
		}

		public JToken AddActivity(Req r)
		{
			Account a = User(r);
			if (r.S("activity_type") == "") throw new ApiError(400, "activity_type is required");
			if (!a.Activities.ContainsKey(r.S("activity_type"))) a.Activities[r.S("activity_type")] = Now;
			return new JObject { ["activity_type"] = r.S("activity_type"), ["start_time"] = a.Activities[r.S("activity_type")].ToString() };
		}

		// ---------------- mail ----------------

		/// <summary>No message is ever sent to a user here: an empty list.</summary>
		public JToken Mails(Req r) { User(r); return new JArray(); }

		public JToken AcceptMail(Req r) => throw new ApiError(404, "unknown message " + r.S("en_message_id"));

		// ---------------- the bare gateway ----------------

		/// <summary>ParentsCenterContainer asks it with no field: nothing to answer.</summary>
		public JToken Root(Req r) => new JObject();

		/// <summary>A picture book reading: draw_id, child_id and audioinfos[n] files; kept, and counted back.</summary>
		public JToken UploadVoice(Req r)
		{
			Child c = Kid(r);
			var files = r.Files.Where(f => f.Key.StartsWith("audioinfos[", StringComparison.Ordinal)).ToList();
			if (files.Count == 0) throw new ApiError(400, "no audioinfos file");
			var upload = new JObject
			{
				["draw_id"] = r.S("draw_id"), ["child_id"] = c.Id, ["count"] = files.Count, ["bytes"] = files.Sum(f => f.Value.Length),
				["audios"] = new JArray(files.Select(f => new JObject { ["name"] = f.Key, ["bytes"] = f.Value.Length })),
			};
			c.Uploads.Add(upload);
			return upload;
		}
	}
}
