// Stand-in for Unity's UnityEngine.Resources (Unity is not on this machine): loads assets by path from the resources folder
// that the host sets (StandInHost.SetResourcesFolder; default <DataFolder>/Data/Resources), a file "<path>.<any extension>".
// StandInHost.AssetProvider is asked first. See StandInAssets for what a file (or a missing one) becomes.
// A path loaded again as the same type gives the same object, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); }

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			string key = systemTypeInstance.FullName + "|" + path;
			lock (s_Cache)
				if (s_Cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
			Object asset = StandInHost.AssetProvider?.Invoke(path, systemTypeInstance);
			if (asset == null)
			{
				string file = FindFile(path);
				asset = StandInAssets.Make(file ?? path, file != null ? File.ReadAllBytes(file) : null, systemTypeInstance);
			}
			if (asset != null) lock (s_Cache) s_Cache[key] = asset;
			return asset;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(StandInHost.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta", StringComparison.Ordinal)) return f;
			return File.Exists(full) ? full : null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			lock (s_Cache)
				foreach (string k in new List<string>(s_Cache.Keys))
					if (ReferenceEquals(s_Cache[k], assetToUnload)) s_Cache.Remove(k);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			op.Track();
			return op;
		}
	}
}
