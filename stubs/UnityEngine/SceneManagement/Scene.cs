// Stand-in for Unity's UnityEngine.SceneManagement.Scene (Unity is not on this machine): a handle to a scene known to SceneManager.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		SceneManager.SceneInfo Info => SceneManager.Info(m_Handle);

		public string name => Info?.Name;
		public int buildIndex => Info?.BuildIndex ?? -1;

		public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
		public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
		public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
		public override int GetHashCode() => m_Handle;
		public override string ToString() => name;
	}
}
