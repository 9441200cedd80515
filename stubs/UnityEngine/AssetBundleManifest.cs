// Stand-in for Unity's UnityEngine.AssetBundleManifest (Unity is not on this machine): which bundles exist and what each
// depends on. Stand-in form: the manifest bundle's "AssetBundleManifest" entry (or its only file) holds JSON
// { "<bundle>": ["<direct dependency>", ...], ... }; a bundle without it gives an empty manifest (no dependencies).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		Dictionary<string, string[]> m_Deps = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

		internal AssetBundleManifest() { }

		internal static AssetBundleManifest FromText(string name, string json)
		{
			var m = new AssetBundleManifest { m_Name = name ?? "AssetBundleManifest" };
			try
			{
				var d = string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<Dictionary<string, string[]>>(json);
				if (d != null) m.m_Deps = new Dictionary<string, string[]>(d, StringComparer.OrdinalIgnoreCase);
			}
			catch (JsonException e)
			{
				Debug.LogWarning("AssetBundleManifest: not a dependency map (" + e.Message + ")");
			}
			return m;
		}

		public string[] GetDirectDependencies(string assetBundleName)
			=> assetBundleName != null && m_Deps.TryGetValue(assetBundleName, out string[] d) && d != null ? (string[])d.Clone() : new string[0];

		public string[] GetAllDependencies(string assetBundleName)
		{
			var all = new List<string>();
			var todo = new Queue<string>(GetDirectDependencies(assetBundleName));
			while (todo.Count > 0)
			{
				string n = todo.Dequeue();
				if (all.Contains(n) || string.Equals(n, assetBundleName, StringComparison.OrdinalIgnoreCase)) continue;
				all.Add(n);
				foreach (string d in GetDirectDependencies(n)) todo.Enqueue(d);
			}
			return all.ToArray();
		}
	}
}
