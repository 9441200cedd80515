// Stand-in for Unity's UnityEngine.UI.Image (Unity is not on this machine): shows a Sprite. Keeps sprite, fillAmount (0..1) and
// preserveAspect; SetNativeSize sizes the rect to the sprite's pixels (scaled by the canvas's reference pixels per unit).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_PreserveAspect;

		public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool preserveAspect { get => m_PreserveAspect; set { m_PreserveAspect = value; SetVerticesDirty(); } }

		public void SetNativeSize()
		{
			if (m_Sprite == null) return;
			Canvas c = canvas;
			float ppu = m_Sprite.pixelsPerUnit / (c != null ? c.referencePixelsPerUnit : 100f);
			Rect r = m_Sprite.rect;
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(r.width / ppu, r.height / ppu);
			SetAllDirty();
		}
	}
}
