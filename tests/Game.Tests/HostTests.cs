using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Host;
using Jalnera.Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Tests of the game started as the host starts it (example/Host's start scene, compiled in, and a child's taps: the
	/// host's steps) against the game-server stand-in serving the host's data folder, or the folder given; after each, the
	/// world as it was.</summary>
	public abstract class HostTests : IDisposable
	{
		protected readonly GameServerProcess m_Server;
		protected readonly string m_Data;

		protected HostTests(string data = null)
		{
			TestWorld.Reset();
			m_Data = data ?? Data();
			m_Server = new GameServerProcess(m_Data);
		}

		public virtual void Dispose()
		{
			TestWorld.Restore();
			m_Server.Dispose();
		}

		/// <summary>The host's data folder.</summary>
		internal static string Data([CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../example/Host/data"));

		/// <summary>How long each step may take, in seconds.</summary>
		protected virtual float StepSeconds => 30;

		/// <summary>The host's start in the player folder (Player), then the steps.</summary>
		protected void Start(params string[] steps)
		{
			StandInHost.RealTime = true;
			StartScene.Load(Player, m_Data, "http://127.0.0.1", m_Server.Port.ToString());
			Assert.True(StandInHost.RunUntil(StartScene.IsFirstPageShown, 30));
			foreach (string step in steps)
				Assert.True(Steps.Run(step, StepSeconds), step);
		}

		/// <summary>The app closed as the player closes it, then the host's next start in the same player folder, and the steps.</summary>
		protected void Restart(params string[] steps)
		{
			Application.Quit();
			TestWorld.Reset(keepPlayer: true);
			Start(steps);
		}

		/// <summary>The player folder that Start starts in: the tests' own.</summary>
		protected virtual string Player => StandInHost.DataFolder;

		/// <summary>The result of a server action (its path and query), asked with the game's token.</summary>
		protected JToken ServerResult(string action)
		{
			using var http = new HttpClient();
			string answer = http.GetStringAsync($"http://127.0.0.1:{m_Server.Port}/{action}&access_token={ApplicationExtensions.GetDataProxy<ProfileProxy>(200).AccessToken}").Result;
			return JObject.Parse(answer)["result"];
		}

		/// <summary>A field of a part (private ones too, its base types' too).</summary>
		protected static object Get(object target, string field) => StartScene.Get(target, field);
	}
}
