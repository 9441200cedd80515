/*
 * Base for pooled search-result items. It exposes text, size, parent and position through the
 * cached RectTransform.
 */
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public abstract class ISearchItem : MonoBehaviour
	{
		[SerializeField]
		protected Image m_ImageBg;
		[SerializeField]
		protected Text m_Text;

		protected RectTransform mRectTrans;

		public virtual int PoolKey
		{
			get
			{
				return int.MaxValue;
			}
		}

		public string Content
		{
			get
			{
				return m_Text.text;
			}

			set
			{
				m_Text.text = value;
			}
		}

		public float Height
		{
			get { return mRectTrans.rect.height; }
		}
		public float Width
		{
			get { return mRectTrans.rect.width; }
		}

		public Transform Parent
		{
			set
			{
				transform.SetParent(value);
				// Attaching to a non-null parent resets the local scale, rotation and position.
				if (value != null)
				{
					transform.localScale = Vector3.one;
					transform.rotation = Quaternion.identity;
					transform.localPosition = Vector3.zero;
				}
			}
		}

		public Vector2 Position2D
		{
			get
			{
				return mRectTrans.anchoredPosition;
			}
			set
			{
				mRectTrans.anchoredPosition = value;
			}
		}

		public bool IsVisable
		{
			set
			{
				gameObject.SetActive(value);
			}
		}

		void Awake()
		{
			// Cached before Init so that subclass Init and the size and position members can use
			// it; those members work only after Awake.
			mRectTrans = transform as RectTransform;
			Init();
		}

		public virtual void Init()
		{
		}

		public virtual void Recycle()
		{
			// Only the text is cleared here; subclasses add their own reset steps.
			m_Text.text = string.Empty;
		}
	}
}
