// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup (Unity is not on this machine): children left to right.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		protected override int Axis => 0;
	}
}
