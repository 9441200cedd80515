// Stand-in for Unity's UnityEngine.RenderMode (Unity is not on this machine): how a Canvas maps to the screen.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
}
