// Stand-in for Unity's UnityEngine.Shader (Unity is not on this machine): a named placeholder; Find always gives one.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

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

	}
}
