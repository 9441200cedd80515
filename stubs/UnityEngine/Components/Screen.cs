// Stand-in for Unity's UnityEngine.Screen (Unity is not on this machine): the size of the screen, 1920x1080 unless the host or
// SetResolution changes it.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
