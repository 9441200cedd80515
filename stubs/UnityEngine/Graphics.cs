// Stand-in for Unity's UnityEngine.Graphics (Unity is not on this machine): drawing calls; nothing is drawn here.
namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>Would draw source into dest through the material; there is no rendering in the stand-in.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}
}
