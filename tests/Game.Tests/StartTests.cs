using System;
using System.Collections.Generic;
using Host;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: the application started as the host starts it (example/Host's start scene, compiled in), against
	/// the game-server stand-in serving the host's data folder.</summary>
	public class StartTests : HostTests
	{
		/// <summary>From JalneraStartUp.Awake: the containers come up, the server address comes from the settings file, the
		/// main process runs (resource versions, start page, preloading, the login check) and a fresh install, a guest,
		/// gets the start page switched to the main page; the start page's version widget shows the app's version. Destroyed, the
		/// start page stops listening.</summary>
		[Fact]
		public void StartReachesFirstPage()
		{
			Start();
			Assert.Equal(Application.version, ((UnityEngine.UI.Text)Get(UnityEngine.Object.FindObjectsOfType<VersionWidget>(true)[0], "m_VersionText")).text);
			Assert.Equal(GameStartPage.SHOW_MAINEST, StartScene.FirstPage);
			Assert.True(Singletons<IOCManager>.Instance.IsContainersFinished);
			Assert.Equal("http://127.0.0.1:" + m_Server.Port + "/", Singletons<NetDistributer>.Instance.Host);

			// the start page destroyed as its release destroys it: it no longer listens to the start page's changes
			UIService<UIManager>.Instance.DestroyView<IView>("GameStartPage", true);
			var handlers = (Dictionary<int, NoticeDelegate>)Get(Singletons<NoticeManager>.Instance, "mHandlers");
			Assert.DoesNotContain(handlers[NoticeName.ChangeGameStartPage].GetInvocationList(), d => d.Target is GameStartPage);
		}
	}
}
