// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity is not on this machine):
// the AsyncOperation of a sent UnityWebRequest; done when the request is, completed raised in the next frame.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public UnityWebRequest webRequest { get; internal set; }

		internal override bool IsDoneCore => webRequest.isDone;
		internal override float ProgressCore => webRequest.downloadProgress;
	}
}
