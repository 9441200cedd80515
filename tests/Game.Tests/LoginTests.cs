using System;
using System.IO;
using Host;
using Jalnera.Applications.SDK;
using Jalnera.Applications.SDK.StandIns;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The phone login from the start, as a child's taps reach it (the host's steps: the evaluating pop-up's "I have an
	/// account", the login page), against the game-server stand-in serving a copy of the host's data folder; what the next
	/// start with the same player folder keeps (the account) and updates (a bundle changed in the data folder).</summary>
	public class LoginTests : HostTests, IObserver
	{
		readonly string m_Player;
		int m_CourseStatus;

		public LoginTests() : this(Path.Combine(Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N"))) { }

		LoginTests(string player) : base(Copy(Data(), Path.Combine(player, "data")))
		{
			m_Player = player;
		}

		/// <summary>A copy of the data folder; returns where it is.</summary>
		static string Copy(string from, string to)
		{
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			return to;
		}

		public override void Dispose()
		{
			TestWorld.Reset();
			base.Dispose();
			if (Directory.Exists(m_Player)) Directory.Delete(m_Player, true);
		}

		protected override string Player => m_Player;

		static ProfileProxy Profile => ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);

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
			ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).Register(this);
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

		/// <summary>A bundle changed in the data folder after the install is downloaded at the next start, written over the
		/// installed one, its version recorded, and loaded (the game shows its text); changed again, it is fetched again.</summary>
		[Fact]
		public void ChangedBundleIsDownloadedAndLoadedAtTheNextStart()
		{
			string language = Path.Combine(m_Data, "AB_Res", "datas", "locals", "locals.ab", "language.json");
			string[] texts = { "Connected", "Connected again", "Connected once more" };
			Start();
			for (int i = 1; i < texts.Length; i++)
			{
				Assert.Equal(texts[i - 1], "retry_success".ToLocalsLanguage());
				Application.Quit(); // the host's exit
				TestWorld.Reset();
				File.WriteAllText(language, File.ReadAllText(language).Replace("\"" + texts[i - 1] + "\"", "\"" + texts[i] + "\""));
				File.SetLastWriteTimeUtc(language, DateTime.UtcNow.AddMinutes(i)); // a newer version (in seconds) than the last one
				Start();
			}
			Assert.Equal(texts[^1], "retry_success".ToLocalsLanguage());
		}

		/// <summary>A res bundle that the start loads (the version widget's) changed in the data folder, and with it the res
		/// bundles' manifest (a bundle's dependencies in it): at the next start the manifest is downloaded before the others,
		/// written over the installed one and loaded (its dependencies known), the bundle downloaded when the start opens its
		/// widget, both versions recorded; the preloading goes on to the first page.</summary>
		[Fact]
		public void ChangedResBundleAndManifestAreDownloadedAtTheNextStart()
		{
			string[] dirs = { "AB_Res/res/res", "AB_Res/res/en_game_ui/ui_version_widget.ab" };
			const string manifest = "{\"en_game_ui/ui_about_us_page.ab\":[\"en_game_ui/ui_game_ui_component_widget.ab\"]}";
			Start();
			Application.Quit(); // the host's exit
			TestWorld.Reset();
			File.WriteAllText(Path.Combine(m_Data, dirs[0]), manifest);
			var version = DateTimeOffset.UtcNow.AddMinutes(1);
			foreach (string dir in dirs)
				File.SetLastWriteTimeUtc(Path.Combine(m_Data, dir), version.UtcDateTime); // a newer version than the installed one
			Start();
			Assert.Equal(manifest, File.ReadAllText(Path.Combine(Application.streamingAssetsPath, dirs[0])));
			Assert.Equal(new[] { "en_game_ui/ui_game_ui_component_widget.ab" },
				Singletons<AssetBundlesManager>.Instance.ABManifest.GetDirectDependencies("en_game_ui/ui_about_us_page.ab"));
			foreach (string dir in dirs)
				Assert.Equal(version.ToUnixTimeSeconds().ToString(), Singletons<PlayerLocalData>.Instance.GetResVersionFromLocal(dir, out _));
		}
	}
}
