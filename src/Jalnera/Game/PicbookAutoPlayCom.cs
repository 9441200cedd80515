/*
 * Drives the automatic picture-book slideshow. A notice carrying the page list opens the panel and
 * slides in each page. The page's story clip, caption clip and optional ending clip then play on
 * staggered timers, and a stop timer slides the page out to the left so the next one loads.
 * Single-finger swipes, polled every update through CheckTouch, jump forward or back and restart
 * that timing chain. misAutoPlay, canSlider, indexInList and the timer fields are shared by all
 * these callbacks; most of them check misAutoPlay first, so a stopped slideshow resets the page
 * instead of going on.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// Uses the page panel, caption text, stop timer and panel fields inherited from PicbookBase
    /// together with the timers declared below.
    /// </summary>
    public class PicbookAutoPlayCom : PicbookBase
    {
        #region 组件
        //绘本播放音频
        [SerializeField]
        AudioSource m_AudioSource = null;
        //绘本背景音频
        [SerializeField]
        AudioSource m_BgAudioSource = null;
        //绘本背景音频数组
        [SerializeField]
        AudioClip[] m_BgAudioClipArr = null;
        //音频开关
        [SerializeField]
        Button m_BgAudioBtn = null;
        //绘本效果
        [SerializeField]
        UIEffectGroup m_Effects = null;
        //绘本进出动画时间
        [SerializeField, Range(0.1f, 2.0f), Header("绘本进出时间")]
        float m_PicInOutTime = 1.0f;
        //底部文字单词动画时间
        [SerializeField, Range(0.1f, 1.0f), Header("底部单词等待时间")]
        float m_TxtEffDelayTime = 0.5f;
        //文字单词动画时间
        [Header("底部单词动画时间")]
        float m_TxtEffTime = 0.5f;
        //文字单词悬停时间
        [SerializeField, Range(1.0f, 4.0f), Header("底部单词悬停时间")]
        float m_BottomShowtime = 2.8f;
        //文字单词显示时间
        [SerializeField, Range(0.0f, 4.0f), Header("自动播放单词显示时间")]
        float m_TxtShowTime = 2.8f;
        //文字单词颜色
        [SerializeField, Header("文字起始颜色")]
        Color m_OriginColor = new Color(1, 1, 1, 0);
        /// <summary>
        /// Colour the caption fades to while shown; m_OriginColor, transparent by default, is the
        /// colour it fades back to and is reset to.
        /// </summary>
        [SerializeField, Header("文字显示颜色")]
        Color m_TargetColor = new Color(0, 0, 0, 1);
        #endregion

        #region 动画轮播相关
        //单次滑动判定
        private bool canSlider = true;
        //背景音乐开关
        private bool IsPlayBg = true;
        //滑动判定时间间隔
        public float offsetTime = 0.01f;
        //计时器
        public FramesTimer mPicTimer;
        //单词计时器
        private FramesTimer mTxtTimer;
        //音频延时计时器
        private FramesTimer mStoyVoiceTimer;
        //绘本音频计时器
        private FramesTimer mVoicePlayTimer;
        //结尾音频计时器
        private FramesTimer mEndVoicePlayTimer;
        //页面是否在自动播放中
        public bool misAutoPlay;
        //2张随机初始播放绘本页
        private int indexInList = 2;
        //是否在播放泡泡等待右移
        private bool isWaitingState;
        //start pos
        private Vector2 lastPos;
        //current pos, displacement is lastpos - currentpos
        private Vector2 currentPos;
        //判断当前是否正在滑动左右
        enum slideVector
        {
            /// <summary>
            /// nullVector is the resting value; CheckTouch records left or right before it hands a
            /// swipe to a page-change handler.
            /// </summary>
            nullVector = 0,
            left,
            right,
        }
        private slideVector currentVector;
        //滑动计时
        private float timer;
        #endregion

        #region fields
        //绘本数据
        private List<PicbookModuleData> bookList;
        //当前绘本数据单元
        private PicbookModuleData curPicbookUnit;
        //绘本系数
        private int bookIndex;
        //音频后延迟 单位秒
        private float bgVolume = 0.5f;
        /// <summary>
        /// Seconds from a page settling to its story clip starting; PlayBookStoryAudio also adds it
        /// into the caption and stop delays.
        /// </summary>
        private float newPageDelay = 2.0f;
        /// <summary>
        /// Extra wait after the caption clip before a non-final page slides out.
        /// </summary>
        private float endPageDelay = 1.5f;
        /// <summary>
        /// On the final page this is both the gap before the ending clip and the duration of the
        /// background fade-out.
        /// </summary>
        private float EndVideoDelay = 3f;
        /// <summary>
        /// Extra hold on the final page after the ending clip, added to the stop time.
        /// </summary>
        private float EndVideoWait = 1.5f;
        #endregion

        #region 消息监听
        public void RegisterItemNotice()
        {
            // A PICBOOK_AUTOPLAY notice starts the slideshow through OnClickAutoPlay.
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_PICBOOK_AUTOPLAY, OnClickAutoPlay);
        }

        public void UnRegisterItemNotice()
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_AUTOPLAY, OnClickAutoPlay);
        }

        #endregion

        #region Unity
        protected override void Awake()
        {
            base.Awake();
            // Effects are initialised here so OpenUI and ToMainPanel can start the enter and exit
            // effects.
            m_Effects.Init();
            m_BgAudioBtn.onClick.AddListener(BgAudioController);
        }

        // 打开时候回调
        public override void OpenUI()
        {
            base.OpenUI();

            if (m_Effects != null)
            {
                m_Effects.StartEffect("AutoPanelEnter");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the listener here as well, even when UnRegisterItemNotice was never called.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_AUTOPLAY, OnClickAutoPlay);

            if (m_Effects != null)
            {
                m_Effects.Clean();
                m_Effects = null;
            }

            // All five timers are reclaimed and dropped, together with the page data.
            Utils.Reclaim(mPicTimer);
            mPicTimer = null;
            Utils.Reclaim(mTxtTimer);
            mTxtTimer = null;
            Utils.Reclaim(mStoyVoiceTimer);
            mStoyVoiceTimer = null;
            Utils.Reclaim(mVoicePlayTimer);
            mVoicePlayTimer = null;
            Utils.Reclaim(mEndVoicePlayTimer);
            mEndVoicePlayTimer = null;
            curPicbookUnit = null;
            bookList = null;
        }
        #endregion

        #region 自动轮播相关
        //重设 隐藏
        public void ResetItem()
        {
            // ResetAutoPlay stops timers and hides the panel first; ToMainPanel then resets the
            // page indices and sends the exit notice.
            ResetAutoPlay();
            ToMainPanel();
            ResetIsPause();
            m_Panel.SetActive(false);
        }

        public void OnClickAutoPlay(ref INotice param)
        {
            //播放按关流程
            var msg = param as CommonValueNotice<List<PicbookModuleData>>;
            // The list is read before the notice object is handed back to its pool.
            bookList = msg.Value;
            Pooling<CommonValueNotice<List<PicbookModuleData>>>.To(msg, null);
            OpenUI();
            // CheckTouch runs on every update from here until ToMainPanel removes it.
            Singletons<GameUpdater>.Instance.Add(CheckTouch);
            // isAutoPlay is cleared around Renege and set again afterwards; RenegeShowText also
            // clears misAutoPlay, so misAutoPlay can only be set after it.
            m_PicPanelCom.isAutoPlay = false;
            RenegeShowText();
            m_PicPanelCom.Renege();
            m_PicPanelCom.isAutoPlay = true;
            misAutoPlay = true;
            isWaitingState = false;
            if (bookList != null)
            {
                // The first two list entries are never shown as pages and are not counted. A list
                // of 7 gives mResCount 5 and shows entries 2 to 6, labelled 1/5 to 5/5.
                mResCount = bookList.Count - 2;
                curPicbookUnit = bookList[indexInList];
                // bookIndex is 0 after ToMainPanel, so the first page gets index 1.
                bookIndex++;
                curPicbookUnit.index = bookIndex;
                m_TextContent.SetActive(false);
                m_ConnectHitCard.text = curPicbookUnit.cardContent;
                m_ConnectHitCard.color = Color.white;
            }
            if (misAutoPlay)
            {
                // OnOriginFinish starts the audio chain once the original-art stage ends, and
                // RenegeShowText is passed as the caption reset.
                m_PicPanelCom.PlayOriginPicbook(curPicbookUnit, mResCount, OnOriginFinish, RenegeShowText);
            }
            else
            {
                m_PicPanelCom.Renege();
                RenegeShowText();
                mResCount = 0;
            }
        }

        //原画阶段结束回调
        private void OnOriginFinish()
        {
            // If auto play was stopped during the original-art stage, the page and panel are reset
            // instead of starting audio.
            if (misAutoPlay)
            {
                if (m_BgAudioSource != null)
                {
                    PlayBgAudio();
                }
                canSlider = true;
                // PlayBookStoryAudio must run first. It recomputes m_TxtEffDelayTime, used by the
                // caption timer on the next line, and m_PicStopTime, used by ReadyToPlayNext.
                PlayBookStoryAudio();
                // With a 3 s story clip, m_TxtEffDelayTime becomes 5; with m_TxtEffTime 0.5, the
                // caption clip starts 5.6 s after this point.
                mVoicePlayTimer = new FramesTimer(m_TxtEffDelayTime + m_TxtEffTime + 0.1f, 1, false);
                mVoicePlayTimer.Start(PlayBookAudio, null, 1.0f);
                ReadyToPlayNext();
            }
            else
            {
                m_PicPanelCom.Renege();
                ResetAutoPlay();
                ToMainPanel();
            }
        }

        private void PlayBgAudio()
        {
            // Random.Range with int arguments excludes the upper bound, so rand is always a valid
            // index.
            var rand = UnityEngine.Random.Range(0, m_BgAudioClipArr.Length);
            m_BgAudioSource.clip = m_BgAudioClipArr[rand];
            // The toggle state is applied to every new clip, so a muted player stays muted.
            if (IsPlayBg)
            {
                m_BgAudioSource.volume = bgVolume;
            }
            else
            {
                m_BgAudioSource.volume = 0;
            }
            m_BgAudioSource.Play();
        }

        private void BgAudioController()
        {
            // Mutes by volume only: the clip keeps playing, and the button sprite is swapped to
            // show the new state.
            if (IsPlayBg)
            {
                m_BgAudioSource.volume = 0;
                m_BgAudioBtn.image.sprite = Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(Consts.GetUIABName("ui_picturebook_page"), "pb_bg_nbofang");
                IsPlayBg = false;
            }
            else
            {
                m_BgAudioSource.volume = bgVolume;
                m_BgAudioBtn.image.sprite = Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(Consts.GetUIABName("ui_picturebook_page"), "pb_bg_bofang");
                IsPlayBg = true;
            }
        }

        //底部文字动画
        private void ShowPictext()
        {
            // The fade-in and the hold timer start together. With m_TxtEffTime 0.5 and
            // m_BottomShowtime 2.8, the fade-out begins 2.8 s after the fade-in starts and ends at
            // 3.3 s.
            SetColor(m_TargetColor, m_TxtEffTime);
            SetSingleWordHit();
        }

        //设置文字颜色动画
        private void SetColor(Color color, float _dua)
        {
            // Tweens the caption colour with DOTween; RenegeShowText and ResngeShowTextNoMis stop
            // these tweens with DOKill.
            DOTween.To(() => m_ConnectHitCard.color,
                      x => m_ConnectHitCard.color = x,
                      color, _dua).OnComplete(OnSetColorFinish);
        }

        //设置文字颜色动画结束回调
        private void OnSetColorFinish()
        {
            // If auto play stopped while the caption was fading, the caption is forced back to its
            // start state.
            if (!misAutoPlay)
            {
                RenegeShowText();
            }
        }

        //单词出现悬停时间
        private void SetSingleWordHit()
        {
            // A new timer is assigned on every call; RenegeShowText and ResetAllTimer reclaim it.
            mTxtTimer = new FramesTimer(m_BottomShowtime, 1, false);
            mTxtTimer.Start(OnTxtTimeFinish,null,1.0f);
        }

        //单词出现悬停时间结束
        private void OnTxtTimeFinish()
        {
            SetColor(m_OriginColor, m_TxtEffTime);
        }

        //重置文字动画
        private void RenegeShowText()
        {
            // Besides resetting the caption, this clears misAutoPlay, so calling it ends auto
            // play; ResngeShowTextNoMis resets only the caption.
            Utils.Reclaim(mTxtTimer);
            misAutoPlay = false;
            m_ConnectHitCard.DOKill(false);
            m_ConnectHitCard.color = m_OriginColor;
        }

        private void ResngeShowTextNoMis()
        {
            // Same caption reset as RenegeShowText but leaves misAutoPlay alone, so a swipe can
            // reset the caption while the slideshow continues.
            Utils.Reclaim(mTxtTimer);
            m_ConnectHitCard.DOKill(false);
            m_ConnectHitCard.color = m_OriginColor;
        }

        //回主界面
        private void ToMainPanel()
        {
            // Swipes are blocked first, so CheckTouch cannot start a page change while the state
            // is being reset.
            canSlider = false;
            ResetAllTimer();
            m_PicPanelCom.isAutoPlay = false;
            misAutoPlay = false;
            m_TextContent.SetActive(true);
            RenegeShowText();
            m_PicPanelCom.Renege();
            curPicbookUnit = null;
            // Index 2 and bookIndex 0 are the values OnClickAutoPlay expects for the next run.
            indexInList = 2;
            bookIndex = 0;
            Singletons<GameUpdater>.Instance.Remove(CheckTouch);
            m_Effects.StartEffect("AutoPanelExit");
            Time.timeScale = 1.0f;
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_GAME_PICBOOK_EXIT);
        }

        //当前绘本向左离开
        public void BookExitToLeft()
        {
            // Swipes stay blocked until the next page finishes entering; when the move completes,
            // OnBookToLeftFinish loads the next entry.
            canSlider = false;
            m_PicPanelCom.m_picBook.transform.DOMoveX(-40, m_PicInOutTime).OnComplete(OnBookToLeftFinish);
        }

        //当前绘本向右离开
        public void BookExitToRight()
        {
            canSlider = false;
            Image book = m_PicPanelCom.m_picBook;
            //第一页时不滑动
            if (indexInList == 2)
            {
                // There is no earlier page here, so a right swipe stops the tween, caption and
                // stop timer and leaves the slideshow.
                m_PicPanelCom.m_picBook.DOKill(false);
                RenegeShowText();
                Utils.Reclaim(mPicStopTimer);
                m_PicPanelCom.SetPicToStart();
                ResetAutoPlay();
                ToMainPanel();
            }
            else
            {
                book.transform.DOMoveX(40f, m_PicInOutTime).OnComplete(OnBookToRightFinish);
            }
        }
        //绘本向左离开结束回调
        private void OnBookToLeftFinish()
        {
            // Stops the current clip and reclaims the old page's timers before the page data
            // changes.
            m_AudioSource.Stop();
            ResetAllTimer();
            Image img = m_PicPanelCom.m_picBook;
            Text content = m_PicPanelCom.m_CardContent;
            Text indexCurpic = m_PicPanelCom.m_CardIndex;
            if (!misAutoPlay)
            {
                m_PicPanelCom.Renege();
                RenegeShowText();
            }
            else
            {
                if (curPicbookUnit != null)
                {
                    // Past the last entry the slideshow ends. Otherwise the next entry's image,
                    // text and counter are loaded, so 3/5 becomes 4/5.
                    indexInList++;
                    if (indexInList >= bookList.Count)
                    {
                        //原画结束，回到音频播放界面
                        ResetAutoPlay();
                        ToMainPanel();
                    }
                    else
                    {
                        curPicbookUnit = bookList[indexInList];
                        img.sprite = curPicbookUnit.cardImg;
                        content.text = curPicbookUnit.cardContent;
                        m_ConnectHitCard.text = curPicbookUnit.cardContent;
                        m_ConnectHitCard.color = Color.white;
                        bookIndex++;
                        curPicbookUnit.index = bookIndex;
                        indexCurpic.text = curPicbookUnit.index + "/" + mResCount;
                    }
                }
                // Also reached after ToMainPanel; OnBookEnterFinish then sees misAutoPlay false
                // and resets instead of scheduling audio.
                m_PicPanelCom.SetPicToStart();
                BookEnter();
            }
        }

        //绘本向右离开结束回调
        private void OnBookToRightFinish()
        {
            // Same clean-up as the left path: the clip and timers of the page being left are
            // stopped first.
            m_AudioSource.Stop();
            ResetAllTimer();
            Image img = m_PicPanelCom.m_picBook;
            Text content = m_PicPanelCom.m_CardContent;
            Text indexCurpic = m_PicPanelCom.m_CardIndex;
            if (!misAutoPlay)
            {
                //滑动时自动播放切断，播放手动动画
                m_PicPanelCom.Renege();
                RenegeShowText();
                return;
            }
            // Steps back one entry. indexInList stays at 2 or above, because BookExitToRight
            // leaves the slideshow on the first page instead of coming here.
            if (curPicbookUnit != null)
            {
                indexInList--;
                if (indexInList >= 2)
                {
                    curPicbookUnit = bookList[indexInList];
                    img.sprite = curPicbookUnit.cardImg;
                    content.text = curPicbookUnit.cardContent;
                    m_ConnectHitCard.text = curPicbookUnit.cardContent;
                    m_ConnectHitCard.color = Color.white;
                    bookIndex--;
                    curPicbookUnit.index = bookIndex;
                    indexCurpic.text = curPicbookUnit.index + "/" + mResCount;
                }
            }
            // Uses SetPicToEnd where the left path uses SetPicToStart, before BookEnter moves the
            // book back to the centre.
            m_PicPanelCom.SetPicToEnd();
            BookEnter();
        }

        //绘本音频1，背景音
        private void PlayBookStoryAudio()
        {
            // With no current page nothing is scheduled, and the previous delays are kept.
            if (curPicbookUnit == null)
            {
                return;
            }
            // The story clip starts newPageDelay seconds after the page settles; a missing
            // bgAudioClip counts as zero length below.
            mStoyVoiceTimer = new FramesTimer(newPageDelay, 1, false);
            mStoyVoiceTimer.Start(DelayPlayStoryAudio, null, 1.0f);
            //等待背景音频播放完成
            m_TxtEffDelayTime = (curPicbookUnit.bgAudioClip == null ? 0 : curPicbookUnit.bgAudioClip.length) + newPageDelay;
            //等待字幕音频播放完成
            if (curPicbookUnit.audioClip != null)
            {
                // Example: a 3 s story clip gives m_TxtEffDelayTime 5. A 4 s caption clip on a
                // non-final page gives 5 + 4 + 1.5 = 10.5, plus m_TxtEffTime 0.5, so the page
                // leaves after 11 s.
                if (curPicbookUnit.IsEnd)
                {
                    m_PicStopTime = m_TxtEffDelayTime + curPicbookUnit.audioClip.length;
                }
                else
                {
                    m_PicStopTime = m_TxtEffDelayTime + curPicbookUnit.audioClip.length + endPageDelay;
                }
            }
            else
            {
                m_PicStopTime = m_TxtEffDelayTime;
            }
            m_PicStopTime += m_TxtEffTime;
            // The final page skips endPageDelay but adds the ending clip and both end delays. With
            // a 2 s ending clip the example becomes 5 + 4 + 0.5 + 2 + 3 + 1.5 = 16 s.
            if (curPicbookUnit.IsEnd)
            {
                m_PicStopTime = m_PicStopTime + curPicbookUnit.endAudioClip.length + EndVideoDelay + EndVideoWait;
            }
        }

        //播放故事音频
        private void DelayPlayStoryAudio()
        {
            if (curPicbookUnit != null)
            {
                // A clip still playing on the shared source is stopped so the story clip replaces
                // it.
                if (curPicbookUnit.bgAudioClip != null && m_AudioSource != null)
                {
                    if (m_AudioSource.isPlaying)
                    {
                        m_AudioSource.Stop();
                    }
                    m_AudioSource.clip = curPicbookUnit.bgAudioClip;
                    m_AudioSource.Play();

                }
            }
        }

        //绘本音频2，字幕音
        private void PlayBookAudio()
        {
            if (curPicbookUnit == null)
            {
                return;
            }
            // A contentType of 0 or a missing caption clip skips both the caption animation and
            // the clip.
            if (curPicbookUnit.contentType != 0 && curPicbookUnit.audioClip != null && m_AudioSource != null)
            {
                ShowPictext();
                if (m_AudioSource.isPlaying)
                {
                    m_AudioSource.Stop();
                }
                m_AudioSource.clip = curPicbookUnit.audioClip;
                m_AudioSource.Play();
            }
            if (curPicbookUnit.IsEnd)
            {
                // Counted from this call: the ending clip starts EndVideoDelay after the caption
                // clip's length, which is 7 s for a 4 s caption.
                mEndVoicePlayTimer = new FramesTimer(EndVideoDelay + (curPicbookUnit.audioClip == null ? 0 : curPicbookUnit.audioClip.length), 1, false);//前/后音频时间
                mEndVoicePlayTimer.Start(PlayEndAudio, null, 1.0f);
            }
        }

        //播放结尾音频
        private void PlayEndAudio()
        {
            if (curPicbookUnit == null)
            {
                return;
            }
            if (curPicbookUnit.endAudioClip != null && m_AudioSource != null)
            {
                if (m_AudioSource.isPlaying)
                {
                    m_AudioSource.Stop();
                }
                m_AudioSource.clip = curPicbookUnit.endAudioClip;
                m_AudioSource.Play();
                // Once the ending clip's length has passed, StopBgAudio fades the background out.
                UIUtils.TimerCount(curPicbookUnit.endAudioClip.length, StopBgAudio);
            }
        }

        //绘本播放结尾时关闭背景音频
        private void StopBgAudio()
        {
            // The volume is not restored here; PlayBgAudio sets it again when a new clip starts.
            m_BgAudioSource.DOFade(0, EndVideoDelay);
        }

        //绘本缓动入场动画
        public void BookEnter()
        {
            Image book = m_PicPanelCom.m_picBook;
            // The target x is read from the centre marker on every entry.
            float pos = m_PicPanelCom.m_CenterPos.anchoredPosition.x;
            book.transform.DOMoveX(pos, m_PicInOutTime).OnComplete(OnBookEnterFinish);
        }

        //绘本缓动入场动画结束回调
        private void OnBookEnterFinish()
        {
            // If auto play stopped during the entry, the timers, tween, page and caption are reset
            // and nothing new is scheduled.
            if (!misAutoPlay)
            {
                ResetAllTimer();
                m_PicPanelCom.m_picBook.DOKill(false);
                m_PicPanelCom.Renege();
                RenegeShowText();
            }
            else
            {
                // Cleared so the next swipe gesture is handled. Swipes are reopened later through
                // CallLater and SetSliding rather than directly here.
                currentVector = slideVector.nullVector;
                PlayBookStoryAudio();
                mVoicePlayTimer = new FramesTimer(m_TxtEffDelayTime + m_TxtEffTime + 0.1f, 1, false);
                mVoicePlayTimer.Start(PlayBookAudio, null, 1.0f);
                ReadyToPlayNext();
                Singletons<GameUpdater>.Instance.CallLater(SetSliding);
            }
        }

        /// <summary>
        /// The int argument matches GameUpdater's callback form and is not used.
        /// </summary>
        private void SetSliding(int obj)
        {
            canSlider = true;
        }

        /// <summary>
        /// 重置计时器
        /// </summary>
        private void ResetAllTimer()
        {
            // mTxtTimer is included, so this also cancels a pending caption fade-out.
            Utils.Reclaim(mPicStopTimer);
            Utils.Reclaim(mTxtTimer);
            Utils.Reclaim(mVoicePlayTimer);
            Utils.Reclaim(mEndVoicePlayTimer);
            Utils.Reclaim(mStoyVoiceTimer);
        }

        //单页音频播放完成后进入等待阶段,到达时间后从右往左推进
        private void ReadyToPlayNext()
        {
            // Tweens on the book are killed before the stop timer is created.
            m_PicPanelCom.m_picBook.DOKill(false);
            Utils.Reclaim(mPicStopTimer);
            // m_PicStopTime must already hold the value from PlayBookStoryAudio; when the timer
            // ends, BookExitToLeft advances to the next entry.
            mPicStopTimer = new FramesTimer(m_PicStopTime,1,false); 
            isWaitingState = true;
            // If auto play was stopped, the entry handler's reset path runs and swipes stay off.
            if (!misAutoPlay)
            {
                OnBookEnterFinish();
                m_PicPanelCom.Renege();
                RenegeShowText();
                canSlider = false;
            }
            else
            {
                mPicStopTimer.Start(BookExitToLeft,null,1.0f);
            }
        }

        /// <summary>
        /// 重置绘本到开始状态
        /// </summary>
        private void ResetAutoPlay()
        {
            // Clears the flags and timers before Renege and the caption reset, then hides the
            // panel.
            canSlider = false;
            misAutoPlay = false;
            ResetAllTimer();
            m_PicPanelCom.Renege();
            RenegeShowText();
            m_Panel.SetActive(false);
            // Puts the three panels back at fixed anchored positions.
            m_Panel_left.anchoredPosition = new Vector2(171, -11);
            m_Panel_right.anchoredPosition = new Vector2(-227, -375);
            m_Panel_bottom.anchoredPosition = Vector3.up * 27;
        }

        //向左滑动直接跳至下一页
        private void UpdateBookDataInleft()
        {
            // Forward swipe. It clears the current page's timers and caption, fades the caption
            // back and slides the page out left, which loads the next entry just as the stop timer
            // does.
            ResetAllTimer();
            isWaitingState = false;
            currentVector = slideVector.nullVector;
            ResngeShowTextNoMis();
            SetColor(m_OriginColor, m_TxtEffTime);
            if (!misAutoPlay)
            {
                m_PicPanelCom.Renege();
                RenegeShowText();
                canSlider = false;
            }
            BookExitToLeft();
        }

        //向右滑动直接跳至上一页
        private void UpdateBookDataInRight()
        {
            // Backward swipe; unlike the forward one, it leaves isWaitingState as it is.
            ResetAllTimer();
            currentVector = slideVector.nullVector;
            ResngeShowTextNoMis();
            SetColor(m_OriginColor, m_TxtEffTime);
            if (!misAutoPlay)
            {
                m_PicPanelCom.Renege();
                RenegeShowText();
                canSlider = false;
            }
            BookExitToRight();
        }

        private void CheckTouch(int frame)
        {
            // Swipes are ignored while a page is moving or while the slideshow is not running.
            if (!canSlider)
            {
                return;
            }
            // Only single-finger touches are read.
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    lastPos = Input.touches[0].position;
                    currentPos = Input.touches[0].position;
                    timer = 0;
                }
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    currentPos = Input.touches[0].position;
                    timer += Time.deltaTime;
                    // Positions are compared once timer exceeds offsetTime, and lastPos then moves
                    // to currentPos. So the 120 px must be covered between two samples, not over
                    // the whole drag: moving from x 500 to 360 gives -140, a left swipe.
                    if (timer > offsetTime)
                    {
                        //向左右滑动
                        if (currentPos.x - lastPos.x < -120)
                        {
                            //如果当前已是滑向左，不再处理
                            if (currentVector == slideVector.left && currentVector != slideVector.right)
                            {
                                return;
                            }
                            currentVector = slideVector.left;
                            if (canSlider)
                            {
                                // canSlider is cleared before the handler so the same drag cannot
                                // trigger a second page change.
                                canSlider = false;
                                UpdateBookDataInleft();
                            }
                        }
                        if (currentPos.x - lastPos.x > 120)
                        {
                            //如果当前已是滑向右，不再处理
                            if (currentVector == slideVector.right && currentVector != slideVector.left)
                            {
                                return;
                            }
                            currentVector = slideVector.right;
                            if (canSlider)
                            {
                                canSlider = false;
                                UpdateBookDataInRight();
                            }
                        }
                        lastPos = currentPos;
                        timer = 0;
                    }
                }
                //触碰被取消时重置滑动方向
                if (Input.touches[0].phase == TouchPhase.Canceled)
                {
                    // A cancelled touch clears the recorded direction so the next drag is handled.
                    currentVector = slideVector.nullVector;
                }
            }
        }
        #endregion

    }
}
