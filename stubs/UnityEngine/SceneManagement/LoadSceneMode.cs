// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode (Unity is not on this machine).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }
}
