// Stand-in for Unity's UnityEngine.AssetBundleRequest (Unity is not on this machine): assets of a bundle loaded on the next frame.
using System;

namespace UnityEngine
{
	public class AssetBundleRequest : ResourceRequest
	{
		Func<Object[]> m_Load;
		Object[] m_All = new Object[0];

		internal static AssetBundleRequest Start(Func<Object[]> load)
		{
			var r = new AssetBundleRequest { m_Load = load };
			r.Track();
			return r;
		}

		public new Object asset { get { Tick(); return m_All.Length > 0 ? m_All[0] : null; } }
		public Object[] allAssets { get { Tick(); return m_All; } }

		internal override void Tick()
		{
			if (m_Done) return;
			m_All = m_Load() ?? new Object[0];
			Finish();
		}
	}
}
