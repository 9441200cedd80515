/*
 * Shows the row of study-step buttons during a transition. Open reads step, level and mask mode
 * from a TransferViewProcessUnitUIArg, trims buttons by level on first open, sets each button's
 * state against the current step, and starts the background, line and effect animations.
 * CurrentButtonAnim spins and scales the current button and then enables clicks through
 * GetEffectComplete. A click then sends NOTICE_STUDY_WAY_NEXT and, after m_MenuWorkUpTime, calls
 * mTransfer.NotifyTransferExit. OnTransferExitHandler, given to mTransfer.UIOpen as its exit
 * handler, either closes or, in mask mode, waits for NOTICE_MASK_TRANSFER_END before closing.
 */
using DG.Tweening;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    public class TransferStudyTitleWidget : UIWidget
    {
        /// <summary>
        /// Index into m_StudyMenus after any level trimming; it is replaced only when the open arg
        /// is a TransferViewProcessUnitUIArg.
        /// </summary>
        [SerializeField] private int m_CurStep;
        [SerializeField] private int m_Level;
        /// <summary>
        /// Seconds the FramesTimer waits after a click before signalling the transition exit.
        /// </summary>
        [SerializeField, Range(0.1f, 3f)] private float m_MenuWorkUpTime = 2f;
        [SerializeField] private GameObject transferBg = null;

        [SerializeField] private UIEffectComponent m_UIComp = null;    // 出现特效组件接口
        /// <summary>
        /// Trimming runs once per instance, because CloseFlowButton removes buttons from the list
        /// for good.
        /// </summary>
        private bool isFirst = true; //第一次载入；
        /// <summary>
        /// Chooses, in OnTransferExitHandler, between closing at once and handing off to the mask
        /// flow.
        /// </summary>
        private bool isMask = false; //退场状态
        [SerializeField] private BrickTransfer m_BrickTransferBg = null;
        [SerializeField] private List<StudyWayButton> m_StudyMenus = new List<StudyWayButton>();
        [SerializeField] private GameObject m_Line = null;
        /*过渡卡顿处理*/
        private bool isCurrectEffectComplete = false;
        private FramesTimer m_FramesTimer = null;
        /*过渡卡顿处理*/

        private StudyWayButton mCurrentButton;

        /************过渡进度条*************/
        private MissionTransitionStateTransfer mTransfer;

        /// <summary>
        /// Easing curve for the current button's 1.2 scale tween in CurrentButtonAnim.
        /// </summary>
        public AnimationCurve buttonScaleCurve;

        protected override void Purge()
        {
            base.Purge();

            // Covers only the buttons still in m_StudyMenus; buttons trimmed by CloseFlowButton
            // are no longer listed.
            for (int i = 0, max = m_StudyMenus.Count; i < max; i++)
            {
                m_StudyMenus[i].gameObject.RemoveAllUI();
            }
        }

        protected override void Init()
        {
            base.Init();

            /************过渡进度条*************/
            mTransfer = new MissionTransitionStateTransfer();


            InitUIParts();
        }

        private void InitUIParts()
        {
            for (int i = 0, max = m_StudyMenus.Count; i < max; i++)
            {
                // Each button gets a UIButtonEvents<int> that routes clicks to OnStudyMenuClick.
                new UIButtonEvents<int>(m_StudyMenus[i].m_Button).DataResponder = OnStudyMenuClick;
            }
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            // Resets the background and hides the widget, so the next open restarts the animations
            // from a clean state.
            m_BrickTransferBg.InitBrick(); //恢复初始状态
            transferBg.SetActive(false);
            gameObject.SetActive(false);

            /************过渡进度条*************/
            mTransfer.UIClose();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            //reset transform
            m_Line.transform.localScale = Vector3.zero;

            // Reset before each run, so clicks stay inert until CurrentButtonAnim finishes again.
            isCurrectEffectComplete = false; //首先将状态设置为false


            /************过渡进度条*************/
            mTransfer.UIOpen(OnTransferExitHandler, true);




            // Any other arg type keeps the step, level and mask values from the previous open.
            if (arg is TransferViewProcessUnitUIArg)
            {
                TransferViewProcessUnitUIArg oper = arg as TransferViewProcessUnitUIArg;
                m_CurStep = oper.CurStep;
                m_Level = oper.Level;
                isMask = oper.IsMask;
            }

            // Level 1 or 3 removes the button originally at index 2. Level 4 hides the line and
            // calls CloseFlowButton(1) three times; each removal shifts later items down, so the
            // original buttons 1, 2 and 3 go. Other levels keep all buttons.
            if (isFirst)
            {
                switch (m_Level)
                {
                    case 1:
                        CloseFlowButton(2);
                        break;
                    case 3:
                        CloseFlowButton(2);
                        break;
                    case 4:
                        if (m_Line != null)
                            m_Line.SetActive(false);
                        CloseFlowButton(1);
                        CloseFlowButton(1);
                        CloseFlowButton(1);
                        break;
                }
                isFirst = false;
            }
            UpdateStudyMenus();
            StartUIEffect();
        }


        /// <summary>
        /// Deactivates the button, then removes it from the list, which shifts later indexes down
        /// by one. The index must be below the current count.
        /// </summary>
        private void CloseFlowButton(int index)//index 后面的关闭
        {
            m_StudyMenus[index].gameObject.SetActive(false);
            m_StudyMenus.Remove(m_StudyMenus[index]);
        }

        private void OnTransferExitHandler(ref INotice param)
        {

            // In mask mode closing is deferred to TransferComplete; otherwise the widget closes at
            // once.
            if (isMask)
            {
                MaskShow();
                return;
            }

            Close();
        }

        /// <summary>
        /// With three buttons and m_CurStep 1, button 0 is Normal, button 1 is Activate and becomes
        /// mCurrentButton, and button 2 is UnActivate. If m_CurStep is not below the count, no
        /// button is activated and mCurrentButton keeps its old value.
        /// </summary>
        private void UpdateStudyMenus()
        {
            for (int i = 0, max = m_StudyMenus.Count; i < max; i++)
            {
                if (i == m_CurStep)
                {
                    mCurrentButton = m_StudyMenus[i];
                    m_StudyMenus[i].buttonState = ButtonState.Activate;
                }
                else if (i < m_CurStep)
                {
                    m_StudyMenus[i].buttonState = ButtonState.Normal;

                }
                else if (i > m_CurStep)
                {
                    m_StudyMenus[i].buttonState = ButtonState.UnActivate;
                }
            }
        }
        public void CurrentButtonAnim()
        {
            if (mCurrentButton != null)
            {
                // A zero-duration tween snaps the rotation back to zero before the spin, so
                // repeated calls start from the same angle.
                mCurrentButton.transform.DORotate(new Vector3(0, 0, 0), 0, RotateMode.FastBeyond360);

                // Spins a full turn over 0.93 s with OutQuad, then scales to 1.2 over 1 s along
                // buttonScaleCurve, and only then calls GetEffectComplete.
                mCurrentButton.transform.DORotate(new Vector3(0, 0, -360), 0.93f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).
                  OnComplete(() =>
                  {
                      mCurrentButton.transform.DOScale(1.2f, 1).SetEase(buttonScaleCurve).OnComplete(GetEffectComplete);// 抖动

                  });
            }

        }

        private void StartUIEffect()
        {
            // Together with the line tween and effect, this restarts the entry animation each time
            // the widget opens.
            m_BrickTransferBg.StartTransfer(0, null, 1, 5);
            // Grows the line to full scale over 0.65 s after a 0.2 s delay.
            m_Line.transform.DOScale(1, 0.65f).SetDelay(0.2f);// 延迟0.2秒出现
            m_UIComp.StartEffect();

            // 设置最前端
            transform.SetSiblingIndex(transform.parent.childCount - 1);
        }
        private void OnStudyMenuClick(int indexData)
        {
            // Stops when CheckAndPromptDisconnect returns true, before anything is hidden or sent.
            if (NetDistributer.CheckAndPromptDisconnect())
            {
                Debug.Log("没有网络连接");
                return;
            }
            HideAllTopicsUI();
            if (isCurrectEffectComplete)
            {
                mNoticeMgr.SendNotice(Consts.NOTICE_STUDY_WAY_NEXT);
                transferBg.SetActive(true);

                //等待垫片播放完成
                m_FramesTimer = new FramesTimer(m_MenuWorkUpTime);
                // Signals the exit once, after the timer's m_MenuWorkUpTime wait.
                m_FramesTimer.Start(() =>
                {
                    /*主题退场信号开始*/
                    mTransfer.NotifyTransferExit();

                }, null, 1);
            }
        }

        private void HideAllTopicsUI()
        {
            "SetTopicsVisible".Var<bool>(false).VarEnd<INotice>();
        }

        /// <summary>
        /// TransferComplete is registered before this widget is sent to the mask flow, so an end
        /// notice raised by that send is still caught. The pooled notice goes back to Pooling right
        /// after sending.
        /// </summary>
        private void MaskShow()
        {
            NoticeManager.Instance.Register(Consts.NOTICE_MASK_TRANSFER_END, TransferComplete);
            CommonValueNotice<IView> temp = Pooling<CommonValueNotice<IView>>.From(null);
            temp.SetValue(this);
            temp.Send(Consts.NOTICE_ADD_READY_SHOW_UI_FROM_MASK, true);
            Pooling<CommonValueNotice<IView>>.To(temp, null);
        }

        private void TransferComplete(ref INotice param)
        {
            // Unregisters first, so each MaskShow leads to exactly one close and handlers do not
            // stack across runs.
            NoticeManager.Instance.Unregister(Consts.NOTICE_MASK_TRANSFER_END, TransferComplete);
            Close();
        }

        /// <summary>
        /// Public end point of CurrentButtonAnim's tween chain: it enables menu clicks and tells
        /// mTransfer the transition is on top.
        /// </summary>
        public void GetEffectComplete()
        {
            isCurrectEffectComplete = true;
            /*主题开场通知*/
            mTransfer.NotifyTransferOnTop();
        }
    }


    /// <summary>
    /// Open argument for TransferStudyTitleWidget, loaded from the bundle built from
    /// "ui_transfer_page". Revert is empty, so a pooled instance keeps its previous property values
    /// until the caller sets them again.
    /// </summary>
    public class TransferViewProcessUnitUIArg : IUIEventArg, IPoolItem
    {
        public const int TRANSFER_MASK_OUT = 1;

        /// <summary>
        /// Fixed name; the setter discards the value.
        /// </summary>
        public string UIName { get => "TransferStudyTitleWidget"; set => _ = value; }
        public string UIABName { get => Consts.GetUIABName("ui_transfer_page", true); set => _ = value; }
        public System.Action<INotice> LoadedCallBack { get; set; }

        public void Clean()
        {
            Pooling<TransferViewProcessUnitUIArg>.To(this, null);
        }
        public void Revert()
        {
        }

        #region Properties

        public string UINameOverride { get; set; }
        public int TransferType { get; set; } //转场类型
        public int CurStep { get; set; } //小主题步骤
        public bool IsMask { get; set; }
        public int Level { get; set; }
        #endregion
    }

}
