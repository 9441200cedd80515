using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Host;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game-server stand-in (stubs/GameServer) as its own process on a free 127.0.0.1 port, with one lesson
	/// (word 101 of level 1, one game) in its course tables; stopped when the tests of the class are done. Its output (the SMS
	/// codes it "sends") goes to a file that GAME_SERVER_LOG names, as start.sh keeps it for the host's login step.</summary>
	public sealed class GameServerProcess : IDisposable
	{
		public readonly int Port;
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
		/// <summary>The game's config bundle (a folder bundle) with the course tables, served to the game and read by the server.</summary>
		public string ConfigBundle => Path.Combine(Folder, "files", "main_confs", "main_confs.ab");
		readonly Process m_Process;
		readonly FileStream m_Log;

		/// <summary>The server's output (the SMS codes that it prints), as start.sh keeps it for the host's login step (GAME_SERVER_LOG).</summary>
		public string Log => Path.Combine(Folder, "server.log");

		public GameServerProcess() : this(null) { }

		/// <summary>The server serving that files folder instead (none of the course tables above).</summary>
		internal GameServerProcess(string files)
		{
			Directory.CreateDirectory(ConfigBundle);
			if (files == null)
			{
				// the host's config bundles (every table the proxies read), with the course tables below in place of its own
				string datas = Path.Combine(HostTests.Data(), "AB_Res", "datas");
				foreach (string file in Directory.GetFiles(datas, "*.json", SearchOption.AllDirectories))
				{
					string target = Path.Combine(Folder, "files", Path.GetRelativePath(datas, file));
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(file, target);
				}
				File.WriteAllText(Path.Combine(ConfigBundle, "LessonLevelsSetting.json"), "{\"actived_max_level\":1}");
				File.WriteAllText(Path.Combine(ConfigBundle, "en_word.json"), "{\"101\":{\"level\":1,\"word_sort\":1}}");
				File.WriteAllText(Path.Combine(ConfigBundle, "en_game_relate_v1.json"),
					"{\"1\":{\"en_word_id\":101,\"game_id\":5,\"stage_list\":[{\"stage_id\":7,\"subject_list\":[70]}]}}");
			}
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--port", Port.ToString(), "--files", files ?? Path.Combine(Folder, "files") })
				info.ArgumentList.Add(a);
			m_Process = Process.Start(info);
			string line;
			while ((line = m_Process.StandardOutput.ReadLine()) != null && !line.StartsWith("game server stand-in on")) { }
			Assert.NotNull(line);
			m_Log = new FileStream(Log, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1);
			m_Process.StandardOutput.BaseStream.CopyToAsync(m_Log);
			Environment.SetEnvironmentVariable("GAME_SERVER_LOG", Log); // where the host's login step reads the code that it printed
		}

		public void Dispose()
		{
			m_Process.Kill();
			m_Process.WaitForExit();
			m_Process.Dispose();
			m_Log.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>The net jobs: the Net*Commands as the game sends them (its notices, commands and NetIOC appoints), against the server stand-in.</summary>
	public class NetTests : IClassFixture<GameServerProcess>, IObserver, IDisposable
	{
		readonly List<(int name, int task, bool ok, GameServerResult result)> m_Results = new List<(int, int, bool, GameServerResult)>();
		readonly List<(int name, GameServerResult result)> m_ProfileNotices = new List<(int, GameServerResult)>();
		readonly GameServerProcess m_Server;

		/// <summary>A fresh player (no saved account or token) in a world with the net parts that the start scene and the
		/// application bring up: the frame updater, coroutines, the entity prefab, the root and net containers, the net
		/// controller with its commands, the login entity; the server address set as the start sets it.</summary>
		public NetTests(GameServerProcess server)
		{
			TestWorld.Restart(new NetIOC());
			m_Server = server;
			StandInHost.RealTime = true;
			new GameObject("Coroutine").AddComponent<CoroutineComponent>();
			var net = new GameObject("NetController");
			net.SetActive(false);
			var controller = net.AddComponent<NetController>();
			controller.m_IsInitInRun = controller.m_IsActiveInRun = true;
			TestWorld.Set(controller, "m_Commands", new List<Command> { net.AddComponent<NetTokenCommand>(), net.AddComponent<NetCommonCommand>(), net.AddComponent<NetChildCommand>(), net.AddComponent<NetGameCommand>(), net.AddComponent<NetShareVoiceCommand>() });
			net.SetActive(true);
			// the preload's end: the config bundles in, the mission data read from them, the login entity
			AssetBundlesManager.SetClientConfigsABName("main_confs/main_confs.ab");
			foreach (string bundle in new[] { "main_confs/main_confs.ab", Consts.AB_VIDEOGAME_CONIG })
				Singletons<AssetBundlesManager>.Instance.AddABConfig(bundle, AssetBundle.LoadFromFile(Path.Combine(server.Folder, "files", bundle)));
			ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).InitProxy();
			FinessECS.UpdateEntitas("NetEntitas", null, new NetLoginInfoComponent());
			Singletons<NetDistributer>.Instance.SetServer("http://127.0.0.1", server.Port.ToString());
			Consts.NOTICE_NET_COMMON.AddNotice(OnResult);
			Consts.NOTICE_NET_CHILD.AddNotice(OnResult);
			ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).Register(this);
		}

		public void Dispose() => TestWorld.Restore();

		void OnResult(ref INotice notice)
		{
			var n = (NetResultNotice)notice;
			m_Results.Add((n.Name, n.NetTaskID, n.IsNetSuccess, n.GetNetResult<GameServerResult>()));
		}

		/// <summary>What the login page hears from the profile (416 logged in, 418 login error, 419 registered).</summary>
		public void Notify(INotice body) => m_ProfileNotices.Add((body.Name, (body as NetResultNotice)?.GetNetResult<GameServerResult>()));

		/// <summary>Runs frames until the result notice of that command and sub-command is in.</summary>
		(int name, int task, bool ok, GameServerResult result) Answer(int resultName, int sub, Action send)
		{
			int from = m_Results.Count;
			send();
			Assert.True(StandInHost.RunUntil(() => m_Results.Skip(from).Any(r => r.name == resultName && r.task == sub), 10), "no answer to " + resultName + "/" + sub);
			return m_Results.Skip(from).Last(r => r.name == resultName && r.task == sub);
		}

		/// <summary>Runs frames until the notice comes.</summary>
		static void Await(int noticeName, Action send)
		{
			int heard = 0;
			NoticeDelegate onNotice = (ref INotice n) => heard++;
			noticeName.AddNotice(onNotice);
			send();
			Assert.True(StandInHost.RunUntil(() => heard > 0, 10), "no notice " + noticeName);
			noticeName.RemoveNotice(onNotice);
		}

		/// <summary>The lesson list of a level with the child's progress, asked for as the lessons container does.</summary>
		static void GetCourseProgress(int level)
		{
			INetGameNotice notice = IOCExtensions.Resolve<INetGameNotice>("NetGameNotice");
			((ILevelValue)notice).Level = level;
			((ICommandParam)notice).SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_GAME_DATA, NetGameCommand.SUB_GET_CHILD_COURSE_PROGRESS);
		}

		/// <summary>The login page's way: the code sent to the phone, a login with phone and code, and for a new phone
		/// (4009) the register, after which the game logs in again.</summary>
		UserDataInfo LogIn(string phone)
		{
			Assert.True(Answer(2023, NetCommonCommand.SUB_MSG_CODE, () => Pooling<NetNotice>.From().GetMsgCode(phone, MSGType.LOGIN_REGISTER)).ok);
			string code = null;
			Assert.True(StandInHost.RunUntil(() => (code = Steps.SmsCode(phone)) != null, 10)); // the code that the server printed
			var login = Answer(2023, NetCommonCommand.SUB_LOGIN, () =>
				"LoginByComponentInfo".Var(new NetLoginInfo { cellPhone = phone, msgCode = code }).VarEnd<INotice>("Notice"));
			if (!login.ok && m_ProfileNotices.Last().result.ret_code == NetErrorParser.RETCODE_NO_REGISTER_USER)
			{
				var register = Pooling<NetNotice>.From();
				register.CellPhone = phone;
				register.MessageCode = code;
				login = Answer(2023, NetCommonCommand.SUB_LOGIN, () => register.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, NetCommonCommand.SUB_REGISTER));
			}
			Assert.True(login.ok);
			return (UserDataInfo)login.result;
		}

		[Fact]
		public void PlayedGameIsReadBackInTheLessonProgress()
		{
			UserDataInfo user = LogIn("13800000003");
			Answer(2035, NetChildCommand.SUB_GET_CHILD_INFORMATION, () => "GetChildInformationFromServer".Var(user.client_user_id).VarEnd<IProfileNetNotice>("NetNotice"));
			var missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			Await(2088, () => "GetNetNextGame".Var(1).Var(true).VarEnd<INetGameNotice>("NetGameNotice"));
			Await(3209, () => GetCourseProgress(1));
			Assert.False(missions.GetCourseProgressDataByID(1, 101).IsCompleted);
			Assert.Equal(0, missions.GetChildCourseByLessonID(1, 0).word_id); // no lesson learnt yet: none of the level's entries
			Await(2088, () =>
			{
				// the game's end (GameFoundation.CommitGameUsedTime), then the save that the played data goes to
				IPlayedData played = "SavePlayedData".Var(new GamePlayedDataParam { dataCorrect = 3, star = 3, usedTime = 20 }).VarEnd<IPlayedData>("PlayedDataNotice");
				"SaveGameResult".VarEnd("PlayedDataNotice", played);
			});
			Await(3209, () => GetCourseProgress(1));
			Assert.True(missions.GetCourseProgressDataByID(1, 101).IsCompleted);
		}

		/// <summary>A picture book's recordings, uploaded as NetShareVoiceNotice sends them, are posted to the upload action.</summary>
		[Fact]
		public void VoiceUploadGoesToTheUploadAction()
		{
			LogIn("13800000005");
			bool done = false;
			var audio = new KeyValueList<string, byte[]>();
			audio.Put("1", new byte[] { 1, 2, 3 });
			Pooling<NetShareVoiceNotice>.From().UploadVoice("3", string.Empty, audio, () => done = true);
			Assert.True(StandInHost.RunUntil(() => done && File.ReadAllText(m_Server.Log).Contains("POST /v1/Resource/saveReport"), 10)); // as the server logged it
		}

		[Fact]
		public void ExpiredTokenIsRenewedAndTheRequestSentAgain()
		{
			Singletons<NetDistributer>.Instance.SetToken("expired", string.Empty);
			Assert.True(Answer(2023, NetCommonCommand.SUB_MSG_CODE, () => Pooling<NetNotice>.From().GetMsgCode("13800000004", MSGType.LOGIN_REGISTER)).ok);
			Assert.NotEqual("expired", Singletons<NetDistributer>.Instance.Token);
		}
	}
}
