// Stand-in for Unity's UnityEngine.RenderTexture (Unity is not on this machine): a texture that a camera or a video would
// draw into; here it only has its size.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }

		public int depth { get; set; }
	}
}
