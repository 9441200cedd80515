// Stand-in for Unity's UnityEngine.Application (Unity is not on this machine): facts about the running player.
// Its folders lie under the data folder that the host sets (StandInHost.SetDataFolder; default: "unity-standin" under the
// system temp folder): dataPath = <root>/Data, streamingAssetsPath = <root>/Data/StreamingAssets,
// persistentDataPath = <root>/Persistent. The platform is a desktop player (see platform).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_Root = Path.Combine(Path.GetTempPath(), "unity-standin");

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static string Dir(params string[] parts)
		{
			string p = Path.Combine(s_Root, Path.Combine(parts));
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}

		public static string dataPath => Dir("Data");
		public static string streamingAssetsPath => Dir("Data", "StreamingAssets");
		public static string persistentDataPath => Dir("Persistent");

		/// <summary>The desktop player of this OS; on other systems (Linux) the Windows player, a desktop player that games know.</summary>
		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.WindowsPlayer;
		public static bool isPlaying => true;
		public static string version { get; internal set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		/// <summary>Quits as the player does: OnApplicationQuit on every script, then every object goes (OnDisable, OnDestroy).</summary>
		public static void Quit()
		{
			StandInWorld.SendToAll("OnApplicationQuit");
			StandInWorld.DestroyAll();
		}

		internal static bool HasLogListeners => logMessageReceived != null;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
}
