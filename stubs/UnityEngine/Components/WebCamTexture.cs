// Stand-in for Unity's UnityEngine.WebCamTexture (Unity is not on this machine): there is no camera device here, so Play, like Unity's without a camera, logs an error and does not start.
namespace UnityEngine
{
	public sealed class WebCamTexture : Texture
	{
		public WebCamTexture() { m_Width = 16; m_Height = 16; }

		public bool isPlaying { get; private set; }

		public void Play()
		{
			Debug.LogError("Cannot start the camera: no camera device.");
		}

		public void Stop() { isPlaying = false; }

		/// <summary>The current frame: blank, as no frame has come from a device.</summary>
		public Color[] GetPixels() => new Color[m_Width * m_Height];
	}
}
