// Stand-in for the game's own server (the gateway that src/Jalnera/Game/Services.cs names), which is not rebuilt here:
// a plain HttpListener program on 127.0.0.1 that answers the actions the game sends, keeps what the game posts in memory
// (GameStore), serves the files the game downloads from a folder, and also stands in for the speech service
// (Services.GATE_VOICE) and the face-detection service (src/FacePlusPlusDetect.cs), see SideServices.
//
// Convention (from the game's parsers): every answer is HTTP 200 with {"ret_code":200,"ret_msg":..,"result":..} on success
// (NetDistributer.RESULT_STATU_SUCCESS, KEY_RESULT), or {"ret_code":<code>,"ret_msg":..} on failure (no "result": the
// error parser reads the whole body as a GameServerResult). The access token travels as the form/query field
// "access_token" (NetDistributer.CheckTokenParam); an unknown token is answered HTTP 403 with ret_code 403 (NetIOC
// CheckNetRequestActionCode: the game fetches a new token), an unknown refresh token HTTP 402 with ret_code 402.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>One request as the game sends it: query fields and form fields (url-encoded or multipart) merged.</summary>
	sealed class Req
	{
		public string Method = "GET", Action = "", Host = "127.0.0.1", Token = "";
		public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public NameValueCollection Headers = new NameValueCollection();
		public Account Account;

		public string S(string key) => Fields.TryGetValue(key, out string v) ? v ?? "" : "";
		public int I(string key) => int.TryParse(S(key), out int v) ? v : (double.TryParse(S(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0);
	}

	/// <summary>A failure answer: ret_code in the body; Http is the HTTP status (200 unless the token is bad).</summary>
	sealed class ApiError : Exception
	{
		public readonly int Code, Http;
		public ApiError(int code, string message, int http = 200) : base(message) { Code = code; Http = http; }
	}

	static class Program
	{
		/// <summary>Services.PORT is "443", a plain number, so it is the default port.</summary>
		const int DefaultPort = 443;
		/// <summary>URL prefix of the served files; the version list hands out resource_url values under it.</summary>
		public const string FilesPrefix = "files/";

		static GameStore s_Store;
		static SideServices s_Side;
		static readonly Dictionary<string, Func<Req, JToken>> s_Routes = new Dictionary<string, Func<Req, JToken>>(StringComparer.OrdinalIgnoreCase);

		static int Main(string[] args)
		{
			var opt = ParseArgs(args);
			if (opt == null) return 2;
			int port = DefaultPort;
			string envPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(envPort) && !int.TryParse(envPort, out port)) { Console.Error.WriteLine("GAME_SERVER_PORT is not a number"); return 2; }
			if (opt.TryGetValue("port", out string p) && !int.TryParse(p, out port)) { Console.Error.WriteLine("--port takes a number"); return 2; }
			string files = opt.TryGetValue("files", out string f) ? Path.GetFullPath(f) : null;
			if (files != null && !Directory.Exists(files)) { Console.Error.WriteLine("no such folder: " + files); return 2; }

			s_Store = new GameStore(new CourseTables(files), files)
			{
			};
			s_Side = new SideServices
			{
				VoiceKey = opt.TryGetValue("voice-key", out string vk) ? vk : null,
				FaceKey = opt.TryGetValue("face-key", out string fk) ? fk : null,
				FaceSecret = opt.TryGetValue("face-secret", out string fs) ? fs : null,
			};
			AddRoutes(s_Store);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Prefixes.Add("http://localhost:" + port + "/");
			try { listener.Start(); }
			catch (Exception e) { Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message); return 1; }
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/  files: " + (files ?? "(none)"));
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; listener.Stop(); };
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { break; }
				try { Serve(ctx); }
				catch (Exception e) { Console.Error.WriteLine("error: " + e); try { ctx.Response.Abort(); } catch (Exception) { } }
			}
			return 0;
		}

		/// <summary>--name value pairs; the names are port, files, voice-key, face-key, face-secret.</summary>
		static Dictionary<string, string> ParseArgs(string[] args)
		{
			var known = new HashSet<string> { "port", "files", "voice-key", "face-key", "face-secret" };
			var opt = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; i++)
			{
				string name = args[i].StartsWith("--") ? args[i].Substring(2) : null;
				if (name == null || !known.Contains(name) || i + 1 >= args.Length)
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--files DIR] [--voice-key K] [--face-key K] [--face-secret S]");
					return null;
				}
				opt[name] = args[++i];
			}
			return opt;
		}

		/// <summary>The route table: each action the game sends (the strings in the Net*Command classes) and its handler.</summary>
		static void AddRoutes(GameStore s)
		{
			var r = s_Routes;
			r["v1/auth/token"] = s.Token;
			r["v1/common/code"] = s.SendCode;
			r["v1/common/register"] = s.Register;
			r["v1/common/login"] = s.Login;
			r["v1/common/resetPassword"] = s.ResetPassword;
			r["v1/common/getGameGuest"] = s.Guest;
			r["v1/common/wechatAuth"] = s.WechatAuth;
			r["v1/common/getUserInfo"] = s.UserOverview;
			r["v1/common/saveLogFirstTime"] = s.SaveFirstLogin;
			r["v1/common/IsVerify"] = s.IsVerify;
			r["v1/common/getNotice"] = s.Notice;
			r["v1/Engame/getCourseStatus"] = s.CourseStatus;
			r["v1/child/getChildrens"] = s.Children;
			r["v1/child/updateChildInfo"] = s.UpdateChild;
			r["v1/child/BindingChild"] = s.BindChild;
			r["v1/Child/hotNickname"] = s.HotNicknames;
			r["v1/Engame/getChildReward"] = s.ChildReward;
			r["v1/Version/getAppVersionIsUpdate"] = s.AppVersion;
			r["v1/Version/getResourceVersionList"] = s.ResourceVersions;
			r["v1/game/getTime"] = s.GetGameTime;
			r["v1/game/setTime"] = s.SetGameTime;
			r["v1/engame/newSave"] = s.SaveGame;
			r["v1/engame/saveReportGame"] = s.SaveReplay;
			r["v1/engame/selectReportWord"] = s.SelectReplay;
			r["v1/engame/getNewNextStep"] = s.NextStep;
			r["v1/engame/getChildCourseProgress"] = s.CourseProgress;
			r["v1/engame/getChildHomeList"] = s.Cards;
			r["v1/enchildbags/RandomCard"] = s.RandomCard;
			r["v1/parents/courseDetails"] = s.LessonDetails;
			r["v1/parents/studyReport"] = s.StudyReport;
			r["v1/parents/getUserMessage"] = s.Mails;
			r["v1/parents/acceptMessageReWard"] = s.AcceptMail;
			r["v1/Course/signInCourse"] = s.SignIn;
			r["v1/Course/signInRecord"] = s.SignInRecord;
			r["v1/Course/consumeCourse"] = s.ConsumeCourse;
			r["v1/Course/obtainCourseDetail"] = s.HourDetails;
			r["v1/Course/getPreCourse"] = s.HasTrial;
			r["v1/Course/receive"] = s.ReceiveTrial;
			r["v1/pregame/saveGameEval"] = s.SaveEvaluation;
			r["v1/pregame/getPreEvalLevel"] = s.GetEvaluation;
			r["v1/Inviteuser/getInviteUserInfo"] = s.Invitee;
			r["v1/Inviteuser/InvitedFinishCourse"] = s.InviteeProgress;
			r["v1/Goods/getGoodsList"] = s.Goods;
			r["v1/Goods/getGoodsInfo"] = s.GoodsInfo;
			r["v1/Subscribe/createOrder"] = s.CreateOrder;
			r["v1/Subscribe/payOrder"] = s.PayOrder;
			r["v1/Subscribe/getOrderQuery"] = s.LookupOrder;
			r["v1/Subscribe/createActivity"] = s.AttendActivity;
			r["v1/Subscribe/getGoodsGift"] = s.OrderGift;
			r["v1/Subscribe/getCount"] = s.TrialCount;
			r["v1/UserOrder/getIsPayer"] = s.IsPayer;
			r["v1/Plan/getPlanList"] = s.Plan;
			r["v1/Useractivity/getList"] = s.Activities;
			r["v1/Useractivity/create"] = s.AddActivity;
			// ParentsCenterContainer gets the bare gateway; NetShareVoiceCommand posts to Services' upload action.
			r[""] = s.Root;
			r["v1/Resource/saveReport"] = s.UploadVoice;
		}

		static void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest rq = ctx.Request;
			string path = Uri.UnescapeDataString(rq.Url.AbsolutePath).TrimStart('/');
			if (rq.HttpMethod == "GET" && path.StartsWith(FilesPrefix, StringComparison.Ordinal))
			{
				SendFile(ctx, path.Substring(FilesPrefix.Length));
				return;
			}
			Req req = ReadRequest(rq, path);
			if (path.StartsWith("head/", StringComparison.Ordinal))
			{
				byte[] head = s_Store.HeadImage(path.Substring(5));
				Send(ctx, head != null ? 200 : 404, head ?? new byte[0], "image/png", path);
				return;
			}
			if (s_Side.TryServe(req, out int status, out string text, out string type))
			{
				Send(ctx, status, Encoding.UTF8.GetBytes(text), type, path);
				return;
			}
			var answer = new JObject();
			int http = 200;
			try
			{
				if (!s_Routes.TryGetValue(path, out Func<Req, JToken> handler)) throw new ApiError(404, "unknown action " + path, 404);
				lock (s_Store)
				{
					if (!path.Equals("v1/auth/token", StringComparison.OrdinalIgnoreCase)) s_Store.CheckToken(req);
					JToken result = handler(req);
					answer["ret_code"] = 200;
					answer["ret_msg"] = "success";
					answer["result"] = result ?? new JObject();
				}
			}
			catch (ApiError e)
			{
				http = e.Http;
				answer["ret_code"] = e.Code;
				answer["ret_msg"] = e.Message;
			}
			catch (Exception e)
			{
				// a request this stand-in cannot read: the system-error code (NetDistributer.RESULT_STATU_SYSTEM_ERROR)
				Console.Error.WriteLine("error in " + path + ": " + e);
				answer = new JObject { ["ret_code"] = 500, ["ret_msg"] = "server error: " + e.Message };
			}
			Send(ctx, http, Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)), "application/json; charset=utf-8", path + " -> " + answer["ret_code"]);
		}

		static Req ReadRequest(HttpListenerRequest rq, string path)
		{
			var req = new Req { Method = rq.HttpMethod, Action = path, Headers = rq.Headers, Host = rq.Headers["Host"] ?? "127.0.0.1" };
			ParsePairs(rq.Url.Query.TrimStart('?'), req.Fields);
			byte[] body;
			using (var ms = new MemoryStream()) { rq.InputStream.CopyTo(ms); body = ms.ToArray(); }
			string ct = rq.ContentType ?? "";
			int b = ct.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (ct.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
				ParseMultipart(body, ct.Substring(b + 9).Trim().Trim('"'), req);
			else if (body.Length > 0)
				ParsePairs(Encoding.UTF8.GetString(body), req.Fields);
			req.Token = req.S("access_token");
			return req;
		}

		static void ParsePairs(string text, Dictionary<string, string> into)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				into[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		/// <summary>multipart/form-data as the WWWForm stand-in writes it: text parts become fields, parts with a file name files.</summary>
		static void ParseMultipart(byte[] body, string boundary, Req req)
		{
			byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
			int pos = IndexOf(body, mark, 0);
			while (pos >= 0)
			{
				int start = pos + mark.Length;
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
				start += 2; // CRLF after the boundary
				int next = IndexOf(body, mark, start);
				if (next < 0) break;
				int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				if (headEnd < 0 || headEnd > next) break;
				string head = Encoding.UTF8.GetString(body, start, headEnd - start);
				int dataStart = headEnd + 4, dataEnd = next - 2; // CRLF before the next boundary
				byte[] data = new byte[Math.Max(0, dataEnd - dataStart)];
				Array.Copy(body, dataStart, data, 0, data.Length);
				string name = HeaderParam(head, "name"), file = HeaderParam(head, "filename");
				if (name != null)
				{
					if (file != null) req.Files[name] = data;
					else req.Fields[name] = Encoding.UTF8.GetString(data);
				}
				pos = next;
			}
		}

		static string HeaderParam(string head, string param)
		{
			foreach (string line in head.Split("\r\n"))
			{
				if (!line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) continue;
				foreach (string part in line.Split(';'))
				{
					string t = part.Trim();
					if (t.StartsWith(param + "=", StringComparison.OrdinalIgnoreCase)) return t.Substring(param.Length + 1).Trim('"');
				}
			}
			return null;
		}

		static int IndexOf(byte[] hay, byte[] needle, int from)
		{
			for (int i = from; i <= hay.Length - needle.Length; i++)
			{
				int j = 0;
				while (j < needle.Length && hay[i + j] == needle[j]) j++;
				if (j == needle.Length) return i;
			}
			return -1;
		}

		/// <summary>Plain static serving under /files/ from the folder (a folder bundle zipped); nothing outside it.</summary>
		static void SendFile(HttpListenerContext ctx, string relative)
		{
			string root = s_Store.FilesRoot;
			string full = root == null ? null : Path.GetFullPath(Path.Combine(root, relative));
			bool inside = full != null && full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
			bool folder = inside && Directory.Exists(full) && full.EndsWith(".ab", StringComparison.OrdinalIgnoreCase);
			bool ok = inside && (File.Exists(full) || folder);
			byte[] data = new byte[0];
			if (folder)
			{
				// a folder bundle goes out as a zip archive, the AssetBundle stand-in's file form
				using (var ms = new MemoryStream()) { System.IO.Compression.ZipFile.CreateFromDirectory(full, ms); data = ms.ToArray(); }
			}
			else if (ok) data = File.ReadAllBytes(full);
			Send(ctx, ok ? 200 : 404, data, "application/octet-stream", FilesPrefix + relative);
		}

		static void Send(HttpListenerContext ctx, int status, byte[] data, string type, string log)
		{
			Console.WriteLine(ctx.Request.HttpMethod + " /" + log + (status != 200 ? " (HTTP " + status + ")" : ""));
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}
	}
}
