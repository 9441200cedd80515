// Stand-in for Unity's UnityEngine.AssetBundle (Unity is not on this machine). The plainest working form of a bundle:
// a zip archive whose entries are the asset files (entry path = asset path), or a folder of asset files; any other file
// is a bundle of one asset named after the file. LoadAsset finds an entry by full path, by path without extension or by
// file name (with or without extension), case-insensitively, and turns it into the asked type (see StandInAssets);
// StandInHost.AssetProvider is asked first. Async loads complete on the next frame. For the manifest see AssetBundleManifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, Func<byte[]>> m_Entries = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

		internal AssetBundle() { }

		// ---- loading bundles ----
		public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0u, 0ul);
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path) && !Directory.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			var b = new AssetBundle { m_Name = Path.GetFileName(path.TrimEnd('/', '\\')) };
			if (Directory.Exists(path))
			{
				foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
				{
					string file = f;
					b.m_Entries[Path.GetRelativePath(path, f).Replace('\\', '/')] = () => File.ReadAllBytes(file);
				}
			}
			else
			{
				byte[] data = File.ReadAllBytes(path);
				if (offset > 0 && offset < (ulong)data.Length) data = data[(int)offset..];
				b.Fill(data, Path.GetFileName(path));
			}
			return b.Register();
		}

		public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0u);
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
		{
			if (binary == null) return null;
			var b = new AssetBundle { m_Name = "memory" };
			b.Fill(binary, "asset");
			return b.Register();
		}

		void Fill(byte[] data, string fileName)
		{
			if (data.Length > 4 && data[0] == 'P' && data[1] == 'K')
			{
				try
				{
					using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
						foreach (ZipArchiveEntry e in zip.Entries)
						{
							if (e.FullName.EndsWith("/", StringComparison.Ordinal)) continue;
							var ms = new MemoryStream();
							using (Stream s = e.Open()) s.CopyTo(ms);
							byte[] bytes = ms.ToArray();
							m_Entries[e.FullName] = () => bytes;
						}
					return;
				}
				catch (InvalidDataException) { m_Entries.Clear(); }
			}
			m_Entries[fileName] = () => data;
		}

		AssetBundle Register()
		{
			lock (s_Loaded) s_Loaded.Add(this);
			return this;
		}

		public static void UnloadAllAssetBundles(bool unloadAllObjects)
		{
			AssetBundle[] all;
			lock (s_Loaded) all = s_Loaded.ToArray();
			foreach (AssetBundle b in all) b.Unload(unloadAllObjects);
			Resources.ClearCache();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Assets.Values) if (IsAlive(o) && !(o is GameObject go && !go.m_IsAsset)) o.m_Destroyed = true;
			m_Assets.Clear();
			lock (s_Loaded) s_Loaded.Remove(this);
			m_Destroyed = true;
		}

		// ---- assets ----
		string FindEntry(string name)
		{
			if (name == null) return null;
			name = name.Replace('\\', '/');
			if (m_Entries.ContainsKey(name)) return name;
			foreach (string k in m_Entries.Keys)
			{
				string noExt = k.Substring(0, k.Length - Path.GetExtension(k).Length);
				if (string.Equals(noExt, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)) return k;
			}
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

		public Object LoadAsset(string name, Type type)
		{
			string key = type.FullName + "|" + name;
			if (m_Assets.TryGetValue(key, out Object cached) && IsAlive(cached)) return cached;
			Object asset = StandInHost.AssetProvider?.Invoke(name, type);
			if (asset == null && type == typeof(AssetBundleManifest))
			{
				string entry = FindEntry(name) ?? (m_Entries.Count == 1 ? new List<string>(m_Entries.Keys)[0] : null);
				asset = AssetBundleManifest.FromText(name, entry != null ? new TextAsset("", m_Entries[entry]()).text : null);
			}
			if (asset == null)
			{
				string entry = FindEntry(name);
				if (entry == null) return null;
				asset = StandInAssets.Make(entry, m_Entries[entry](), type);
			}
			if (asset != null) m_Assets[key] = asset;
			return asset;
		}
	}
}
