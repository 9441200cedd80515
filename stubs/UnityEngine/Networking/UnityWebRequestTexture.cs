// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestTexture (Unity is not on this machine): a GET for a texture.
// The answer's bytes are kept in a buffer; nothing here reads a decoded texture.
namespace UnityEngine.Networking
{
	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
			=> new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
	}
}
