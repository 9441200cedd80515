// Stand-in for Unity's UnityEngine.UI.CanvasScaler (Unity is not on this machine): sets its Canvas's scaleFactor each frame:
// a constant factor, or (ScaleWithScreenSize) the screen's size against referenceResolution, matching width or height
// by matchWidthOrHeight (blended on a log scale), or expanding/shrinking to fit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] float m_MatchWidthOrHeight;

		public Vector2 referenceResolution { get => m_ReferenceResolution; set { m_ReferenceResolution = value; Handle(); } }

		protected override void OnEnable() { base.OnEnable(); Handle(); }
		protected virtual void Update() => Handle();

		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
			float s = m_ScaleFactor;
			if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0f && m_ReferenceResolution.y > 0f)
			{
				float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
				s = m_ScreenMatchMode == ScreenMatchMode.Expand ? Mathf.Min(w, h)
					: m_ScreenMatchMode == ScreenMatchMode.Shrink ? Mathf.Max(w, h)
					: Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), m_MatchWidthOrHeight));
			}
			if (canvas.scaleFactor != s) canvas.scaleFactor = s;
		}
	}
}
