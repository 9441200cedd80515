// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (Unity is not on this machine).
// Scenes are not written files here: a scene is a name with a build index ("Main" is 0;
// other names get the next index). Loading one in Single mode destroys the root objects of the loaded scenes that are not
// DontDestroyOnLoad, makes the new (empty) scene active and raises sceneLoaded; the host may build its content from that event.
// LoadScene takes effect at the start of the next frame, as in Unity; LoadSceneAsync returns an AsyncOperation for it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal sealed class SceneInfo
		{
			public int Handle;
			public string Name;
			public string Path;
			public int BuildIndex;
			public bool Loaded;
		}

		sealed class PendingLoad
		{
			public SceneInfo Info;
			public LoadSceneMode Mode;
			public SceneLoadOperation Operation;
		}

		sealed class SceneLoadOperation : AsyncOperation
		{
			public PendingLoad Load;
			internal override float ProgressCore => 0.9f;
		}

		static readonly List<SceneInfo> s_Scenes = new List<SceneInfo>();
		static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
		static int s_Active;
		static SceneInfo s_DontDestroy;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { ResetScenes(new[] { "Main" }); }

		internal static void ClearEvents()
		{
			sceneLoaded = null;
		}

		internal static Scene DontDestroyScene => new Scene(s_DontDestroy.Handle);

		internal static SceneInfo Info(int handle)
		{
			foreach (SceneInfo i in s_Scenes) if (i.Handle == handle) return i;
			return s_DontDestroy != null && s_DontDestroy.Handle == handle ? s_DontDestroy : null;
		}

		/// <summary>Forgets every scene, names the build scenes and makes the first one the loaded, active scene.</summary>
		internal static void ResetScenes(string[] buildScenes)
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_DontDestroy = new SceneInfo { Handle = -1, Name = "DontDestroyOnLoad", Path = "", BuildIndex = -1, Loaded = true };
			if (buildScenes == null || buildScenes.Length == 0) buildScenes = new[] { "Main" };
			foreach (string n in buildScenes) Known(n);
			s_Scenes[0].Loaded = true;
			s_Active = s_Scenes[0].Handle;
		}

		static SceneInfo Known(string name)
		{
			foreach (SceneInfo i in s_Scenes)
				if (string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase) || i.Path == name) return i;
			var info = new SceneInfo { Handle = s_Scenes.Count + 1, Name = System.IO.Path.GetFileNameWithoutExtension(name), BuildIndex = s_Scenes.Count };
			info.Path = "Assets/Scenes/" + info.Name + ".unity";
			s_Scenes.Add(info);
			return info;
		}

		static SceneInfo Known(int buildIndex)
		{
			while (s_Scenes.Count <= buildIndex) Known("Scene" + s_Scenes.Count);
			return s_Scenes[buildIndex];
		}

		public static Scene GetActiveScene() => new Scene(s_Active);

		public static Scene GetSceneByName(string name) => new Scene(Known(name).Handle);
		public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(Known(buildIndex).Handle);

		public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(Known(sceneName), mode);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(Known(sceneBuildIndex), mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(Known(sceneName), mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(Known(sceneBuildIndex), mode);

		static AsyncOperation Queue(SceneInfo info, LoadSceneMode mode)
		{
			var load = new PendingLoad { Info = info, Mode = mode };
			load.Operation = new SceneLoadOperation { Load = load };
			s_Pending.Add(load);
			load.Operation.Track();
			return load.Operation;
		}

		static void Unload(SceneInfo info)
		{
			if (info == null || !info.Loaded) return;
			foreach (GameObject go in StandInWorld.Roots(new Scene(info.Handle))) StandInWorld.DestroyNow(go);
			info.Loaded = false;
		}

		/// <summary>Carries out the loads asked for since the last frame (called at the start of a frame).</summary>
		internal static void RunPendingLoads()
		{
			while (s_Pending.Count > 0)
			{
				PendingLoad load = s_Pending[0];
				if (!load.Operation.allowSceneActivation) return;
				s_Pending.RemoveAt(0);
				if (load.Mode == LoadSceneMode.Single)
					foreach (SceneInfo i in s_Scenes.ToArray()) Unload(i);
				load.Info.Loaded = true;
				var scene = new Scene(load.Info.Handle);
				if (load.Mode == LoadSceneMode.Single) s_Active = load.Info.Handle;
				sceneLoaded?.Invoke(scene, load.Mode);
				load.Operation.Finish();
			}
		}
	}
}
