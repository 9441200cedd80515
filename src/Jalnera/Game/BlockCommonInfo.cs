/*
 * Builds a block out of item rows and works out its height. InitItem copies the block's title and
 * key and creates one item from each param's Template. SortItem stacks the items downward and
 * accumulates m_Height, and SetBorder sizes the rect to that height. When the title is shown,
 * SetBorder also adds the header's extent and moves the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class BlockCommonInfo : IBlock
	{
		#region implemented abstract members of IBlock

		protected override void InitItem<T> (T param)
		{
			Name = param.Name;
			KeyName = param.KeyName;
			m_Items = new IItem[param.ItemParams.Length];

			if(!param.IsVisableBg)
			{
				IsVisableBg = false;
			}
			for (int i = 0; i < m_Items.Length; i++) {
				m_Items[i] = Instantiate<IItem>(param.ItemParams[i].Template);
				m_Items[i].Parent = transform;
				m_Items[i].Init(param.ItemParams[i]);
			}

			m_Width = m_RectTrans.rect.width;
		}

		protected override void SetBorder ()
		{
			m_RectTrans.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, m_Height);
			if(mIsIconVisable)
			{
				RectTransform tmp = m_BlockName.transform.parent as RectTransform;
				m_Height += tmp.anchoredPosition.y + tmp.rect.height/2;
				m_RectTrans.pivot = new Vector2(0.5f,m_Height/2/m_RectTrans.rect.height);
			}
		}

		protected override void SortItem (float offset)
		{
			// Stacks the items from the top border down. For border (10,10), heights 40 and 60 and
			// offset 15, the items land at -30 and -95 and m_Height ends at 135. At least one item
			// is required.
			m_Height = m_UpAndDownBorder.x + m_Items[0].Height/2;
			for (int i = 0; i < m_Items.Length; i++) {
				m_Items[i].Position2D = new Vector2(0,-m_Height);
				if(i+1<m_Items.Length)
				{
					m_Height += m_Items[i].Height/2+m_Items[i+1].Height/2 + offset;
				}
			}
			m_Height += m_UpAndDownBorder.y + m_Items[m_Items.Length-1].Height/2;
		}
		#endregion
	}
}
