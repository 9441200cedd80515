/*
 * Loading screen that counts completed-asset notices against a total. On open it registers for the
 * total and progress notices, resets its state and sends COMMAND_RES_VERSION with
 * SUB_IS_LOADING_NOTICE_NEED_RESEND to the net controller; OnClose unregisters both notices.
 * SetTotalData sets the title and total and marks the notice as received, and each progress notice
 * adds one and recomputes the fraction. Update eases the fill image toward that fraction.
 */
using System;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework;

namespace Jalnera.Game
{
	public class LoadingWidget : UIWidget
	{
		[SerializeField] Image m_LoadingImage;
		[SerializeField] Text m_LoadingTip;
		[SerializeField] Text m_ProgressText;
		/// <summary>
		/// When true, only the count advances; neither the percentage text nor the fill image
		/// changes.
		/// </summary>
		[SerializeField] bool m_OnlyCountProgress = true;
		[SerializeField] float m_FillLerpTime = .5f;
		string mLoadingTip = string.Empty;

		float mTotalData;
		float mCurrentData;
		
		float mProgress;
		float mLastProgress;
		System.Text.StringBuilder sbd =new System.Text.StringBuilder();
	
		protected override void Init()
		{
			base.Init();
		}

		void SetTotalData(ref INotice param)
		{
			LoadingNotice notice = param as LoadingNotice;
			mLoadingTip = notice.LoadingTitle;
			m_LoadingTip.text = mLoadingTip;
			m_ProgressText.text = "0%";
			mCurrentData = 0;
			mTotalData = notice.ResTotalCount;
			notice.IsRecivedNotice = true;
		}

		protected override void OnClose(object sender = null, IUIEventArg arg = null)
		{
			base.OnClose(null, null);
			Singletons<NoticeManager>.Instance.Unregister(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
			Singletons<NoticeManager>.Instance.Unregister(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
		}


		void OnPrgress(ref INotice param)
		{
			mCurrentData++;
			SetLoadingProgress(mCurrentData);
		}

		protected override void OnOpen(object sender = null, IUIEventArg arg = null)
		{
            base.OnOpen(null, null);
            
            mNoticeMgr.Register(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
			mNoticeMgr.Register(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
			
			ResetLoading();
			var nType = Pooling<Notice>.From();
			nType.Call(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_IS_LOADING_NOTICE_NEED_RESEND);
			
		}
		
		void SetLoadingProgress(float val)
		{
			// Progress that arrives before the total is counted but not shown, which also avoids
			// dividing by zero.
			if (mTotalData.Equals(0))
			{
				return;
			}
			// For example, 30 of 120 assets gives 0.25 and the text 25%.
			mProgress = val / mTotalData;
			if (!m_OnlyCountProgress)
			{
				m_ProgressText.text = sbd.Clear().Append((int)(mProgress * 100)).Append("%").ToString();
			}
		}

		void Update()
		{
			if (m_LoadingImage!=null&&
				!m_OnlyCountProgress && !mLastProgress.Equals(mProgress))
			{
				// The lerp uses a fixed factor, so each frame closes m_FillLerpTime of the
				// remaining gap. With the default of 0.5, moving from 0 to 0.25 shows 0.125, then
				// 0.1875.
				m_LoadingImage.fillAmount = Mathf.Lerp(mLastProgress, mProgress, m_FillLerpTime);
				mLastProgress = m_LoadingImage.fillAmount;
			}
		}

		void ResetLoading()
		{

			if (m_LoadingImage!=null)
			{
				m_LoadingImage.fillAmount = 0;
			}
			if (m_ProgressText!=null)
            {
                m_ProgressText.text = "0%";
            }
			mTotalData = 0;
			mCurrentData = 0;
			mProgress = 0;
			mLastProgress = 0;
		}

		public override UIMaskMode MaskLucenyType { get { return UIMaskMode.Lucency; } }

	}
}
