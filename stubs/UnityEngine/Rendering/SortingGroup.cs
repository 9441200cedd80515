// Stand-in for Unity's UnityEngine.Rendering.SortingGroup (Unity is not on this machine): sorts a group of renderers
// together; keeps its sorting layer and order.
namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
}
