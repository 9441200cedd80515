// Stand-in for Unity's UnityEngine.Application (Unity is not on this machine): facts about the running player.
// Its folders lie under the data folder that the host sets (StandInHost.SetDataFolder; default: "unity-standin" under the
// system temp folder): dataPath = <root>/Data, streamingAssetsPath = <root>/Data/StreamingAssets,
// persistentDataPath = <root>/Persistent, temporaryCachePath = <root>/Cache. The platform is a desktop player (see platform).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_Root = Path.Combine(Path.GetTempPath(), "unity-standin");
		internal static bool s_Quitting;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void LowMemoryCallback();

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event LowMemoryCallback lowMemory;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;
		public static event Action<bool> focusChanged;

		static string Dir(params string[] parts)
		{
			string p = Path.Combine(s_Root, Path.Combine(parts));
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}

		public static string dataPath => Dir("Data");
		public static string streamingAssetsPath => Dir("Data", "StreamingAssets");
		public static string persistentDataPath => Dir("Persistent");
		public static string temporaryCachePath => Dir("Cache");

		/// <summary>The desktop player of this OS; on other systems (Linux) the Windows player, a desktop player that games know.</summary>
		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.WindowsPlayer;
		public static bool isPlaying => true;
		public static bool isFocused { get; internal set; } = true;
		public static string version { get; internal set; } = "1.0.0";
		public static string identifier { get; internal set; } = "com.standin.game";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		/// <summary>Calls OnApplicationQuit on every script and raises quitting; the host sees StandInHost.QuitRequested.</summary>
		public static void Quit() => Quit(0);
		public static void Quit(int exitCode)
		{
			if (wantsToQuit != null)
				foreach (Func<bool> f in wantsToQuit.GetInvocationList())
					if (!f()) return;
			s_Quitting = true;
			StandInWorld.SendToAll("OnApplicationQuit", null);
			quitting?.Invoke();
		}

		internal static bool HasLogListeners => logMessageReceived != null || logMessageReceivedThreaded != null;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}

		internal static void RaiseFocus(bool focus)
		{
			isFocused = focus;
			focusChanged?.Invoke(focus);
		}

		internal static void RaiseLowMemory() => lowMemory?.Invoke();

		internal static void ResetEvents()
		{
			s_Quitting = false;
			quitting = null;
			wantsToQuit = null;
			focusChanged = null;
			lowMemory = null;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
		Unknown = 42, Hungarian = 18
	}
}
