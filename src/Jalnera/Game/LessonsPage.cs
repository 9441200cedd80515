using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程页：级别列表与课程列表（LessonSliderCtrlComponent）加课程介绍标签（LessonsDecsWidget）。
    /// 有别的界面盖在上面时禁止列表滑动，关掉后再允许；通知 3201 关闭本页。
    /// </summary>
    public class LessonsPage : UIPage
    {
        [SerializeField]
        private LessonSliderCtrlComponent m_SliderCtrl;
        [SerializeField]
        private LessonsDecsWidget m_DecsWidget;

        /// <summary>
        /// 本页是否打开着
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// 本页打开期间用户登录了（从本页去登录/购买，回来后应关掉本页）
        /// </summary>
        public bool IsLoginedButPageOpen { get; private set; }

        protected override void Init()
        {
            base.Init();
            if (m_DecsWidget != null)
            {
                m_DecsWidget.Init(this);
            }
            NoticeManagerExtensions.AddNotice(3201, OnCloseRequested);
            NoticeManagerExtensions.AddNotice(2012, OnLoginStatuChanged);
        }

        protected override void Purge()
        {
            NoticeManagerExtensions.RemoveNotice(3201, OnCloseRequested);
            NoticeManagerExtensions.RemoveNotice(2012, OnLoginStatuChanged);
            base.Purge();
            m_SliderCtrl = null;
            m_DecsWidget = null;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IsOpen = true;
            IsLoginedButPageOpen = false;
            AllowSlider();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            IsOpen = false;
            IsLoginedButPageOpen = false;
        }

        /// <summary>
        /// 允许级别与课程列表滑动
        /// </summary>
        public void AllowSlider()
        {
            SetSliderForbidden(false);
        }

        /// <summary>
        /// 禁止级别与课程列表滑动
        /// </summary>
        public void ForbiddenSlider()
        {
            SetSliderForbidden(true);
        }

        private void SetSliderForbidden(bool value)
        {
            if (m_SliderCtrl == null)
            {
                return;
            }
            if (m_SliderCtrl.LevelListView != null)
            {
                m_SliderCtrl.LevelListView.IsForbiddenSlide = value;
            }
            if (m_SliderCtrl.LessonsListView != null)
            {
                m_SliderCtrl.LessonsListView.IsForbiddenSlide = value;
            }
        }

        private void OnCloseRequested(ref INotice notice)
        {
            if (IsOpen)
            {
                Close(this);
            }
        }

        private void OnLoginStatuChanged(ref INotice notice)
        {
            if (IsOpen && Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                IsLoginedButPageOpen = true;
            }
        }
    }
}
