using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Jalnera.Applications.Components;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Components;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The process-wide state every test class starts from (its constructor calls Reset or Restart), and the scene
	/// plumbing the tests share.</summary>
	static class TestWorld
	{
		static readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

		static TestWorld() => AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(Data)) Directory.Delete(Data, true); };

		/// <summary>The last run closes as the app does on exit: Core.CloseUp (its APPLICATION_QUIT empties the IOC and flushes
		/// the profile; the notice, updater and other managers go); then what an exit leaves in a process: the IOC manager, the
		/// player's local data, the net distributer, the language manager, the Unity world. Left: an empty world on game time in
		/// an empty data folder (or the player's data kept, for the player's next start: keepPlayer).</summary>
		public static void Reset(bool keepPlayer = false)
		{
			Singletons<Core>.Instance.Run(null);
			Singletons<Core>.Instance.CloseUp();
			// the statics a new process starts with: the notice manager that the notice extensions keep, the local data's
			// once-only loading, the loaders that other loads of a path wait on, the systems waiting for the containers
			Static(typeof(NoticeManagerExtensions), "noticeManager").SetValue(null, Singletons<NoticeManager>.Instance);
			Static(typeof(PlayerLocalData), "isInited").SetValue(null, false);
			((KeyValueList<string, SimpleLoader>)Static(typeof(SimpleLoader), "resNameForMergeLoad").GetValue(null)).Clear();
			Static(typeof(FinessECS), "isAddContainerReadyCallback").SetValue(null, false);
			// the objects go after the app has closed, as in Unity; their OnDestroy may ask for data proxies again
			StandInHost.Reset();
			Singletons<IOCManager>.Instance.Dispose();
			if (Singletons<DataManager>.HasInstance) Singletons<DataManager>.Instance.Dispose();
			if (Singletons<PlayerLocalData>.HasInstance) Singletons<PlayerLocalData>.Instance.Dispose();
			if (Singletons<NetDistributer>.HasInstance) Singletons<NetDistributer>.Instance.Dispose();
			if (Singletons<LocalsManager>.HasInstance) Singletons<LocalsManager>.Instance.Dispose();
			if (Singletons<AllLettersData>.HasInstance) Singletons<AllLettersData>.Instance.Dispose(); // the letters, read once from the tables
			if (Singletons<GameInstanceManager>.HasInstance) Singletons<GameInstanceManager>.Instance.Dispose(); // the games instanced
			StandInHost.AssetProvider = null;
			if (Directory.Exists(Data) && !keepPlayer) Directory.Delete(Data, true);
			Restore();
		}

		/// <summary>What a test may change, back (its Dispose): game time, the tests' data folder.</summary>
		public static void Restore()
		{
			StandInHost.RealTime = false;
			StandInHost.SetDataFolder(Data);
		}

		/// <summary>A fresh world (Reset) with the frame updater the start scene holds: its frames run GameUpdater's CallLater
		/// passes that start the containers.</summary>
		public static void FreshIoc()
		{
			Reset();
			new GameObject("FrameUpdaters").AddComponent<FrameUpdatersComponent>();
		}

		public static void RunUntilContainersFinished() =>
			Assert.True(StandInHost.RunUntil(() => Singletons<IOCManager>.Instance.IsContainersFinished, 1));

		/// <summary>A fresh world (FreshIoc) started as the application starts: the start scene's assets holder with its
		/// prefabs, the local player data ready, the root containers and the given ones.</summary>
		public static void Restart(params ContainerIOC[] containers)
		{
			FreshIoc();
			var holder = new GameObject("Assets");
			holder.SetActive(false);
			var assets = holder.AddComponent<AssetsComponent>();
			Set(assets, "m_AssetItemPrefabRaw", Prefab<AssetsItemComponent>());
			Set(assets, "m_UIEntitasPrefabRaw", Prefab<EntitasComponent>());
			Set(assets, "m_AssetInfos", new List<SimulateAssetInfoComponent>());
			holder.SetActive(true);
			Singletons<PlayerLocalData>.Instance.SingletonReadyNoticeName.Dispatch();
			new JalneraIOC().Registered();
			foreach (var c in containers) c.Registered();
			RunUntilContainersFinished();
			StandInHost.Frame();
		}

		/// <summary>A prefab asset holding one component, as the host's part builds it.</summary>
		public static T Prefab<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			StandInHost.AsPrefab(go);
			return c;
		}

		static FieldInfo Static(Type type, string field) => type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic);

		/// <summary>Sets a serialized field, as the scene or prefab holds it.</summary>
		public static void Set(object target, string field, object value)
		{
			for (Type t = target.GetType(); ; t = t.BaseType)
				if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
				{
					f.SetValue(target, value);
					return;
				}
		}
	}
}
