// Stand-in for Unity's UnityEngine.ResourceRequest (Unity is not on this machine): Resources.LoadAsync; the asset is loaded
// on the next frame, then the operation is done.
using System;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal string m_Path;
		internal Type m_Type;
		Object m_Asset;

		public Object asset
		{
			get
			{
				if (!m_Done) Tick();
				return m_Asset;
			}
		}

		internal override void Tick()
		{
			if (m_Done) return;
			m_Asset = Resources.Load(m_Path, m_Type);
			Finish();
		}
	}
}
