// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (Unity is not on this machine): a Graphic that a parent Mask clips;
// EventSystem.RaycastAll only hits it inside the masks above it (the Masks are raycast filters).
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
