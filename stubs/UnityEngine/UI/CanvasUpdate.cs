// Stand-in for Unity's UnityEngine.UI.CanvasUpdate (Unity is not on this machine): the stage at which a UI element is rebuilt.
namespace UnityEngine.UI
{
	public enum CanvasUpdate { PreRender = 3,  }
}
