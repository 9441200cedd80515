/*
 * Horizontal strip of level icons with a cursor, an arrow and a tip text. Init builds the strip
 * once: it reads the tip texts from the evaluation config table, sizes the content so five slots
 * fill the view width, and instantiates one LevelPicItem per sprite. CurrentLevel is 1-based; it
 * moves the cursor and the arrow under that item and shows its text. Clicking an item shows its
 * text and moves only the arrow.
 */
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
	public class Levels : IShowItem
	{
		[SerializeField]
		private Image m_BubbleTip;
		[SerializeField]
		private Text m_LeveTip;
		[SerializeField]
		private Sprite[] m_LevelPics;
		[SerializeField]
		private Color[] m_LevelColors;
		[SerializeField]
		private LevelPicItem m_TemplateItem;
		[SerializeField]
		private ScrollRect m_Scroll;
		[SerializeField]
		private RectTransform m_ViewContent;
		[SerializeField]
		private RectTransform m_Cursor;
		[SerializeField]
		private Vector2 m_LvOffset;
		[SerializeField]
		private RectTransform m_LvArrow;
		private LevelPicItem[] mLevelList;
		private string[] mLevelContents;
		public override RectTransform UIRect
		{
			get
			{
				return transform as RectTransform;
			}
		}


		public int CurrentLevel
		{
			set
			{
				// Level 1 maps to index 0, so the value must lie between 1 and the number of
				// items.
				m_Cursor.SetParent(mLevelList[value - 1].UIRect);
				m_Cursor.anchoredPosition = m_LvOffset;
				m_LvArrow.SetParent(mLevelList[value - 1].UIRect);
				m_LvArrow.anchoredPosition = new Vector2(0f, -111f);
				m_LeveTip.text = mLevelContents[value - 1];
			}
		}
		public override void Init()
		{
			var table = Singletons<DataManager>.Instance.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).GetTabelModel(Consts.TABLE_EVALUATIONG_CONFIG).Source;
			// The null check on mLevelList makes repeated Init calls keep the first build.
			if (mLevelList == null)
			{
				mLevelContents = new string[table.Count];
				for (int i = 0; i < mLevelContents.Length; i++)
				{
					// Rows are keyed 1000, 1001 and so on; underscores become line breaks and
					// hyphens become commas.
					mLevelContents[i] = table.GetField((1000 + i).ToString()).
					                          GetStringValue("content").
					                          Replace("_", "\n").Replace("-", ",");
				}
				// Each slot is a fifth of the view width: a width of 1000 gives 200, and seven
				// sprites then make the content 1400 wide.
				var spaceX = m_ViewContent.rect.width / 5;
				m_ViewContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, spaceX * m_LevelPics.Length);

				mLevelList = new LevelPicItem[m_LevelPics.Length];

				for (int i = 0; i < m_LevelPics.Length; i++)
				{
					mLevelList[i] = Instantiate<LevelPicItem>(m_TemplateItem);
					mLevelList[i].Parent = m_ViewContent;
					mLevelList[i].transform.localScale = Vector3.one;
					// Item i is centred half its own width plus i slots from the left edge.
					mLevelList[i].UIRect.anchoredPosition = new Vector2(mLevelList[i].UIRect.rect.width / 2 + spaceX * i, 0);
					mLevelList[i].LevelIcon = m_LevelPics[i];
					// Copying the index gives each callback its own level instead of the loop
					// variable.
					int level = i;
					mLevelList[i].LevelCallback = () =>
					{
						m_LeveTip.text = mLevelContents[level];
						m_LvArrow.SetParent(mLevelList[level].UIRect);
						m_LvArrow.anchoredPosition = new Vector2(0f, -110f);
					};
					// The first item hides its arrow, and so does any item whose index is past the
					// length of m_LevelColors.
					if (i == 0 || i > m_LevelColors.Length)
					{
						mLevelList[i].IsArrowVisable = false;
					}
				}
			}
		}
	}
}
