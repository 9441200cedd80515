using System;
using System.IO;
using System.Runtime.CompilerServices;
using Host;
using Jalnera.Applications.SDK;
using Jalnera.Applications.SDK.StandIns;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The phone login from the start, as a child's taps reach it (the host's steps: the evaluating pop-up's "I have an
	/// account", the login page), against the game-server stand-in serving the host's data folder; the account kept for the
	/// next start with the same player folder.</summary>
	public class LoginTests : IObserver, IDisposable
	{
		readonly GameServerProcess m_Server;
		readonly string m_Player = Path.Combine(Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N"));
		readonly Func<string, string> m_SmsCode = Steps.SmsCode;
		int m_CourseStatus;

		public LoginTests()
		{
			TestWorld.Reset();
			m_Server = new GameServerProcess(Data());
			Steps.SmsCode = phone => GameServerProcess.TestCode; // the code that this server takes besides the one it sends
		}

		public void Dispose()
		{
			Steps.SmsCode = m_SmsCode;
			TestWorld.Reset();
			m_Server.Dispose();
			if (Directory.Exists(m_Player)) Directory.Delete(m_Player, true);
		}

		static string Data([CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../example/Host/data"));

		static ProfileProxy Profile => ApplicationExtensions.GetDataProxy<ProfileProxy>(200);

		/// <summary>The host's start in the player folder, then the steps.</summary>
		void Start(params string[] steps)
		{
			StandInHost.RealTime = true;
			StartScene.Load(m_Player, Data(), "http://127.0.0.1", m_Server.Port.ToString());
			Assert.True(StandInHost.RunUntil(StartScene.IsFirstPageShown, 30));
			foreach (string step in steps)
				Assert.True(Steps.Run(step, 30), step);
		}

		/// <summary>What the missions proxy tells: 409, the main page's course status (v1/Engame/getCourseStatus, asked from
		/// within the answer of v1/common/getUserInfo).</summary>
		public void Notify(INotice body) => m_CourseStatus += body?.Name == 409 ? 1 : 0;

		/// <summary>The main page's course status arrives; a wrong code shows its tip (4011) and leaves the guest; the right
		/// one registers the new phone and logs in: the child list arrives (the account's child in the profile), the page
		/// closes, the analytics get the account.</summary>
		[Fact]
		public void PhoneLoginWithWrongThenRightCode()
		{
			Start();
			ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208).Register(this);
			Assert.True(Steps.Run("start", 30));
			Assert.True(StandInHost.RunUntil(() => m_CourseStatus > 0, 10));
			Assert.True(Steps.Run("account", 30));
			Assert.True(Steps.Run("wrongcode", 30));
			Assert.False(Singletons<PlayerLocalData>.Instance.IsLogined);
			string guestChild = Profile.ChildID;

			Assert.True(Steps.Run("login", 30));
			Assert.NotEqual(guestChild, Profile.ChildID);
			Assert.Equal(Steps.Phone, Profile.CellPhone);
			Assert.True(DateTime.TryParse(Profile.BirthDay, out _));
			var analytics = (TalkingDataSDKStandIn)Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
			Assert.Equal(AcountType.Registered, analytics.Profile["accountType"]);
			Assert.Equal(Profile.ClientAccountID, analytics.Profile["account"]);
		}

		/// <summary>The logged-in account survives the app's exit (its save) and comes up logged in at the next start with the
		/// same player folder: the automatic login, with no login page.</summary>
		[Fact]
		public void LoggedInAccountIsKeptForTheNextStart()
		{
			Start("start", "account", "login");
			string child = Profile.ChildID;
			Application.Quit(); // the host's exit
			TestWorld.Reset();

			bool autoLogin = false;
			Application.LogCallback log = (condition, trace, type) => autoLogin |= condition.Contains("正在自动登录……");
			Application.logMessageReceived += log;
			try { Start(); }
			finally { Application.logMessageReceived -= log; }
			Assert.True(autoLogin);
			Assert.Equal(GameStartPage.LOGIN_SUCCESS, StartScene.FirstPage);
			Assert.True(Singletons<PlayerLocalData>.Instance.IsLogined);
			Assert.Equal(child, Profile.ChildID);
		}
	}
}
