// Stand-in for Unity's UnityEngine.WebCamTexture (Unity is not on this machine): a device camera with nothing in front of
// it. Play starts it, as a phone's camera starts; each frame it hands out is a blank picture of its size.
namespace UnityEngine
{
	public sealed class WebCamTexture : Texture
	{
		public WebCamTexture() { m_Width = 16; m_Height = 16; }

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		/// <summary>The current frame: blank (no light reaches this camera).</summary>
		public Color[] GetPixels() => new Color[m_Width * m_Height];
	}
}
