// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAssetBundle (Unity is not on this machine): a GET whose answer becomes an AssetBundle.
namespace UnityEngine.Networking
{
	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);
		public static UnityWebRequest GetAssetBundle(string uri, uint crc)
			=> new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
	}
}
