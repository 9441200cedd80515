// The host's part of the start, and no more: builds the start scene (StartScene) with the game's data and the server
// address in its settings file, runs frames on the Unity stand-in at wall-clock pace until the first page is shown or
// the time limit passes. The game's log (Debug.Log) goes to the console.
//   dotnet run --project example/Host/Host.csproj -- [--server http://127.0.0.1:8085] [--data example/Host/data]
//       [--player <folder>] [--seconds 60] [--steps start,skip,parents...]
// (or GAME_SERVER, GAME_DATA, GAME_PLAYER in the environment). Without a player folder the player is a fresh install
// in a temporary folder, removed at the end; a given one keeps the saved account for the next start. --steps: after the
// first page, the child's taps, one named step after the other (Steps.cs), each within the time limit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static int Main(string[] args)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8085";
			string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? "example/Host/data";
			string player = Environment.GetEnvironmentVariable("GAME_PLAYER");
			float seconds = 60;
			string steps = null;
			for (int i = 0; i < args.Length; i += 2)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (value == null ? null : args[i])
				{
					case "--server": server = value; break;
					case "--data": data = value; break;
					case "--player": player = value; break;
					case "--seconds": seconds = float.Parse(value, CultureInfo.InvariantCulture); break;
					case "--steps": steps = value; break;
					default:
						Console.Error.WriteLine("usage: Host [--server http://127.0.0.1:8085] [--data example/Host/data] [--player <folder>] [--seconds 60] [--steps " + string.Join(",", Steps.Names) + "]");
						return 2;
				}
			}
			bool fresh = player == null;
			player = player ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));
			var uri = new Uri(server);
			Console.WriteLine("host: server " + uri.Scheme + "://" + uri.Host + ":" + uri.Port + ", data " + Path.GetFullPath(data) + ", player " + player);

			StandInHost.RealTime = true;
			StartScene.Load(player, data, uri.Scheme + "://" + uri.Host, uri.Port.ToString());
			if (steps != null) Steps.Watch();
			bool shown = StandInHost.RunUntil(StartScene.IsFirstPageShown, seconds);
			Console.WriteLine(shown ? "host: first page shown, start page: " + StartScene.FirstPage : "host: no first page after " + seconds + " s");
			foreach (string step in shown && steps != null ? steps.Split(',') : new string[0])
			{
				bool reached = Steps.Run(step, seconds);
				Console.WriteLine("host: step " + step + (reached ? " reached" : " not reached after " + seconds + " s"));
				if (!(shown = reached)) break;
			}
			Application.Quit(); // the app closes as the player does: Core.CloseUp, the profile saved
			if (fresh) Directory.Delete(player, true);
			return shown ? 0 : 1;
		}
	}
}
