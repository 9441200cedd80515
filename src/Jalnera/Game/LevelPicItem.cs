/*
 * One level entry in the Levels strip. Write-only properties set its icon, arrow colour, arrow
 * visibility, parent and button callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Jalnera.Game
{
	public sealed class LevelPicItem : MonoBehaviour
	{
		[SerializeField]
		private Image m_Image;
		[SerializeField]
		private Image m_Arrow;
		[SerializeField]
		private Button m_LevelBtn;
		[SerializeField]
		private GameObject m_ArrowObj;
		public Sprite LevelIcon
		{
			set
			{
				m_Image.sprite = value;
			}
		}
		public Color ArrowColor
		{
			set
			{
				m_Arrow.color = value;
			}
		}
		public bool IsArrowVisable
		{
			set
			{
				m_ArrowObj.SetActive(value);
			}
		}
		public Transform Parent
		{
			set
			{
				transform.SetParent(value);
			}
		}
		public RectTransform UIRect
		{
			get
			{
				return transform as RectTransform;
			}
		}
		/// <summary>
		/// Each assignment adds another listener and keeps the earlier ones; null is ignored.
		/// </summary>
		public UnityAction LevelCallback
		{
			set
			{
				if (value != null)
				{
					m_LevelBtn.onClick.AddListener(value);
				}
			}
		}
	}
}
