// Stand-in for Unity's UnityEngine.Texture (Unity is not on this machine): base of images; holds a size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5,  }
}
