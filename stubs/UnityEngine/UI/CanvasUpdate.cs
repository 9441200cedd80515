// Stand-in for Unity's UnityEngine.UI.CanvasUpdate (Unity is not on this machine): the stage at which a UI element is rebuilt.
namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }
}
