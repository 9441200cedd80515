// Stand-in for Unity's UnityEngine.TextMesh (Unity is not on this machine): text in the world, drawn by the MeshRenderer
// beside it. Keeps the text and how it would look.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}
}
