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

		public static Object Load(string path) => Load(path, typeof(Object));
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

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { m_Path = path, m_Type = type };
			r.Track();
			return r;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var l = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) if (o is T t) l.Add(t);
			return l.ToArray();
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var l = new List<Object>();
			string dir = Path.Combine(StandInHost.ResourcesRoot, (path ?? "").Replace('\\', '/').Trim('/'));
			if (!Directory.Exists(dir)) return l.ToArray();
			foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			{
				if (f.EndsWith(".meta", StringComparison.Ordinal)) continue;
				string rel = Path.GetRelativePath(StandInHost.ResourcesRoot, f).Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				Object o = Load(rel, systemTypeInstance);
				if (o != null) l.Add(o);
			}
			return l.ToArray();
		}

		public static T GetBuiltinResource<T>(string path) where T : Object => (T)StandInAssets.Make(path, null, typeof(T));
		public static Object GetBuiltinResource(Type type, string path) => StandInAssets.Make(path, null, type);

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

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var l = new List<T>();
			foreach (Object o in FindObjectsOfTypeAll(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var l = new List<Object>(StandInWorld.FindObjects(type, true));
			lock (s_Cache)
				foreach (Object o in s_Cache.Values)
					if (Object.IsAlive(o) && type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
			return l.ToArray();
		}
	}
}
