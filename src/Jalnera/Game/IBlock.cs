/*
 * Abstract base for a titled block of IItem rows. InitBlock runs InitItem, SortItem and SetBorder
 * in that order: items must exist before they can be stacked, and SetBorder sizes the rect from
 * the m_Height that SortItem produces. Setting Name toggles the title's parent and mIsIconVisable,
 * which SetBorder reads to add the header. Cast looks up a created item by KeyName.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public abstract class IBlock : MonoBehaviour
	{
		[SerializeField]
		Image m_BlockBg;
		[SerializeField]
		protected Text m_BlockName;
		[SerializeField]
		protected RectTransform m_RectTrans;
		[SerializeField]
		protected Vector2 m_UpAndDownBorder;

		protected IItem[] m_Items;
		/// <summary>
		/// Stays true unless Name is set empty; SetBorder adds header height only while true.
		/// </summary>
		protected bool mIsIconVisable = true;
		protected float m_Width;
		protected float m_Height;

		#region Function
		protected abstract void InitItem<T>(T param) where T : IBlockParam;

		protected abstract void SortItem(float offset);

		protected abstract void SetBorder();
		#endregion

		#region Propreties
		public float Width
		{
			get{ return m_Width;}
		}

		public float Height
		{
			get{ return m_Height;}
		}

		public Transform Parent
		{
			set
			{
				// Resets local scale, rotation and position so the block sits at the parent's
				// origin before SortBlock places it.
				transform.SetParent(value);
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;
				transform.localPosition = Vector3.zero;
			}
		}
		public bool IsVisableBg
		{
			set
			{
				Color tmp = m_BlockBg.color;
				// Changes only alpha, keeping the background's tint.
				tmp.a = value?1:0;
				m_BlockBg.color = tmp;
			}
		}

		public Vector2 Position2D
		{
			get
			{
				return m_RectTrans.anchoredPosition;
			}
			set
			{
				m_RectTrans.anchoredPosition = value;
			}
		}

		public string Name
		{
			get
			{
				return m_BlockName.text;
			}
			set
			{
				m_BlockName.text = value;
				if(string.IsNullOrEmpty(value))
				{
					// The check reads the label's own activeSelf but deactivates its parent, so a
					// label that is itself inactive leaves the parent shown.
					if(m_BlockName.gameObject.activeSelf)
					{
						m_BlockName.transform.parent.gameObject.SetActive(false);
					}
					mIsIconVisable = false;
					return;
				}
				if(!m_BlockName.transform.parent.gameObject.activeSelf)
				{
					m_BlockName.transform.parent.gameObject.SetActive(true);
				}
				mIsIconVisable = true;
			}
		}

		public string KeyName { get; set; }

		#endregion

		#region Public PartFunction
		public void InitBlock<T>(T param,float offset) where T:IBlockParam
		{
			InitItem(param);
			SortItem(offset);
			SetBorder();
		}

		public T Cast<T>(string itemName) where T : IItem
		{
			for (int i = 0; i < m_Items.Length; i++) {
				// Linear search returning the first KeyName match. The result is null when nothing
				// matches or the item is not a T.
				if (m_Items [i].KeyName == itemName)
				{
					return m_Items[i] as T;
				}
			}
			return null;
		}
		#endregion
	}
	[Serializable]
	public abstract class IBlockParam {
		public string Name;
		public string KeyName;
		public bool IsVisableBg;
		/// <summary>
		/// Each entry becomes one item in BlockCommonInfo.InitItem, in array order.
		/// </summary>
		public ItemInfoParam[] ItemParams;
	}
}
