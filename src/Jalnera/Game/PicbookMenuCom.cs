/*
 * Drives the picture-book menu. InitRes fills the cover, level and word-count texts from the
 * header data, takes bookType as the current book and starts OpenUI. OpenUI plays the bounce
 * effects at once and starts three independent one-shot timers: two for effects and one that
 * fetches the book's module data. That fetch stores the list in the module callbacker and passes
 * ShowTwoBtn as its callback. A button click sets the callbacker's notice name, slides the panels
 * apart and then starts a timer; when that timer fires, the callbacker sends the module list under
 * that name. The exit notice brings the cover and panels back.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using Jalnera.Applications.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Applications;
using ECSModule;

namespace Jalnera.Game
{
    /// <summary>
    /// Serializable, so the event fields below are saved with the component and their listeners can
    /// be set in the inspector.
    /// </summary>
    [Serializable]
    public class PicbookMenuUIChangeEvent : UnityEvent
    { }

    public class PicbookMenuCom : MonoBehaviour
    {
        /// <summary>
        /// Raised by ToModulePage when the menu leaves for a module; the exit event below is raised
        /// by OnReturnMenuPage.
        /// </summary>
        [SerializeField] private PicbookMenuUIChangeEvent m_OnModulePageEvent = new PicbookMenuUIChangeEvent();
        [SerializeField] private PicbookMenuUIChangeEvent m_OnPicbookExitEvent = new PicbookMenuUIChangeEvent();
        [SerializeField] private Text bookLevel;
        [SerializeField] private Text bookWordCount;
        [SerializeField] private RectTransform m_Goback;
        [SerializeField] private PicbookMenuOpenEffectTimes m_MenuOpenEffectTimes;
        [SerializeField] private PicbookMenuBtnImageShower m_AutoPlayBtnImgShower;
        [SerializeField] private PicbookMenuBtnImageShower m_FollowReadBtnImgShower;
        [SerializeField] private PicbookMenuPageImgShower m_PicbookMenuPageImgShower;
        [SerializeField] private PicbookModuleCallbacker m_ToModuleShowerCallbacker;
        [SerializeField] private Image m_Fengmian_Logo;
        [SerializeField] private UIEffectGroup m_Effects;
        [SerializeField] private ButtonsView m_ButtonView = new ButtonsView();
        /// <summary>
        /// Holds only the latest ToModulePage timer; each click replaces this reference.
        /// </summary>
        private FramesTimer framesTimer;
        private List<FramesTimer> openTimers = new List<FramesTimer>();
        private List<Button> mButtons;
        /// <summary>
        /// Overwritten by headerdata.bookType in InitRes; picks the book's module data and numbers
        /// the analytics event names.
        /// </summary>
        private int currentIndex = 1;
        private List<PicbookModuleData> moduleDataList;
        private ITalkingDataSDK sdk;
        /// <summary>
        /// Unhooks the exit notice, disposes the button view, clears both events and reclaims the
        /// click timer and every opening timer.
        /// </summary>
        protected void OnDestroy()
        {
            RemoveNotices();

            m_ButtonView.Dispose();
            m_OnModulePageEvent.RemoveAllListeners();
            m_OnPicbookExitEvent.RemoveAllListeners();

            // Only the timer from the last button click is kept here; the opening timers from
            // OpenUI are kept in openTimers and reclaimed below.
            Utils.Reclaim(framesTimer);
            framesTimer = null;
            foreach (var openTimer in openTimers)
                Utils.Reclaim(openTimer);
            openTimers.Clear();

            // The effect group may already be gone, so it is cleaned only when present.
            m_Effects?.Clean();
            m_Effects = null;

            m_Goback = null;
            m_Fengmian_Logo = null;
            bookLevel = null;
            bookWordCount = null;
            m_OnModulePageEvent = null;
        }

        public void RemoveNotices()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GAME_PICBOOK_EXIT, OnReturnMenuPage);
        }

        public void RegisterItemNotice()
        {
            // Paired with RemoveNotices, which removes the same handler.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_PICBOOK_EXIT, OnReturnMenuPage);
        }

        /// <summary>
        /// 显示两个按钮
        /// </summary>
        private void ShowTwoBtn()
        {
            m_AutoPlayBtnImgShower.Show();
            m_FollowReadBtnImgShower.Show();
            // Passed to GetOneModuleBookData as its callback, so the buttons fade in when that
            // call invokes it, not when the menu opens.
            m_ButtonView.Init();
        }

        public void InitRes()
        {
            bookLevel.text = string.Empty;
            bookWordCount.text = string.Empty;

            PicBookHeaderdata headerdata = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).PicbookData;
            m_Fengmian_Logo.sprite = headerdata.spriteFristPage;

            // For example, bookLevel 3 gives the key "pb_words_level_3", which is localized and
            // then prefixed with the localized "words_level" text.
            var _levelTxt = $"pb_words_level_{headerdata.bookLevel}".ToLocalsLanguage();
            bookLevel.text = $"{"words_level".ToLocalsLanguage()}{_levelTxt}";
            // The word count shows the localized "words_count" text followed by the raw number,
            // for example 120.
            bookWordCount.text = $"{"words_count".ToLocalsLanguage()}{headerdata.increaseCount}";
            currentIndex = headerdata.bookType;
            sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();

            // The effect group must be initialized before OpenUI, because ActiveLeftAndRight
            // starts effects at once and the timers start more later.
            m_Effects.Init();
            OpenUI();
        }

        /// <summary>
        /// 开启UI
        /// </summary>
        public void OpenUI()
        {
            GExtension.Visible(m_Fengmian_Logo, true);
            m_PicbookMenuPageImgShower.ActiveRightPage();
            ActiveLeftAndRight();

            // The three delays come from the inspector struct, limited there to 0.2–1. The timers
            // all start together, so these values, not code order, decide which callback fires
            // first.
            float mainPanelRecome = m_MenuOpenEffectTimes.GetMainPanelRecomeTime();
            float coverRecome = m_MenuOpenEffectTimes.GetCoverRecomeTime();
            float getOneModelBookDataTime = m_MenuOpenEffectTimes.GetOneModuleBookDataTime();

            //延时回复主面板可见性
            StartOpenTimer(mainPanelRecome, SetMainPanelRecome);

            //延时显示进出按钮两朵花
            StartOpenTimer(coverRecome, SetFruitRecome);

            //延时获取绘本数据
            StartOpenTimer(getOneModelBookDataTime, OnGetOneModeuleBookData);
        }

        /// <summary>
        /// Starts a one-shot opening timer and keeps it in openTimers, so Purge reclaims it.
        /// </summary>
        private void StartOpenTimer(float delay, Action onTime)
        {
            // Each call makes a new timer, so every OpenUI adds three entries to openTimers, and
            // the list is emptied only in OnDestroy.
            var timer = new FramesTimer(delay, 1, false);
            timer.Start(onTime, null, 1);
            openTimers.Add(timer);
        }

        /// <summary>
        /// 获取到绘本数据进行回调
        /// </summary>
        private void OnGetOneModeuleBookData()
        {
            // The list goes to the callbacker so a later click has data. A click before this timer
            // fires leaves the callbacker's list null, and its Show logs an error and returns.
            moduleDataList = Singletons<PicturebookData>.Instance.GetOneModuleBookData(currentIndex, ShowTwoBtn);
            m_ToModuleShowerCallbacker.SetModuleData(moduleDataList);
        }

        private void SetMainPanelRecome()
        {
            // The effect names must match entries set up in m_Effects.
            m_Effects.StartEffect("MainPanelRecome", null);
        }

        private void SetFruitRecome()
        {
            m_Effects.StartEffect("FruitRecome", null);
        }

        private void ActiveLeftAndRight()
        {
            m_Goback.gameObject.SetActive(true);
            m_Effects.StartEffect("FruitBounce", null);

            m_Effects.StartEffect("RightBounce", null);
        }

        /// <summary>
        /// 到 详细绘本页面
        /// </summary>
        public void OnAutoBtnClick()
        {
            // The notice name chooses which module receives the list, auto-play here and
            // follow-read in OnFollowReadBtnClick.
            m_ToModuleShowerCallbacker.SetShowNoticeName(Consts.NOTICE_GAME_PICBOOK_AUTOPLAY);
            ToModulePage(m_ToModuleShowerCallbacker);
            // The book number is in the event name; with currentIndex 2 it reads "播放绘本: 第2本".
            var name = $"播放绘本: 第{currentIndex}本";
            sdk.OnEvent(name, null);
        }

        /// <summary>
        /// 到 跟读页面
        /// </summary>
        public void OnFollowReadBtnClick()
        {
            m_ToModuleShowerCallbacker.SetShowNoticeName(Consts.NOTICE_GAME_PICBOOK_FOLLOWREAD);
            ToModulePage(m_ToModuleShowerCallbacker);
            var name = $"跟读绘本: 第{currentIndex}本";
            sdk.OnEvent(name, null);
        }

        /// <summary>
        /// Raises the module-page event and slides both panels over the move duration. It then
        /// waits the callbacker's delay, after which InvokeTweenCallback sends the module list.
        /// </summary>
        private void ToModulePage(ITweenCallbackInvoker callbackInvoker)
        {
            m_OnModulePageEvent.Invoke();
            float duration = m_MenuOpenEffectTimes.GetMoveDuartionTime();
            m_PicbookMenuPageImgShower.MoveLeftAndRight(ref duration);
            // The invoker must also implement IShowPicModuleDelayTimeStyler, as
            // PicbookModuleCallbacker does; otherwise styler is null and the next line throws.
            var styler = callbackInvoker as IShowPicModuleDelayTimeStyler;
            framesTimer = new FramesTimer(styler.GetShowPicModuleDelayTime(), 1, false);
            framesTimer.Start(callbackInvoker.InvokeTweenCallback, null, 1);
        }

        /// <summary>
        /// 预留方法
        /// </summary>
        public void GoBackToOther()
        {
        }

        /// <summary>
        /// Sets both button images back to their reset colour, undoing the fade started by Show.
        /// </summary>
        public void ResetItem()
        {
            m_AutoPlayBtnImgShower.Reset();
            m_FollowReadBtnImgShower.Reset();
        }

        private void OnReturnMenuPage(ref INotice notice)
        {
            // On the exit notice the cover comes back, the panels are restored and the exit event
            // is raised.
            m_Fengmian_Logo.gameObject.SetActive(true);
            m_PicbookMenuPageImgShower.ResetPageUI();
            m_OnPicbookExitEvent.Invoke();
        }
    }
}

namespace Jalnera.Game
{
    /// <summary>
    /// InitRes reads this header: bookType picks the book, bookLevel is the suffix of the level
    /// text key, and increaseCount is shown as the word count. Dispose drops only the sprite
    /// reference.
    /// </summary>
    public class PicBookHeaderdata : IDispose
    {
        public int bookType = 1;
        public int bookLevel = 1;
        public Sprite spriteFristPage;
        public int bookPageCount;
        public int increaseCount;

        public void Dispose()
        {
            spriteFristPage = null;
        }
    }

    /// <summary>
    /// Delays for the opening sequence and the panel slide, set in the inspector and saved with
    /// PicbookMenuCom.
    /// </summary>
    [Serializable]
    public struct PicbookMenuOpenEffectTimes
    {
        [SerializeField, Range(0.2f, 1)] private float m_MainPanelRecomeTime;

        [SerializeField, Range(0.2f, 1)] private float m_CoverRecomeTime;

        [SerializeField, Range(0.2f, 1)] private float m_OneModuleBookDataTime;

        [SerializeField, Header("移出持续时间"), Range(0.3f, 1)] private float m_MoveDuartion;

        public float GetMainPanelRecomeTime()
        {
            return m_MainPanelRecomeTime;
        }

        public float GetCoverRecomeTime()
        {
            return m_CoverRecomeTime;
        }

        public float GetOneModuleBookDataTime()
        {
            return m_OneModuleBookDataTime;
        }

        public float GetMoveDuartionTime()
        {
            return m_MoveDuartion;
        }
    }

    [Serializable]
    public class PicbookMenuPageImgShower : IDispose
    {
        [SerializeField] private RectTransform m_Panel;

        [SerializeField] private RectTransform m_Panel_left;

        [SerializeField] private RectTransform m_Panel_right;

        [SerializeField] private Vector2 m_OnPicbookExitMoveScale = new Vector2(1, 0);

        /// <summary>
        /// x is the left panel's target anchored X and y is the right panel's; with the defaults
        /// -32 and 32, the panels move 32 units each, in opposite directions.
        /// </summary>
        [SerializeField, Header("面板的位移范围")] private Vector2 m_PanelMoveRange = new Vector2(-32, 32);

        public void HidePageUI()
        {
        }

        public void ActiveRightPage()
        {
            m_Panel_right.gameObject.SetActive(true);
        }

        public void MoveLeftAndRight(ref float duartion)
        {
            // DOTween moves each panel's anchored X to its end of the range over the given
            // duration; the duration is only read, not changed.
            m_Panel_left.DOAnchorPosX(m_PanelMoveRange.x, duartion);
            m_Panel_right.DOAnchorPosX(m_PanelMoveRange.y, duartion);
        }

        public void ResetPageUI()
        {
            // Reactivates the whole panel when the menu returns from a module.
            m_Panel.gameObject.SetActive(true);

            m_Panel_left.anchoredPosition = Vector3.zero * m_OnPicbookExitMoveScale.x;
            m_Panel_right.anchoredPosition = Vector3.zero * m_OnPicbookExitMoveScale.y;
        }

        public void Dispose()
        {
            m_Panel = null;
            m_Panel_left = null;
            m_Panel_right = null;
        }
    }

    [Serializable]
    public class PicbookMenuBtnImageShower : IDispose
    {
        [SerializeField] private float m_ColorBtnImageShowTime = 0.4f;

        [SerializeField] private Color m_ColorBtnImageShowTo = new Color(1, 1, 1, 1);

        /// <summary>
        /// Alpha 0 by default, so Reset hides the image and Show fades it to opaque white over
        /// m_ColorBtnImageShowTime.
        /// </summary>
        [SerializeField] private Color m_ColorBtnImageResetTo = new Color(1, 1, 1, 0);

        [SerializeField] private Image m_Target;

        public void Dispose()
        {
            m_Target = null;
        }

        public void Show()
        {
            // With no target image set, Show and Reset do nothing.
            if (m_Target != null)
            {
                m_Target.DOColor(m_ColorBtnImageShowTo, m_ColorBtnImageShowTime);
            }
        }

        public void Reset()
        {
            if (m_Target != null)
            {
                m_Target.color = m_ColorBtnImageResetTo;
            }
        }
    }

    [Serializable]
    public class PicbookModuleCallbacker : ITweenCallbackInvoker, IShowPicModuleDelayTimeStyler
    {
        /// <summary>
        /// The wait between a button click and Show, limited in the inspector to 0.1–3.
        /// </summary>
        [SerializeField, Range(0.1f, 3)] private float m_ShowPicModuleDelayTime = 0.1f;

        /// <summary>
        /// An integer notice id, set on every click before the timer starts.
        /// </summary>
        [SerializeField] private int m_ShowNoticeName;

        [SerializeField] private PicbookMenuCom m_PicbookMenuRef;

        private List<PicbookModuleData> mModuleDataList;

        /// <summary>
        /// 获取显示图片延时时间
        /// </summary>
        public float GetShowPicModuleDelayTime()
        {
            return m_ShowPicModuleDelayTime;
        }

        /// <summary>
        /// 设置显示绘本的通知名字
        /// </summary>
        public void SetShowNoticeName(int noticeName)
        {
            m_ShowNoticeName = noticeName;
        }

        public void SetModuleData(List<PicbookModuleData> value)
        {
            mModuleDataList = value;
        }

        public void Show()
        {
            // With no menu reference or no module list yet, it logs an error and leaves the menu
            // visible.
            if (m_PicbookMenuRef == null || mModuleDataList == null)
            {
                Singletons<Tester>.Instance.Log(-1, "error: ModuleShower's pic book menu ref or data list is null.");
                return;
            }

            m_PicbookMenuRef.Visible(false);
            // A pooled notice is taken, filled with the list, sent under the chosen id and
            // returned to the pool right after Send.
            var notice = Pooling<CommonValueNotice<List<PicbookModuleData>>>.From();

            notice.SetValue(mModuleDataList);

            notice.Send(m_ShowNoticeName);

            Pooling<CommonValueNotice<List<PicbookModuleData>>>.To(notice);

            Singletons<Tester>.Instance.Log(-1, "transition To Module");
        }

        /// <summary>
        /// The target of the ToModulePage timer.
        /// </summary>
        public void InvokeTweenCallback()
        {
            Show();
        }
    }
}
