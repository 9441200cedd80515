/*
 * Abstract base for one row inside a block. Init caches the RectTransform and its current size,
 * and BlockCommonInfo.SortItem later reads that size through Height to stack rows. m_UIComs holds
 * the row's controls, which subclasses reach by fixed index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Jalnera.Game
{
	public abstract class IItem : MonoBehaviour  {
		[SerializeField]
		protected UIBehaviour[] m_UIComs;//show UI Controls
		protected float m_Width;
		protected float m_Height;
		protected RectTransform m_RectTrans;
		#region Propretis
		public virtual string Name{get;set;}
		public string KeyName{get;set;}
		public Transform Parent
		{
			set
			{
				transform.SetParent(value);
				transform.localScale = Vector3.one;
				transform.localPosition = Vector3.zero;
				// Sets world rotation to identity, unlike IBlock.Parent which sets local rotation.
				transform.rotation = Quaternion.identity;
			}
		}
		#region Const value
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

		public float Width
		{
			get
			{
				return m_Width;
			}
		}

		public float Height
		{
			get
			{
				return m_Height;
			}
		}
		#endregion
		#endregion

		#region Init
		public virtual void Init(ItemInfoParam param){
			m_RectTrans = transform as RectTransform;
			m_Width = m_RectTrans.rect.width;
			m_Height = m_RectTrans.rect.height;
		}
		#endregion
	}

	[System.Serializable]
	public class ItemInfoParam{
		public string Name;
		public string KeyName;
		public string Info;
		public bool HasSound;
		public bool IsVideo;
		public Sprite[] EntryItems;
		/// <summary>
		/// Prefab that BlockCommonInfo instantiates for this row. ProcessItem parses Info.
		/// </summary>
		public IItem Template;
	}
}
