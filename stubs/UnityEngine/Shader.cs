// Stand-in for Unity's UnityEngine.Shader (Unity is not on this machine): a named placeholder; Find always gives one.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

		public int renderQueue => 2000;
		public bool isSupported => true;

		internal Shader() { }

		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Found)
			{
				if (!s_Found.TryGetValue(name, out Shader s) || !IsAlive(s)) s_Found[name] = s = new Shader { m_Name = name };
				return s;
			}
		}

		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
				return id;
			}
		}

		internal static string IdToName(int id)
		{
			lock (s_Ids) foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key;
			return "#" + id;
		}

	}
}
