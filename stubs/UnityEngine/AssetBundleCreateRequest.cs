// Stand-in for Unity's UnityEngine.AssetBundleCreateRequest (Unity is not on this machine): an asset bundle loaded on the next frame.
using System;

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		Func<AssetBundle> m_Load;
		AssetBundle m_Bundle;

		internal static AssetBundleCreateRequest Start(Func<AssetBundle> load)
		{
			var r = new AssetBundleCreateRequest { m_Load = load };
			r.Track();
			return r;
		}

		public AssetBundle assetBundle { get { Tick(); return m_Bundle; } }

		internal override void Tick()
		{
			if (m_Done) return;
			m_Bundle = m_Load();
			Finish();
		}
	}
}
