// Stand-in for Unity's UnityEngine.UI.RawImage (Unity is not on this machine): shows a Texture (a picture, a video's render
// texture, a camera image); keeps the texture.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get => m_Texture; set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
		public override Texture mainTexture => m_Texture;

		public override void SetNativeSize()
		{
			if (m_Texture == null) return;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
		}
	}
}
