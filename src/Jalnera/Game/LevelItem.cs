/*
 * Shows a level with the first three controls: control i is opaque when i ≤ Level, otherwise
 * transparent, so Level 1 shows two.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class LevelItem : IItem {
		#region Propreties

		int mLevel;
		public int Level
		{
			get
			{
				return mLevel;
			}
			set
			{
				mLevel = value;
				for (int i = 0; i < 3; i++) {
					var tmpImg = m_UIComs[i] as MaskableGraphic;
					var tmpColor = tmpImg.color;
					tmpColor.a = i > value?0:1;
					tmpImg.color = tmpColor;
				}
			}
		}
		#endregion
	}
}
