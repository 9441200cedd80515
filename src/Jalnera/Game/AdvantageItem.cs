/*
 * Runs a horizontal carousel that pages through the sprite group picked by whichever toggle is on.
 * Init creates three reusable page images side by side inside m_Content, each one content-width
 * wide. It hooks the toggles and the next and previous buttons, then calls OnChangeSelect to load
 * the group. OnChangeSelect fills the page images, resets the indicator and widens the content to
 * one unit per sprite. Next and Previous slide the content by one unit with a 0.3 second linear
 * tween, and mIsTweening blocks further moves until the tween's completion callback clears it.
 */
using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
	public sealed class AdvantageItem : IShowItem
	{
		[SerializeField]
		private Toggle[] m_Toggles;
		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private Indicator m_Indicator;
		[SerializeField]
		private ImageGroup[] m_PicGroups;
		[SerializeField]
		private Image m_Template;
		[SerializeField]
		private Button m_Next;
		[SerializeField]
		private Button m_Previous;
		[Serializable]
		private class ImageGroup
		{
			public Sprite[] ImageSprites;
			public int Count
			{
				get
				{
					return ImageSprites.Length;
				}
			}
		}
		private int mCurrentIndex;
		private float mUnitWidth;
		private Image[] mPageImages;
		private bool mIsTweening = false;
		public override RectTransform UIRect
		{
			get
			{
				return transform as RectTransform;
			}
		}

		public override void Init()
		{
			base.Init();
			for (int i = 0; i < m_Toggles.Length; i++)
			{
				m_Toggles[i].onValueChanged.AddListener(OnChangeSelect);
			}
			// Three page images match the Indicator, whose PageCount accepts only 1 to 3; a
			// group's sprites fill these slots in order.
			mPageImages = new Image[3];
			var sectionWidth = m_Content.rect.width;
			for (int i = 0; i < mPageImages.Length; i++)
			{
				mPageImages[i] = GameObject.Instantiate(m_Template);
				mPageImages[i].transform.SetParent(m_Content);
				mPageImages[i].transform.localScale = Vector3.one;
				// Each image is centred in its own slot: with a width of 600 the centres are at
				// 300, 900 and 1500.
				mPageImages[i].rectTransform.anchoredPosition = new Vector2(sectionWidth * i + sectionWidth / 2, 0);
			}
			// The same width becomes the distance Next and Previous move per page.
			mUnitWidth = m_Content.rect.width;
			// The argument is ignored; the group comes from whichever toggle is currently on.
			OnChangeSelect(false);
			m_Next.onClick.AddListener(Next);
			m_Previous.onClick.AddListener(Previous);
		}
		private void OnChangeSelect(bool arg0)
		{
			for (int i = 0; i < m_Toggles.Length; i++)
			{
				if (m_Toggles[i].isOn)
				{
					// Moving the active toggle to the last sibling makes it draw above the others.
					m_Toggles[i].transform.SetAsLastSibling();
					for (int j = 0; j < m_PicGroups[i].Count; j++)
					{
						mPageImages[j].sprite = m_PicGroups[i].ImageSprites[j];
					}
					m_Indicator.PageCount = m_PicGroups[i].Count;
					m_Indicator.CurrentPage = 0;

					// The content grows to one unit per sprite, so two sprites at a width of 600
					// give 1200.
					m_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, mUnitWidth * m_PicGroups[i].Count);
					// In that example x becomes 600; Next then subtracts and Previous adds one
					// unit to this value.
					m_Content.anchoredPosition = new Vector2(mUnitWidth * m_PicGroups[i].Count / 2, 0);

					// With two pages the third image keeps a sprite from an earlier group, so it
					// is made fully transparent instead.
					if (m_Indicator.PageCount == 2)
					{
						mPageImages[2].color = new Color(1, 1, 1, 0);
					}
					else
					{
						mPageImages[2].color = Color.white;
					}
					// Resetting the index keeps the bounds checks in Next and Previous in step
					// with the new group.
					mCurrentIndex = 0;
				}
			}
		}
		void Previous()
		{
			if (!mIsTweening)
			{
				// The index cannot go below the first page; moving back shifts the content right
				// by one unit.
				if (mCurrentIndex - 1 >= 0)
				{
					mIsTweening = true;
					mCurrentIndex--;
					m_Indicator.CurrentPage = mCurrentIndex;
					var target = m_Content.anchoredPosition.x + mUnitWidth;
					m_Content.AnchoredXTo(target, .3f, EaseType.Linear).
					          SetOnComplete(() => { mIsTweening = false; });
				}
			}
		}

		void Next()
		{
			if (!mIsTweening)
			{
				// The upper bound comes from the indicator's page count, not from the group
				// directly.
				if (mCurrentIndex + 1 < m_Indicator.PageCount)
				{
					mIsTweening = true;
					mCurrentIndex++;
					m_Indicator.CurrentPage = mCurrentIndex;
					var target = m_Content.anchoredPosition.x - mUnitWidth;
					// The flag is cleared only when the tween finishes, so clicks during a slide
					// are dropped.
					m_Content.AnchoredXTo(target, .3f, EaseType.Linear).
							  SetOnComplete(() => { mIsTweening = false; });
				}
			}
		}
	}
}
