/*
 * Shows a loading overlay with a fill bar, a percentage and a tip while resources load. The static
 * Loading method opens it only when the "NormalLoadingShouldShow" switch is on, and it starts or
 * restarts a shared timer whose callback is Loaded, which closes the view. OnOpen resets all
 * counters, subscribes to the total-count and per-asset progress notices, and then calls the net
 * controller's resend sub-command. SetTotalData stores the total, OnPrgress counts completed
 * assets, and Update eases the fill image toward the ratio. OnClose unregisters both notices.
 */
using System;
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
    public class NormalLoadingWidget : UIWidget
    {

        #region U3D component fields
        [SerializeField]
        private Image m_LoadingImage;

        [SerializeField]
        private Text m_LoadingTip;

        [SerializeField]
        private Text m_ProgressText;

        [SerializeField]
        private float m_FillLerpTime = 0.5f;
        #endregion

        /// <summary>
        /// Static so that the static Loading and Loaded methods share one timer across opens.
        /// </summary>
        private static FramesTimer loadingCloseTimer;

        private float mTotalData;
        private float mCurrentData;
        private float mProgress;
        private float mLastProgress;

        private string mLoadingTip = string.Empty;

        public static void Loading()
        {

            // The switch is read through the "GetSetBoolNotice" holder. When it is false, no view
            // opens and no timer starts.
            var switcher = "NormalLoadingShouldShow".VarEnd<IValueHolder<bool, bool>>("GetSetBoolNotice").Result;
            if (switcher == false)
            {
                return;
            }
            var arg = UIArg.CreateArg("NormalLoadingWidget");
            UIService<UIManager>.Instance.OpenUI(arg: arg);
            if (loadingCloseTimer == null)
            {
                // IsAutoDispose is false so the timer survives and later Loading calls only
                // Restart it.
                loadingCloseTimer = new FramesTimer(1 * 15, 1) { IsAutoDispose = false };
                loadingCloseTimer.Start(Loaded, null, 1);
            }
            else
            {
                loadingCloseTimer.Restart();
            }
        }

        public static void Loaded()
        {
            // Null-conditional because Loaded can run before Loading has ever created the timer.
            loadingCloseTimer?.Stop();
            IView nlw = UIService<UIManager>.Instance.GetView<NormalLoadingWidget>();
            // The view may already be closed or never opened, so a missing view is simply ignored.
            if (nlw == null)
            {
                return;
            }
            nlw.Close();
        }

        protected override void Init()
        {
            base.Init();
        }


        private void SetTotalData(ref INotice param)
        {
            // Takes the loading title and the resource total from the notice and zeroes the
            // completed count. It then sets IsRecivedNotice so the sender can see the notice was
            // received.
            var loadingnotice = param as LoadingNotice;
            mLoadingTip = loadingnotice.LoadingTitle;
            m_LoadingTip.text = mLoadingTip;
            m_ProgressText.text = "0%";

            mCurrentData = 0;
            mTotalData = loadingnotice.ResTotalCount;

            loadingnotice.IsRecivedNotice = true;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose();
            Singletons<NoticeManager>.Instance.Unregister(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
            Singletons<NoticeManager>.Instance.Unregister(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
        }

        private void OnPrgress(ref INotice param)
        {
            // Each progress notice counts as one finished asset. For example, with a total of 40,
            // the tenth notice gives 10 / 40 = 0.25, shown as "25%".
            mCurrentData++;
            SetLoadingProgress(mCurrentData);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen();
            SetLast();
            mNoticeMgr.Register(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
            mNoticeMgr.Register(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
            // Clears the bar, the text and all four counters before the resend below can deliver a
            // new total.
            ResetLoading();

            Notice _switcher = Pooling<Notice>.From();
            // Runs after both Register calls, so any notice this command triggers reaches the
            // handlers registered above.
            _switcher.Call(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_IS_LOADING_NOTICE_NEED_RESEND);
        }

        private void SetLoadingProgress(float val)
        {
            // Until a total arrives, the ratio is not computed and the progress stays 0, which
            // avoids dividing by zero.
            if (mTotalData.Equals(0))
            {
                return;
            }
            mProgress = val / mTotalData;
            // The int cast truncates, so 0.999 shows "99%" rather than "100%".
            m_ProgressText.text = ((int)(mProgress * 100)).ToString().Append("%");
        }

        private void Update()
        {
            if (m_LoadingImage != null && !mLastProgress.Equals(mProgress))
            {
                // A fixed lerp factor moves the bar a share of the remaining gap each frame. With
                // 0.5 and a target of 0.4, the fill goes 0.2, 0.3, 0.35 and so on, which depends
                // on frame rate.
                m_LoadingImage.fillAmount = Mathf.Lerp(mLastProgress, mProgress, m_FillLerpTime);
                mLastProgress = m_LoadingImage.fillAmount;
            }
        }

        private void ResetLoading()
        {
            if (m_LoadingImage != null)
            {
                m_LoadingImage.fillAmount = 0;
            }
            if (m_ProgressText != null)
            {
                m_ProgressText.text = "0%";
            }
            mTotalData = 0f;
            mCurrentData = 0f;
            mProgress = 0f;
            mLastProgress = 0f;

        }

        public override UIMaskMode MaskLucenyType => UIMaskMode.Lucency;
    }
}
