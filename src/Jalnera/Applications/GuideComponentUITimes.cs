using UnityEngine;

namespace Jalnera.Applications
{
	/// <summary>
	/// Settings asset; isFirstShowed is cleared at runtime, so the first fade plays once per asset
	/// load.
	/// </summary>
	[CreateAssetMenu(menuName = "ApplicationData/Holder/GuideComponentUITimes", fileName = "GuideComponentUITimes")]
	public class GuideComponentUITimes : ScriptableObject
	{
		/// <summary>
		/// 首次显示是否闪烁
		/// </summary>
		public bool applyFadeInFirst;

		/// <summary>
		/// 首次显示完成
		/// </summary>
		public bool isFirstShowed;

		/// <summary>
		/// 首次闪烁时间
		/// </summary>
		public float fadeTimeFirstShow;

		/// <summary>
		/// 首次闪烁目标
		/// </summary>
		public float fadeToFirstShow;
	}
}
