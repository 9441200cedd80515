// Part of the stand-in for the Unity engine (Unity is not on this machine): the one public entry for the host's part,
// which Unity itself would be. It sets the folders and the build scenes, gives the prefabs and assets the game loads
// (AssetProvider, AsPrefab), runs frames (as fast as possible or at wall-clock pace), resets the world, delivers taps and
// drags (handed to the EventSystems stand-in) and tells the scripts of pause, focus and low memory.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class StandInHost
	{
		static string[] s_Scenes = { "Main" };

		/// <summary>Root of the player's folders (Application.dataPath, persistentDataPath...). Default: "unity-standin" in the temp folder.</summary>
		public static string DataFolder => Application.s_Root;

		/// <summary>Folder that Resources.Load reads (default: &lt;DataFolder&gt;/Data/Resources).</summary>
		public static string ResourcesFolder { get; private set; }

		/// <summary>Asked first by Resources.Load and AssetBundle.LoadAsset (path or asset name, wanted type); null: not provided.
		/// The host builds here the prefabs and assets that Unity would have loaded.</summary>
		public static Func<string, Type, Object> AssetProvider { get; set; }

		/// <summary>Delivers a tap on a GameObject; filled by the EventSystems stand-in (pointer down/up/click handlers).</summary>
		public static Func<GameObject, bool> TapHandler { get; set; }

		/// <summary>Delivers a drag on a GameObject (target, total move in screen pixels, number of moves); filled by the EventSystems stand-in.</summary>
		public static Func<GameObject, Vector2, int, bool> DragHandler { get; set; }

		/// <summary>Length of one frame when none is given.</summary>
		public static float FrameStep { get; set; } = 1f / 30f;

		/// <summary>When true, a frame does not end before its step has passed on the wall clock, so time in the world
		/// keeps pace with real work outside it (network answers, files); when false (default) frames run as fast as they can.</summary>
		public static bool RealTime { get; set; }

		static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		static double s_NextFrameAt;

		public static void SetDataFolder(string folder)
		{
			Application.s_Root = Path.GetFullPath(folder);
			Directory.CreateDirectory(Application.s_Root);
			PlayerPrefs.Forget();
		}

		public static void SetResourcesFolder(string folder)
		{
			ResourcesFolder = folder == null ? null : Path.GetFullPath(folder);
			Resources.ClearCache();
		}

		internal static string ResourcesRoot => ResourcesFolder ?? Path.Combine(Application.dataPath, "Resources");

		/// <summary>Runs one frame of the given length (seconds of unscaled time).</summary>
		public static void Frame(float step)
		{
			if (RealTime)
			{
				double now = s_Clock.Elapsed.TotalSeconds;
				if (s_NextFrameAt > now) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(s_NextFrameAt - now));
				s_NextFrameAt = Math.Max(now, s_NextFrameAt) + step;
			}
			StandInWorld.Frame(step);
		}

		public static void Frame() => Frame(FrameStep);

		/// <summary>Runs frames of FrameStep until that many seconds of unscaled time have passed.</summary>
		public static void RunSeconds(float seconds)
		{
			float end = Time.unscaledTime + seconds - FrameStep * 0.5f;
			do Frame(); while (Time.unscaledTime < end);
		}

		/// <summary>Runs frames until the condition holds (checked before each frame) or maxSeconds have passed; tells whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end) return false;
				Frame();
			}
			return true;
		}

		/// <summary>Taps a GameObject through TapHandler; false when nothing handles it.</summary>
		public static bool Tap(GameObject target) => TapHandler != null && Object.IsAlive(target) && TapHandler(target);

		/// <summary>Drags a GameObject by delta (screen pixels) in that many moves through DragHandler; false when nothing handles it.</summary>
		public static bool Drag(GameObject target, Vector2 delta, int steps = 10) => DragHandler != null && Object.IsAlive(target) && DragHandler(target, delta, steps);

		/// <summary>Turns a GameObject tree into a prefab asset, as if loaded from a prefab file: it leaves the scene, never runs,
		/// and Instantiate makes live copies of it (active or not as given). Build it while inactive, so nothing in it wakes.</summary>
		public static GameObject AsPrefab(GameObject root, bool active = true)
		{
			if (root.transform.parent != null) root.transform.SetParent(null, false);
			StandInWorld.MakeAsset(root);
			root.m_ActiveSelf = active;
			return root;
		}

		/// <summary>Destroys every object, clears time, scenes, timers, loaded bundles and caches: a fresh world.</summary>
		public static void Reset()
		{
			StandInWorld.Reset();
			SceneManager.ResetScenes(s_Scenes);
			SceneManager.ClearEvents();
			AssetBundle.UnloadAllAssetBundles(true);
			PlayerPrefs.Forget();
		}
	}
}
