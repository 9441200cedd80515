// Stand-in for Unity's UnityEngine.UI.RawImage (Unity is not on this machine): shows a Texture (a picture, a video's render
// texture, a camera image); keeps the texture.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get => m_Texture; set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
	}
}
