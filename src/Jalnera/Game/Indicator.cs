/*
 * Page dots for up to three pages. PageCount ignores values outside 1 to 3. It places the visible
 * dots 45 apart: -22.5 and 22.5 for two pages, or -45, 0 and 45 for three. Dots past the count
 * become transparent. CurrentPage ignores values outside 0 to 2 and gives the current dot the
 * second icon and every other dot the first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class Indicator : MonoBehaviour
	{
		public int PageCount
		{
			get
			{
				return mPageCount;
			}
			set
			{
				if (value > 3 || value < 1)
				{
					return;
				}
				float startX = value == 2 ? -22.5f : -45;
				for (int i = 0; i < m_Images.Length; i++)
				{
					if (i <= value - 1)
					{
						m_Images[i].color = Color.white;
						m_Images[i].rectTransform.anchoredPosition = new Vector2(startX + 45 * i, 0);
					}
					else
					{
						m_Images[i].color = new Color(1, 1, 1, 0);
					}
				}
				mPageCount = value;

			}
		}
		public int CurrentPage
		{
			get
			{
				return mCurrent;
			}
			set
			{
				if (value > 2 || value < 0)
				{
					return;
				}
				for (int i = 0; i < m_Images.Length; i++)
				{
					if (i != value)
					{
						m_Images[i].sprite = m_IndicatorIcons[0];
					}
					else
					{
						m_Images[i].sprite = m_IndicatorIcons[1];
					}
					// Native size is reapplied because the two icon sprites may differ in size.
					m_Images[i].SetNativeSize();
				}
				mCurrent = value;
			}
		}
		[SerializeField]
		private Sprite[] m_IndicatorIcons;
		[SerializeField]
		private Image[] m_Images;
		private int mCurrent;
		private int mPageCount;
	}
}
