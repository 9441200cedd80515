/*
 * Page marked Obsolete that lists lesson and report blocks on two tabs. Init builds one
 * BlockCommonInfo per inspector param, lesson blocks under m_InfoRects[0] and report blocks under
 * m_InfoRects[1], and stacks each list with SortBlock. Toggle changes show the chosen list,
 * recolour the tab labels and resize m_Content to that list's height plus 20. m_TogSwitch,
 * m_ToggleTexts and m_InfoRects are matched by index.
 */
using System;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	[Obsolete("是否废弃？")]
	public class LessonInfoPage : UIPage
	{
		#region UIControls
		[SerializeField]
		private Toggle[] m_TogSwitch;
		[SerializeField]
		private Text[] m_ToggleTexts;
		[SerializeField]
		private Color m_SelectColor;
		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private RectTransform[] m_InfoRects;
		#endregion

		#region BlockTemplate
		[SerializeField]
		private BlockCommonInfo m_Template;
		[SerializeField]
		private BlockInfoParam[] m_LessonInfos;
		[SerializeField]
		private BlockInfoParam[] m_ReportInfos;
		#endregion


		BlockCommonInfo[] mLessonBlocks;
		BlockCommonInfo[] mReportBlocks;
		#region Action
		protected override void Init ()
		{
			base.Init ();
			mLessonBlocks = new BlockCommonInfo[m_LessonInfos.Length];
			for (int i = 0; i < mLessonBlocks.Length; i++) {
				mLessonBlocks[i] = Instantiate<BlockCommonInfo>(m_Template);
				mLessonBlocks[i].Parent = m_InfoRects[0];
				// 15 is the gap between item rows inside each block. Each block must have at least
				// one item.
				mLessonBlocks[i].InitBlock(m_LessonInfos[i],15);
			}
			SortBlock(mLessonBlocks,20,-40,m_InfoRects[0]);

			mReportBlocks = new BlockCommonInfo[m_ReportInfos.Length];
			for (int i = 0; i < mReportBlocks.Length; i++) {
				mReportBlocks[i] = Instantiate<BlockCommonInfo>(m_Template);
				mReportBlocks[i].Parent = m_InfoRects[1];
				mReportBlocks[i].InitBlock(m_ReportInfos[i],15);
			}
			SortBlock(mReportBlocks,20,0,m_InfoRects[1]);


			for (int i = 0; i < m_TogSwitch.Length; i++) {
				m_TogSwitch[i].onValueChanged.AddListener(SwitchInfo);
			}
			// Turning the first toggle on fires onValueChanged, so SwitchInfo sets the initial
			// visibility. The next line sizes the content to list 0 explicitly.
			m_TogSwitch[0].isOn = true;
			m_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom,0,m_InfoRects[0].rect.height+20f);
		}
		protected override void OnOpen (object sender = null, IUIEventArg arg = null)
		{
			base.OnOpen (sender, arg);
		}
		#endregion
		#region ListenerFunction
		void SwitchInfo(bool isOn)
		{
			// Off events are skipped. The on event walks every toggle and settles all tabs at
			// once.
			if(isOn)
			{
				for (int i = 0; i < m_TogSwitch.Length; i++) {
					if(m_TogSwitch[i].isOn)
					{
						m_InfoRects[i].gameObject.SetActive(true);
						m_ToggleTexts[i].color = Color.white;
						m_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom,0,m_InfoRects[i].rect.height+20f);
					}else
					{
						m_InfoRects[i].gameObject.SetActive(false);
						m_ToggleTexts[i].color = m_SelectColor;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Stacks blocks downward from startY and can resize rect to fit. Heights 100 and 60 with
		/// offset 20 and startY -40 place the blocks at -90 and -190. startY ends at -220, giving
		/// rect a height of 220. blocks must not be empty.
		/// </summary>
		void SortBlock(IBlock[] blocks,float offset,float startY,RectTransform rect = null)
		{
			startY -= blocks[0].Height/2;
			for (int i = 0; i < blocks.Length; i++) {
				blocks[i].Position2D = new Vector2(0,startY);
				if(i+1<blocks.Length)
				{
					startY -= blocks[i].Height/2+offset+blocks[i+1].Height/2;
				}
			}
			if(rect!=null)
			{
				startY -= blocks[blocks.Length-1].Height/2;
				rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom,0,Mathf.Abs(startY));
			}
		}
	}
	#region Params
	public class LessonInfoPageArg:IUIEventArg, IPoolItem
	{
		public string CurrentLetter;
		public int Level;

		#region IUIEventArg implementation

		public string UINameOverride { get; set;}
		public string UIName {
			get {
				return "LessonInfoPage";
			}
			set
			{
			}
		}
		public System.String UIABName {
			get {
				return Consts.GetUIABName("ui_page_lesson_info");
			}
			set
			{
			}
		}
		public Action<INotice> LoadedCallBack { get; set; }
		#endregion

		/// <summary>
		/// Takes an instance from the pool and sets its letter and level.
		/// </summary>
		public static LessonInfoPageArg Create(string letter, int level)
		{
			LessonInfoPageArg arg = Pooling<LessonInfoPageArg>.From(null);
			arg.CurrentLetter = letter;
			arg.Level = level;
			return arg;
		}

		#region IPoolItem implementation
		public void Clean()
		{
			Pooling<LessonInfoPageArg>.To(this, null);
		}

		public void Revert()
		{
			LoadedCallBack = null;
		}
		#endregion
	}
	#endregion

}
