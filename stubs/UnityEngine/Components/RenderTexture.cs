// Stand-in for Unity's UnityEngine.RenderTexture (Unity is not on this machine): a texture that a camera or a video would
// draw into; here it only has its size.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
	}
}
