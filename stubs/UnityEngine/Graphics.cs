// Stand-in for Unity's UnityEngine.Graphics (Unity is not on this machine): drawing calls; nothing is drawn here.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
