// Stand-in for Unity's UnityEngine.SceneManagement.SceneUtility (Unity is not on this machine): the build index of a
// scene known to SceneManager, found by its path or its name.
namespace UnityEngine.SceneManagement
{
	public static class SceneUtility
	{
		public static int GetBuildIndexByScenePath(string scenePath) => SceneManager.GetSceneByName(scenePath).buildIndex;
	}
}
