using UnityEngine;

namespace Jalnera.Game
{
	/// <summary>
	/// 解决由摄像机引起的 脚本执行顺序 差异
	/// (Behaviour is not enabled报错的解决方案)
	/// </summary>
	public class SetCutscenesCanvasComponent : MonoBehaviour
	{
		[SerializeField]
		private Canvas m_TargetCanvas;
			
		/// <summary>
		/// Assigns the canvas camera in Awake so it is set before other scripts use the canvas.
		/// </summary>
		void Awake()
		{
			if (m_TargetCanvas != null)
			{
				m_TargetCanvas.worldCamera = Camera.main;
			}
		}
	}
}
