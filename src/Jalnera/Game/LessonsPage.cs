/*
 * Drives the lessons page. On open it fills the level list, then selects the learned level and
 * asks the server for that level's course progress. The progress notice is subscribed for each
 * request and removed when it arrives, so each answer rebuilds the list once, for the level in
 * mLevel at that moment. While open, the page also closes on request and records a login that
 * happens in the meantime. ShownLevel changes from 0 to the listed level only when the slider
 * control reports that the lesson list has come in.
 */
using System.Collections.Generic;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程页：级别列表与课程列表（LessonSliderCtrlComponent）加课程介绍标签（LessonsDecsWidget）。
    /// 打开时列出级别（课程容器按级别设置建出），再列出所学级别的课程及其进度；点一个级别，向服务器取该级别的
    /// 课程进度（通知 3209 到达）后换成该级别的课程。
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

        /// <summary>
        /// 课程列表已进场的级别，0：还没有
        /// </summary>
        public int ShownLevel { get; private set; }

        /// <summary>
        /// Level clicked last; read when the progress arrives.
        /// </summary>
        private int mLevel;
        /// <summary>
        /// Level whose lessons are in the list; 0 until the first list is built.
        /// </summary>
        private int mListLevel;

        protected override void Init()
        {
            base.Init();
            if (m_DecsWidget != null)
            {
                m_DecsWidget.Init(this);
            }
            // These two notices stay subscribed for the page's whole life; the progress notice is
            // added on each level click instead.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_LESSONS_PAGE, OnCloseRequested);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginStatuChanged);
        }

        protected override void Purge()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_LESSONS_PAGE, OnCloseRequested);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGIN_SUCCEED, OnLoginStatuChanged);
            // Also removed here in case the page is purged while a progress request is pending.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_COURSE_DATA_UPDATE_FINISH, OnCourseProgressData);
            base.Purge();
            m_SliderCtrl = null;
            m_DecsWidget = null;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IsOpen = true;
            // Both flags are reset on every open, before the lesson data is initialised with
            // OnLevelClick as the level-card callback.
            IsLoginedButPageOpen = false;
            "InitLessonData".Var<ClickLevelItem>(OnLevelClick).Var(true).VarEnd<INotice>("Notice", null, false);
            var levels = "UpdateLevelListData".Emit<List<IItemData>>(null, "GetListItemDataNotice", "");
            m_SliderCtrl.InitLevelData(ref levels);
            var learnd = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).LearnOverviewData;
            // Starts on the learned level, or on level 1 when there is no overview or no learned
            // level yet.
            OnLevelClick(learnd != null && learnd.LevelLearnd > 0 ? learnd.LevelLearnd : 1);
            AllowSlider();
        }

        /// <summary>
        /// 点了级别：选定级别，向服务器取它的课程进度
        /// </summary>
        private void OnLevelClick(int level)
        {
            mLevel = level;
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_LEVEL_ITEM_CLICK, false);
            // Subscribed before the request is sent, so the page is already listening when the
            // answer comes.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_COURSE_DATA_UPDATE_FINISH, OnCourseProgressData);
            IOCExtensions.Emit<int>("SetLessonChooseLevel", level, "GetIntNotice", "");
            IOCExtensions.Appoints<INetGameNotice>("GetLessonCourseDataFromServer", "");
        }

        /// <summary>
        /// 课程进度到了：把进度填进该级别的课程数据，换上该级别的课程列表
        /// </summary>
        private void OnCourseProgressData(ref INotice notice)
        {
            // Removed first, so one answer leads to one list rebuild.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_COURSE_DATA_UPDATE_FINISH, OnCourseProgressData);
            "UpdateCourseProgress".Appoints<INotice>("Notice");
            // Uses mLevel at arrival time, which is the level clicked most recently.
            var lessons = "GetLessonListByLevel".Var(mLevel).VarEnd<List<IItemData>>("GetListItemDataNotice", null, true);
            // The old list is reverted only if a list was built before.
            if (mListLevel > 0)
            {
                m_SliderCtrl.RevertLessonList();
            }
            mListLevel = mLevel;
            ShownLevel = 0;
            // ShownLevel stays 0 until the slider calls back, and the lambda reads mListLevel only
            // when it runs; for level 2, ShownLevel is 0 and then becomes 2 after the callback.
            m_SliderCtrl.InitLessonsData(ref lessons, () => ShownLevel = mListLevel);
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
            // A missing slider control or list view is skipped, so the call does nothing before
            // setup or after Purge.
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
            // Ignored while the page is closed.
            if (IsOpen)
            {
                Close(this);
            }
        }

        private void OnLoginStatuChanged(ref INotice notice)
        {
            // Records a login only while the page is open; opening and closing both clear the
            // flag.
            if (IsOpen && Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                IsLoginedButPageOpen = true;
            }
        }
    }
}
