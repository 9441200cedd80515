// Stand-in for Unity's UnityEngine.MeshRenderer (Unity is not on this machine): the renderer of a mesh or a TextMesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
