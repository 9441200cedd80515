/*
 * Spins a UI element around its Z axis by a fixed angle each frame.
 */
using UnityEngine;

namespace Jalnera.Game
{
	public class LogoLoadingRotate : MonoBehaviour
	{
		[SerializeField]
		private RectTransform m_RotateTarget;
		[SerializeField]
		[Range(-20, 20)]
		private float m_RotateSpeed = -5f;
		
		// Update is called once per frame
		private void Update()
		{
			if (m_RotateTarget != null)
			{
				// The step is per frame, not scaled by deltaTime; the default -5 at 60 fps turns
				// 300 degrees per second.
				m_RotateTarget.localEulerAngles += new Vector3(0f, 0f, m_RotateSpeed);
			}
		}
	}
}
