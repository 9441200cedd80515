/*
 * Drives a loading screen in two modes chosen by the first string argument on open. Default mode
 * ticks StartDefault through GameUpdater, filling a percentage from elapsed time over
 * m_DefaultTime and then marking the screen closable. Custom mode counts one asset per progress
 * notice against a total set by SetTotalData. Two close notices end it: one closes at once, the
 * other fades the text, spine and background out before OnClose. OnClose unregisters every
 * handler, fires onLoadComplete once and resets the flags and text so the widget can be opened
 * again.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework;

namespace Jalnera.Game
{
    public class AssetsLoadingWidget : UIWidget
    {
        public const string Mode_Default = "default";
        public const string Mode_Custom = "custom";

        /// <summary>
        /// 背景图
        /// </summary>
        [SerializeField]
        private Image m_Bg;
        /// <summary>
        /// 加载图
        /// </summary>
        [SerializeField]
        private GameObject m_Animation;
        /// <summary>
        /// 加载提示
        /// </summary>
        [SerializeField]
        private GameObject m_LoadinTip;
        /// <summary>
        /// 加载提示
        /// </summary>
        [SerializeField]
        private Text m_LoadingTipText;
        /// <summary>
        /// 加载状态
        /// </summary>
        [SerializeField]
        private Text m_LoadingProcessText;

        /// <summary>
        /// 加载完毕的回调
        /// </summary>
        public Action onLoadComplete;

        /// <summary>
        /// Seconds accumulated by StartDefault in default mode; reset to 0 when the timer finishes
        /// or a close notice stops it early.
        /// </summary>
        private float mTime = 0f;
        /// <summary>
        /// 设置加载 默认显示时长
        /// </summary>
        public float DefaultTime { set { m_DefaultTime = value; } }
        [SerializeField]
        private float m_DefaultTime = 3f;

        private bool mIsCustom = false;
        private bool mIsOpened = false;
        private StringBuilder mSbd;
        /// <summary>
        /// Custom-mode counters: mTotal comes from SetTotalData, mLoaded grows by one per progress
        /// notice, and mProcess holds their clamped ratio.
        /// </summary>
        private float mTotal, mLoaded, mProcess;

        public Text TitleText;
        public Text ProcessText;
        public SkeletonGraphic SpineAni;

        /// <summary>
        /// 当前加载的进度
        /// </summary>
        public float LoadingProcess
        {
            set
            {
                if (mIsCustom)
                {
                    // The ratio is clamped to 0..1, and once it reaches 1 the text keeps its last
                    // value instead of showing 100. E.g. 45 of 100 loaded gives 0.45, formatted as
                    // "45" and passed through Append with "%" using the shared mSbd.
                    mProcess = Mathf.Clamp01(value);
                    if (mProcess >= 1f)
                    {
                        return;
                    }
                    m_LoadingProcessText.text = (mProcess * 100).ToString("00").Append(ref mSbd, "%");
                }
            }
        }

        private void OnCloseCommonLoading(ref INotice param)
        {
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // Blocks a second open while already open; mIsOpened is cleared only in OnClose.
            if (mIsOpened)
            {
                return;
            }
            NoticeManager.Instance.Register(Consts.NOTICE_CLOSE_LOADING, SimpleClose);                  //闪屏2关闭
            NoticeManager.Instance.Register(Consts.NOTICE_CLOSE_LOADING_FADE, SimpleClose2);                       //关卡加载关闭


            base.OnOpen(arg);
            mProcess = 0;
            string parm = null;
            UIArg _arg = arg as UIArg;

            if (_arg != null && _arg.UIStringParms != null && _arg.UIStringParms.Length > 0)
            {
                parm = _arg.UIStringParms[0];
            }

            // Zero-duration fades restore full opacity, since SimpleCloseNext fades these elements
            // to 0 on a previous close.
            TitleText.DOFade(1f, 0f);
            ProcessText.DOFade(1f, 0f);
            SpineAni.DOFade(1f, 0f);

            m_Bg.FadeTo(1, 0, EaseType.Linear);
            m_Animation.SetActive(true);
            m_LoadinTip.SetActive(true);


            // Null, empty or "default" runs the timed default bar, "custom" waits for load
            // notices, and any other value starts neither.
            if (string.IsNullOrEmpty(parm) || parm.CompareTo(Mode_Default) == 0)
            {
                GameUpdater.Instance.Add(StartDefault);
            }
            else if (parm.CompareTo(Mode_Custom) == 0)
            {
                mIsCustom = true;
                // These three handlers are unregistered in OnClose whichever mode was used.
                mNoticeMgr.Register(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
                mNoticeMgr.Register(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
                mNoticeMgr.Register(Consts.NOTICE_CLOSE_COMMON_LOADING, OnCloseCommonLoading);
            }

            mIsOpened = true;

        }

        /// <summary>
        /// Set by StartDefault when the default timer has run out; both close handlers check it and
        /// clear it.
        /// </summary>
        private bool _canClose;
        /// <summary>
        /// 关闭闪屏
        /// </summary>
        private void SimpleClose(ref INotice param)
        {
            // The 0.2s background fade ends with Close() only if the widget is still open.
            m_Bg.DOFade(0, 0.2f).onComplete += () =>
            {
                // Checks mIsOpened when the fade ends, so a widget whose OnClose has already run
                // by then is not closed again.
                if (mIsOpened)
                {
                    Close();
                }
            };

            // The timer has already finished and removed itself, so only the close and the flag
            // reset are needed.
            if (_canClose)
            {
                Close();
                _canClose = false;
                return;
            }


            // The timer is still running: stop it and reset elapsed time so the next default-mode
            // open starts from 0.
            GameUpdater.Instance.Remove(StartDefault);
            mTime = 0;

            // Closes immediately; Close does not wait for the fade above.
            Close();

        }

        /// <summary>
        /// 闪屏正常关闭
        /// </summary>
        private void SimpleCloseNext()
        {
            // Text and spine fade over 1s while the background takes 1.2s, and OnClose runs only
            // when the background fade completes.
            TitleText.DOFade(0, 1f).SetEase(Ease.InQuart);
            ProcessText.DOFade(0, 1f).SetEase(Ease.InQuart);
            SpineAni.DOFade(0, 1f).SetEase(Ease.InQuart);


            m_Bg.DOFade(0, 1.2f).onComplete += () =>
            {
                OnClose();
            }; ;
        }



        /// <summary>
        /// 关闭闪屏
        /// </summary>
        private void SimpleClose2(ref INotice param)
        {
            if (_canClose)
            {
                SimpleCloseNext();
                _canClose = false;
                return;
            }

            GameUpdater.Instance.Remove(StartDefault);
            mTime = 0;

            SimpleCloseNext();
        }



        /// <summary>
        /// 设置待加载的字典大小
        /// </summary>
        /// <param name="param"></param>
        private void SetTotalData(ref INotice param)
        {
            // Restarts the count whenever a new total arrives, so progress is measured against the
            // latest total.
            mLoaded = 0;
            var loadingNotice = param as Jalnera.Framework.Cores.Commands.LoadingNotice;
            mTotal = loadingNotice.ResTotalCount;

            if (loadingNotice.IsUpdateTitle && m_LoadingTipText != null)
            {
                m_LoadingTipText.text = loadingNotice.LoadingTitle;
            }
        }

        /// <summary>
        /// 进度更新
        /// </summary>
        /// <param name="param"></param>
        private void OnPrgress(ref INotice param)
        {
            // Each notice counts as one finished asset; e.g. with mTotal 40, the 10th notice sets
            // LoadingProcess to 0.25 and shows "25".
            mLoaded += 1f;
            LoadingProcess = mLoaded / mTotal;
        }


        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(arg);
            // The transfer-over notice goes out before the handlers are unregistered.
            mNoticeMgr.SendNotice(Consts.NOTICE_MISSION_TRANSFER_OVER);

            NoticeManager.Instance.Unregister(Consts.NOTICE_CLOSE_LOADING, SimpleClose);                  //闪屏2关闭
            NoticeManager.Instance.Unregister(Consts.NOTICE_CLOSE_LOADING_FADE, SimpleClose2);                       //关卡加载关闭

            mNoticeMgr.Unregister(CoreConsts.FNOTICE_SET_RES_VER_UPDATE_TOTAL, SetTotalData);
            mNoticeMgr.Unregister(CoreConsts.FNOTICE_ASSETS_COMP_PROGRESS, OnPrgress);
            mNoticeMgr.Unregister(Consts.NOTICE_CLOSE_COMMON_LOADING, OnCloseCommonLoading);

            // The callback fires at most once per assignment because it is cleared after the call.
            if (onLoadComplete != null)
            {
                onLoadComplete();
                onLoadComplete = null;
            }

            // Resets the text and flags so the next OnOpen starts from 0 in whichever mode it
            // picks.
            m_LoadingProcessText.text = "0%";

            mIsCustom = false;
            mIsOpened = false;
            m_Animation.SetActive(false);
            m_LoadinTip.SetActive(false);
        }

        private bool mWhenLoadedFalseWidget = true;


        private void StartDefault(int t)
        {

            // Runs every tick; e.g. with m_DefaultTime 3 and 1.5s elapsed it shows "50". It stops
            // only 0.1s after reaching full, so "100" stays on screen briefly.
            mTime += Time.deltaTime;
            float process = Mathf.Clamp(mTime / m_DefaultTime, 0f, 1f);
            m_LoadingProcessText.text = (process * 100).ToString("00").Append(ref mSbd, "%");
            if (mTime >= m_DefaultTime + 0.1f)
            {
                GameUpdater.Instance.Remove(StartDefault);
                mTime = 0;
                _canClose = true;
            }

        }
    }
}
