/*
 * Runs a three-page picture-book reading round. The first page loads the word card resources once;
 * each page then shows one card with its sentence and background and plays the word audio. After
 * that the round either moves on by itself (Play) or asks the child to read aloud (Read), then
 * scores the spoken text against the page sentence and awards stars. Page slides, prompts and
 * callbacks run in order through a QueueExecuter filled with SimplePictureBookDOTweenExecuter and
 * SimpleVoiceSoundExecuter units. readyParam.curCount picks the page, and readyGamePhase.StageNext
 * = -1 marks the last page, where the book closes instead of passing on. Callbacks share
 * _currentCardName, _sourceContent, m_animationQueue, framTimer and last_tweener.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using DG.Tweening;


using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Spine.Unity;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class PictureBookGameShapePhase : PickShapeClickPhase
    {
        /// <summary>
        /// Supplies cardResources for the current word; GetPictureBookRes sets WordID and WordStr
        /// before calling Init.
        /// </summary>
        public GameSourceReader_6 gameSourceReader_6_Card;
        public CardReadVoice card;
        public Transform cardPosList;

        [SerializeField] private Transform m_FirstPage;
        [SerializeField] private Transform m_ContentPage;
        /// <summary>
        /// Shows the page position as "n/3", built from m_wordIndex + 1.
        /// </summary>
        [SerializeField] private TextMesh m_PageIndex;
        /// <summary>
        /// Shows the running starCount total after each scored attempt.
        /// </summary>
        [SerializeField] private TextMesh m_StarCount;
        /// <summary>
        /// Holds the page sentence; while the "fanyi" object is held down it shows the matching
        /// fanyi entry instead.
        /// </summary>
        [SerializeField] private TextMesh m_PageContent;
        [SerializeField] private SpriteRenderer m_PageCardContent;
        [SerializeField] private GameObject m_cancelVoiceSprite;
        /// <summary>
        /// Its "_Angle" float drives the recording countdown: onStartVoice tweens it to 0 over 4.1
        /// seconds, and every stop or reset path writes 6.28 back.
        /// </summary>
        [SerializeField] private Material m_lastTimeMaterial;

        /// <summary>
        /// Spine animations shown only while recording; they loop "bolang_3" and are set back to
        /// "animation" and hidden on stop or cancel.
        /// </summary>
        [SerializeField] private SkeletonAnimation m_leftDb;
        [SerializeField] private SkeletonAnimation m_rightDb;

        [SerializeField] private GameObject m_PlayVoiceButton;
        [SerializeField] private GameObject m_AutoPlayButton;
        [SerializeField] private GameObject m_FollowReadButton;
        /// <summary>
        /// Star icons; onShowEndMask lights indices 0 to _wincount, and _wincount can reach 2, so
        /// at least three entries are needed.
        /// </summary>
        [SerializeField] private GameObject[] m_Star;
        /// <summary>
        /// Background per page, indexed by m_wordIndex (0 to 2).
        /// </summary>
        [SerializeField] private Sprite[] m_CardBackground;

        /// <summary>
        /// Current page, 0 to 2; it indexes cardResources, m_CardContent, m_CardBackground and
        /// fanyi together, so all four need an entry for every page.
        /// </summary>
        private int m_wordIndex;
        private string curPlayWord;
        private List<ReadCardResource> cardResources;
        /// <summary>
        /// One resource per distinct cardWordName; _currentCardName is the key used to fetch the
        /// word audio.
        /// </summary>
        private KeyValueList<string, ReadCardResource> curAllResList;

        /// <summary>
        /// Set only by OnClickAutoPlay and cleared by OnEndAutoPlayPictureBook and OnDestroy; it
        /// decides whether a page advances on its own or starts a recording.
        /// </summary>
        private bool m_isAutoPlayGame = false;
        private bool m_isAutoPlaySuspendGame = false;
        /// <summary>
        /// Number of curWord entries CreateCard walks; with 1 only curWord[0] is read.
        /// </summary>
        private int cardCount = 1;
        private int curRightCount = 0;
        private string _currentCardName = null;
        private string _sourceContent = string.Empty;
        /// <summary>
        /// Result level. 2 means a score of 0.6 or more, 1 means any other non-empty result, 0
        /// means an empty result, and -1 is set by PassGame in read-along mode. While it is -1 the
        /// "Right" and "PlaySelfVoice" clicks are ignored.
        /// </summary>
        private int _wincount = 0;
        /// <summary>
        /// Running star total; it starts at 20 and each scored attempt adds _wincount + 1 (1 to 3).
        /// </summary>
        private int starCount = 20;

        /// <summary>
        /// Built by GetWordIcon; the chosen resource is stored twice.
        /// </summary>
        private List<ReadCardResource> curWord;
        /// <summary>
        /// Maps each added resource to the index string passed to AddWordIcon.
        /// </summary>
        private KeyValueList<ReadCardResource, string> pairCodeList = new KeyValueList<ReadCardResource, string>();
        private FramesTimer framTimer;
        private QueueExecuter m_animationQueue;
        /// <summary>
        /// Write-only switch between the two mode buttons: true shows the auto-play button and
        /// hides follow-read, false does the reverse.
        /// </summary>
        private bool IsAutoPlay { set { m_AutoPlayButton.SetActive(value); m_FollowReadButton.SetActive(!value); } }
        /// <summary>
        /// Texts shown in place of the sentence while "fanyi" is held, indexed by m_wordIndex.
        /// </summary>
        private List<string> fanyi = new List<string>() { "翻译结果1", "翻译结果2", "翻译结果3" };
        /// <summary>
        /// Reference sentence per page, used both for display and as the target in onResultScoring;
        /// m_wordIndex only takes 0 to 2 here, so later entries are not reached.
        /// </summary>
        private List<string> m_CardContent = new List<string>() { "The grapes", "The apple", "The banana", "The oranges", "The pear", "The watermelon", "fruit" };

        /// <summary>
        /// Sets up one page each time the phase starts. Stars and the countdown ring are reset.
        /// readyParam.curCount then picks the page: page 1 loads resources and waits for the
        /// game-start notice, while pages 2 and 3 fill the card right away and continue in the mode
        /// chosen earlier.
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);

            readyParam = readyGamePhase.ReadyParam;

            readyGamePhase = Foundation.GetReadyGamePhase();

            // The nested executer classes have no outer instance, so they play audio through this
            // static copy of Foundation.
            m_foundation = Foundation;

            WaterWaveEffect.Instance.isWaterWave = true;

            // A click that hits nothing starts a point water-wave effect at the click's screen
            // position.
            Singletons<MouseInputer>.Instance.onClickNoneDown += delegate (InputData arg0)
            {
                WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition, null, WaterWaveType.Point);
            };
            mouseInputer.OpenInput();

            // Hide every star and return the ring to its rest value so a new page starts with no
            // score shown.
            for (int i = 0; i < m_Star.Length; i++)
            {
                m_Star[i].SetActive(false);
            }
            m_lastTimeMaterial.SetFloat("_Angle", 6.28f);

            switch (readyParam.curCount)
            {
                case 1:
                    // GameStart unregisters itself, so it runs once per registration and then
                    // builds the first card.
                    Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_START, GameStart);
                    GetPictureBookRes();
                    cardCount = 1;
                    m_wordIndex = 0;
                    // StageNext 0 means the round continues after this page; only page 3 sets it
                    // to -1.
                    readyGamePhase.StageNext = 0;
                    break;
                case 2:
                    cardCount = 1;
                    m_wordIndex = 1;
                    readyGamePhase.StageNext = 0;
                    onInitBookConnect();

                    // The mode flag comes from the earlier page, so m_animationQueue must already
                    // exist here for ResetQueue to work.
                    if (m_isAutoPlayGame)
                    {
                        m_animationQueue.ResetQueue();
                        m_animationQueue = new QueueExecuter();
                        // A callback-only voice unit, so OnPlayPictureBook appends the word audio
                        // to this new queue while it runs.
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () => OnPlayPictureBook()));
                        m_animationQueue.Commit();
                    }
                    else
                    {
                        OnClickFollowRead();
                    }
                    break;
                case 3:
                    cardCount = 1;
                    m_wordIndex = 2;
                    onInitBookConnect();

                    if (m_isAutoPlayGame)
                    {
                        // Page 3 uses the End variants, which slide the content in and then close
                        // the book instead of passing on.
                        OnEndAutoPlayPictureBook();
                    }
                    else
                    {
                        OnEndFollowRead();
                    }
                    // -1 tells onShowEndMask and the "Play" click that this is the last page.
                    readyGamePhase.StageNext = -1;
                    break;
            }

            curRightCount = 0;
            isCloseCollider = false;
        }

        /// <summary>
        /// Picks the page's card and writes its sentence and page index. Callbacks call it after
        /// m_wordIndex is set, e.g. m_wordIndex 1 gives "2/3".
        /// </summary>
        private void onInitBookConnect()
        {
            GetWordIcon();

            CreateCard();
            m_PageContent.text = _sourceContent;
            m_PageIndex.text = string.Format("{0}/3", m_wordIndex + 1);
        }

        /// <summary>
        /// Runs only on page 1. It configures the card reader from the first id in
        /// curPlayWordTrueIdList (at least one entry is required), then keeps one resource per
        /// distinct word name and registers each kept audio clip with Foundation.
        /// </summary>
        private void GetPictureBookRes()
        {
            curAllResList = new KeyValueList<string, ReadCardResource>();
            curPlayWord = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            gameSourceReader_6_Card.WordID = curPlayWord;
            // WordStr is left as it was when curWords is missing or empty.
            if (Foundation != null && Foundation.curWords != null && Foundation.curWords.Count > 0)
            {
                gameSourceReader_6_Card.WordStr = Foundation.curWords[0];
            }
            gameSourceReader_6_Card.Init();

            cardResources = gameSourceReader_6_Card.cardResources;
            int resCount = cardResources.Count;
            // When two resources share a cardWordName, the first is kept and only its audio clip
            // is added, so each name's clip is registered once.
            for (int i = 0; i < resCount; i++)
            {
                if (!curAllResList.IsContainsKey(cardResources[i].cardWordName))
                {
                    curAllResList.Put(cardResources[i].cardWordName, cardResources[i]);
                    Foundation.AddAudioClipToList(cardResources[i].cardWordAudio);
                }
            }
        }

        /// <summary>
        /// Handler for NOTICE_GAME_START; it builds the first page's card once the game signals it
        /// has started.
        /// </summary>
        private void GameStart(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_START, GameStart);

            curRightCount = 0;
            GetWordIcon();
            CreateCard();
        }

        /// <summary>
        /// Rebuilds curWord: the old list is reclaimed, AddWordIcon(0) adds the page's resource
        /// twice, and the result is replaced by a copy from GetRandomList.
        /// </summary>
        private void GetWordIcon()
        {
            if (curWord != null)
            {
                Utils.Reclaim(ref curWord, true, false);
            }
            curWord = new List<ReadCardResource>();
            // Runs once, with i = 0.
            for (int i = 0; i < 1; i++)
            {
                AddWordIcon(i);
            }
            curWord = GetRandomList<ReadCardResource>(curWord);
        }

        /// <summary>
        /// Adds the page resource to curWord two times and records _i as its code in pairCodeList.
        /// On the fresh list made by GetWordIcon, the Contains check is false on the first call.
        /// </summary>
        private void AddWordIcon(int _i)
        {
            ReadCardResource s = GetSprite();
            if (curWord.Contains(s))
            {
                AddWordIcon(_i);
                return;
            }

            curWord.Add(s);
            curWord.Add(s);
            pairCodeList.Put(s, _i.ToString());
        }

        /// <summary>
        /// Returns the resource at m_wordIndex; List indexing throws ArgumentOutOfRangeException if
        /// the reader returned fewer resources than the page number.
        /// </summary>
        private ReadCardResource GetSprite()
        {
            return cardResources[m_wordIndex];
        }

        /// <summary>
        /// Clears the answer list, takes the card name from curWord, and sets the sentence and
        /// background for m_wordIndex. _sourceContent set here is the reference text that
        /// onGetVoiceResult scores against.
        /// </summary>
        private void CreateCard()
        {
            m_AnswerList.DeleteAll();
            // Each pass overwrites _currentCardName, so the last entry read wins; with cardCount 1
            // that is curWord[0].
            for (int i = 0; i < cardCount; i++)
            {
                _currentCardName = curWord[i].cardWordName;
            }
            _sourceContent = m_CardContent[m_wordIndex];
            m_PageCardContent.sprite = m_CardBackground[m_wordIndex];
            m_PageContent.text = _sourceContent;
        }

        /// <summary>
        /// Dispatches on the name of the clicked object. The flip sound plays before the null
        /// check, so a click on empty space also makes the sound.
        /// </summary>
        protected override void OnClickDown(InputData arg0)
        {
            Foundation.PlayGameAudio("game_0_cards_turnaround");
            var target = arg0.target;
            if (target == null)
                return;
            var t = target.gameObject;
            if (t.name == "Play")
            {
                // On the last page, "Play" first sends the ready notice, then starts auto-play
                // like on other pages.
                if (readyGamePhase.StageNext < 0)
                {
                    Notice notice = Pooling<Notice>.From(null);
                    notice.SetNoticeName(Foundation.ReadyNoticeName);
                    Foundation.SendNotice(notice);
                    Pooling<Notice>.To(notice, null);
                    OnClickAutoPlay();
                }
                else
                {
                    OnClickAutoPlay();
                }
            }
            else if (t.name == "fanyi")
            {
                m_PageContent.text = fanyi[m_wordIndex];
            }
            else if (t.name == "Read")
            {
                OnClickFollowRead();
            }
            else if (t.name == "Suspend")
            {
                // Toggles Time.timeScale between 0 and 1, which freezes or resumes anything driven
                // by scaled time.
                if (Time.timeScale == 0f)
                {
                    Time.timeScale = 1;
                }
                else
                {
                    Time.timeScale = 0f;
                }
            }
            else if (t.name == "Right")
            {
                // Passing is ignored while _wincount is -1, so a page cannot be skipped twice
                // before a new result comes in.
                if (_wincount >= 0)
                    PassGame();
            }
            else if (t.name == "PlayVoice")
            {
                // Replays the page: any pending timer is stopped, and any running queue is reset,
                // the recording cancelled, stars hidden and the ring reset. A fresh queue then
                // plays the follow-me prompt followed by the word audio.
                if (framTimer != null)
                {
                    framTimer.Stop();
                }
                if (m_animationQueue != null)
                {
                    m_animationQueue.ResetQueue();
                    OnCancelVoice();
                    for (int i = 0; i < m_Star.Length; i++)
                    {
                        m_Star[i].SetActive(false);
                    }
                    if (last_tweener != null)
                    {
                        last_tweener.Pause();
                    }
                    m_lastTimeMaterial.SetFloat("_Angle", 6.28f);
                }
                m_animationQueue = new QueueExecuter();
                m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_fllow_me", null));
                // OnPlayPictureBook appends to m_animationQueue, so it must run after the new
                // queue exists and before Commit.
                OnPlayPictureBook();
                m_animationQueue.Commit();
            }
            else if (t.name == "PlaySelfVoice")
            {
                // Sends the play-voice notice only when a result level is set and no pass has
                // blocked it.
                if (_wincount < 0) return;
                if (framTimer != null)
                {
                    framTimer.Stop();
                }
                Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_CENTER_GAME_PLAY_VOICE);
            }
        }

        /// <summary>
        /// Releasing "fanyi" puts the page sentence back in place of the translation.
        /// </summary>
        protected override void OnClickUp(InputData arg0)
        {
            Foundation.PlayGameAudio("game_0_cards_turnaround");
            var target = arg0.target;
            if (target == null)
                return;
            var t = target.gameObject;
            if (t.name == "fanyi")
            {
                m_PageContent.text = _sourceContent;
            }
        }

        /// <summary>
        /// Starts read-along mode. The queue slides the cover away (skipped on page 2, where it is
        /// already away), fills the page and hides the auto button, slides the content page and
        /// follow-read button to local x 0, and finally adds the prompt and word audio.
        /// </summary>
        private void OnClickFollowRead()
        {
            m_animationQueue = new QueueExecuter();

            if (readyParam.curCount != 2)
                m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_FirstPage.gameObject, -20, 1, 1));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                IsAutoPlay = false;
                m_PageIndex.text = string.Format("{0}/3", m_wordIndex + 1);
                onInitBookConnect();
            }));
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, 0, 1, 1));
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_FollowReadButton.gameObject, 0, 0.3f, 1));

            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                // These units are added to the queue that is running this callback, so they come
                // after the current unit.
                m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_fllow_me", null));
                OnPlayPictureBook();
            }));
            m_animationQueue.Commit();
        }

        /// <summary>
        /// Page-3 read-along start; it resets the existing queue first, so m_animationQueue must
        /// not be null.
        /// </summary>
        private void OnEndFollowRead()
        {
            m_animationQueue.ResetQueue();

            m_animationQueue = new QueueExecuter();
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, 0, 1, 1));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                IsAutoPlay = false;
                m_PageIndex.text = string.Format("{0}/3", m_wordIndex + 1);
                onInitBookConnect();
                m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_fllow_me", null));
                OnPlayPictureBook();
            }));
            m_animationQueue.Commit();
        }

        /// <summary>
        /// Only appends to m_animationQueue and does nothing if the card name or its audio is
        /// missing. After the word audio, auto mode waits on FramesTimer(3) and calls PassGame;
        /// read-along mode starts a recording through onStartVoice.
        /// </summary>
        private void OnPlayPictureBook()
        {
            if (curAllResList.IsContainsKey(_currentCardName))
            {
                var res = curAllResList[_currentCardName];
                if (res != null)
                {
                    if (res.cardWordAudio != null)
                    {
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter(res.cardWordAudio.name, null));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
                        {
                            if (m_isAutoPlayGame)
                            {
                                if (readyParam.curCount == 2)
                                    m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, 0, 1, 1));
                                framTimer = new FramesTimer(3);
                                framTimer.Start(() =>
                                {
                                    PassGame();
                                });
                            }
                            else
                            {
                                m_animationQueue.Add(new SimpleVoiceSoundExecuter("", onStartVoice));
                            }
                        }
                        ));
                    }
                }
            }
        }

        /// <summary>
        /// Page-3 auto-play: the content slides in, then a FramesTimer(3) closes the book. The
        /// content slides out, is parked at the right, the auto button is hidden, the cover
        /// returns, and m_isAutoPlayGame is cleared so a later "Play" starts fresh.
        /// </summary>
        private void OnEndAutoPlayPictureBook()
        {
            m_animationQueue = new QueueExecuter();
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, 0, 1, 1));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                framTimer = new FramesTimer(3);
                framTimer.Start(() =>
                {
                    // The close-up sequence runs only if the round is still on page 3 when the
                    // timer fires.
                    if (readyParam.curCount == 3)
                    {
                        m_animationQueue.ResetQueue();
                        m_animationQueue = new QueueExecuter();
                        m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, -15, 1, 1));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
                        {
                            // Snapping world x to 15 leaves the page off to the right, ready for
                            // the next slide-in to local x 0.
                            m_ContentPage.position = new Vector3(15, m_ContentPage.position.y, m_ContentPage.position.z);
                            m_AutoPlayButton.SetActive(false);
                        }));
                        m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_FirstPage.gameObject, -2, 0.4f, 1));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
                        {
                            m_isAutoPlayGame = false;
                        }));
                        m_animationQueue.Commit();
                    }
                });
            }));
            m_animationQueue.Commit();
        }

        /// <summary>
        /// Starts auto mode: the cover slides away, then the page is filled and the mode flag set.
        /// The content page and auto button slide in, and a callback unit appends the word audio,
        /// which then leads to PassGame without a recording.
        /// </summary>
        private void OnClickAutoPlay()
        {
            m_animationQueue = new QueueExecuter();

            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_FirstPage.gameObject, -20, 1, 1));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                IsAutoPlay = true;
                m_PageIndex.text = string.Format("{0}/3", m_wordIndex + 1);
                m_isAutoPlayGame = true;
                onInitBookConnect();
            }));
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, 0, 1, 1));
            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_AutoPlayButton.gameObject, 0, 0.3f, 1));

            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () => OnPlayPictureBook()));
            m_animationQueue.Commit();
        }

        /// <summary>
        /// Stops a running recording early. The waves and timer are stopped and the ring tween is
        /// set to start and end at 6.28 with zero duration, then onStopVoice requests the result.
        /// framTimer must be set, which onStartVoice ensures.
        /// </summary>
        private void onClickCancelVoice()
        {
            m_rightDb.state.SetAnimation(0, "animation", false);
            m_leftDb.state.SetAnimation(0, "animation", false);


            framTimer.Stop();

            if (last_tweener != null)
            {
                last_tweener.ChangeValues(6.28f, 6.28f, 0);
            }
            onStopVoice();
        }

        private void onStartVoiceGame(string audname)
        {
            // Sends a sound notice carrying audname as its "StopAudio" parameter.
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var<string>("StopAudio", audname), "SoundNotice", null, false);
        }

        /// <summary>
        /// Starts a recording: sends the start-voice notice, starts the 4.1-second ring tween,
        /// shows the cancel sprite and looping waves, and sets FramesTimer(4) to end the recording
        /// by itself through onStopVoice.
        /// </summary>
        private void onStartVoice()
        {
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_CENTER_GAME_START_VOICE);

            last_tweener = m_lastTimeMaterial.DOFloat(0.0f, "_Angle", 4.1f);

            m_cancelVoiceSprite.SetActive(true);
            m_rightDb.gameObject.SetActive(true);
            m_leftDb.gameObject.SetActive(true);
            m_rightDb.state.SetAnimation(0, "bolang_3", true);
            m_leftDb.state.SetAnimation(0, "bolang_3", true);
            last_tweener = m_lastTimeMaterial.DOFloat(0.0f, "_Angle", 4.1f);
            framTimer = new FramesTimer(4);
            framTimer.Start(() =>
            {
                // Drops the tween reference first, so a later "PlayVoice" does not pause a
                // finished tween.
                last_tweener = null;
                onStopVoice();
            });
        }

        /// <summary>
        /// Resets the recording visuals, then sends the stop-voice notice with onGetVoiceResult as
        /// its completion, so the recognised text is scored and stars are awarded.
        /// </summary>
        private void onStopVoice()
        {

            m_cancelVoiceSprite.SetActive(false);
            m_lastTimeMaterial.SetFloat("_Angle", 6.28f);
            m_rightDb.gameObject.SetActive(false);
            m_leftDb.gameObject.SetActive(false);
            m_rightDb.state.SetAnimation(0, "animation", false);
            m_leftDb.state.SetAnimation(0, "animation", false);

            VoiceResultNotice notice = new VoiceResultNotice
            {
                resultCompletion = onGetVoiceResult
            };
            notice.SetNoticeName(Consts.NOTICE_CENTER_GAME_STOP_VOICE);
            Singletons<NoticeManager>.Instance.SendNotice(notice);
        }

        /// <summary>
        /// Same reset as onStopVoice, but the completion does nothing, so the result of the
        /// cancelled recording is discarded and no stars change.
        /// </summary>
        private void OnCancelVoice()
        {
            last_tweener = null;
            m_cancelVoiceSprite.SetActive(false);
            m_lastTimeMaterial.SetFloat("_Angle", 6.28f);
            m_rightDb.gameObject.SetActive(false);
            m_leftDb.gameObject.SetActive(false);
            m_rightDb.state.SetAnimation(0, "animation", false);
            m_leftDb.state.SetAnimation(0, "animation", false);

            VoiceResultNotice notice = new VoiceResultNotice
            {
                resultCompletion = (result) => { }
            };
            notice.SetNoticeName(Consts.NOTICE_CENTER_GAME_STOP_VOICE);
            Singletons<NoticeManager>.Instance.SendNotice(notice);
            return;
        }

        /// <summary>
        /// Leaves the page: the content slides out to local x -15 and is parked at world x 15. In
        /// read-along mode, with a card shown, the stars are hidden and _wincount is set to -1.
        /// Next(null, null) then hands control to the following stage.
        /// </summary>
        private void PassGame()
        {
            m_animationQueue = new QueueExecuter();

            m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, -15, 1, 1));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                m_ContentPage.position = new Vector3(15, m_ContentPage.position.y, m_ContentPage.position.z);
                if (_currentCardName != null && !m_isAutoPlayGame)
                {
                    for (int i = 0; i < m_Star.Length; i++)
                    {
                        m_Star[i].SetActive(false);
                    }
                    _wincount = -1;
                }
                Next(null, null);
            }));
            m_animationQueue.Commit();
        }

        /// <summary>
        /// Sets the sorting order only if the object has a SortingGroup; otherwise nothing changes.
        /// </summary>
        private void SetCardSortingOrder(GameObject _card, int _order)
        {
            SortingGroup _sortingGroup = _card.GetComponent<SortingGroup>();
            if (_sortingGroup != null)
                _sortingGroup.sortingOrder = _order;
        }

        /// <summary>
        /// Returns a card to the object pool under POOL_ASSET_CLICK_CARD.
        /// </summary>
        public void CollectCard(CardFlip _card)
        {
            Singletons<GameObjectPoolManager>.Instance.ToPool(Consts.POOL_ASSET_CLICK_CARD, _card);
        }

        /// <summary>
        /// Copies the items through an array into a new list in the same order; the caller gets a
        /// separate list over the same elements.
        /// </summary>
        public List<T> GetRandomList<T>(List<T> inputList)
        {
            T[] tempArray = new T[inputList.Count];
            inputList.CopyTo(tempArray);
            List<T> myList = new List<T>();
            myList.AddRange(tempArray);
            return myList;
        }

        /// <summary>
        /// Clears references and resets counters. m_foundation is static, so clearing it here also
        /// affects every other instance and the nested executers that play audio through it.
        /// </summary>
        private void OnDestroy()
        {
            gameSourceReader_6_Card = null;
            card = null;
            cardPosList = null;
            m_FirstPage = null;
            m_ContentPage = null;
            m_PageIndex = null;
            m_StarCount = null;
            m_PageContent = null;
            m_PageCardContent = null;
            m_cancelVoiceSprite = null;
            m_lastTimeMaterial = null;
            m_leftDb = null;
            m_rightDb = null;
            m_PlayVoiceButton = null;
            m_AutoPlayButton = null;
            m_FollowReadButton = null;
            m_Star = null;
            m_CardBackground = null;
            m_wordIndex = 0;
            curPlayWord = null;
            cardResources = null;
            curAllResList = null;
            m_isAutoPlayGame = false;
            m_isAutoPlaySuspendGame = false;
            cardCount = 0;
            curRightCount = 0;
            _currentCardName = null;
            _sourceContent = string.Empty;
            _wincount = 0;
            starCount = 0;
            curWord = null;
            pairCodeList = null;
            framTimer = null;
            m_animationQueue = null;
            fanyi = null;
            m_CardContent = null;
            last_tweener = null;
            m_foundation = null;
        }

        /// <summary>
        /// Scores one recognised result. Empty gives level 0 ("great"), a score of 0.6 or more
        /// gives level 2 ("perfect"), and anything else gives level 1 ("verygood"). Example:
        /// sentence "The apple", result "the apple" → similarity 1 - 1/9 ≈ 0.89, below 0.9, but the
        /// result contains "apple" → 0.8 → level 2, three stars.
        /// </summary>
        public void onGetVoiceResult(string result)
        {
            Debug.LogWarning(string.Format("翻译结果：{0}", result));
            var audName = curAllResList[_currentCardName];
            // An empty or null result scores 0 without calling the scorer.
            float wincount = string.IsNullOrEmpty(result) ? 0 : onResultScoring(_sourceContent, result);
            string encourage = "encourage_";
            if (!string.IsNullOrEmpty(result) && result != null)
            {
                _wincount = 1;

                if (wincount >= 0.6f)
                {
                    _wincount = 2;
                    encourage = encourage + "perfect";
                }
                else
                {
                    encourage = encourage + "verygood";
                }
                onShowEndMask(encourage);
            }
            else
            {
                _wincount = 0;
                encourage = encourage + "great";
                onShowEndMask(encourage);
            }
        }

        /// <summary>
        /// Lights stars 0 to _wincount and adds _wincount + 1 to the total; then FramesTimer(5)
        /// either closes the book on the last page or calls PassGame.
        /// </summary>
        private void onShowEndMask(string encourage)
        {
            Debug.LogWarning(string.Format("播放动画：{0}", encourage));
            for (int i = 0; i <= _wincount; i++)
            {
                m_Star[i].SetActive(true);
            }
            // Example: level 2 adds 3, so a total of 20 becomes 23.
            starCount = starCount + (_wincount + 1);
            m_StarCount.text = starCount.ToString();
            framTimer = new FramesTimer(5);
            framTimer.Start(() =>
            {
                if (readyGamePhase.StageNext == -1)
                {
                    m_animationQueue.ResetQueue();
                    m_animationQueue = new QueueExecuter();
                    m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_ContentPage.gameObject, -15, 1, 1));
                    m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
                    {
                        m_ContentPage.position = new Vector3(15, m_ContentPage.position.y, m_ContentPage.position.z);
                        m_FollowReadButton.SetActive(false);
                    }));
                    m_animationQueue.Add(new SimplePictureBookDOTweenExecuter(m_FirstPage.gameObject, -2, 0.4f, 1));
                    m_animationQueue.Commit();
                }
                else
                {
                    PassGame();
                }
            });
        }

        /// <summary>
        /// Returns the round to page 1 and sends the ready notice so the ready phase starts over.
        /// </summary>
        private void OnResetGame()
        {
            readyParam.curCount = 1;
            readyGamePhase.StageNext = 0;
            m_wordIndex = 0;
            Notice notice = Pooling<Notice>.From(null);
            notice.SetNoticeName(Foundation.ReadyNoticeName);
            Foundation.SendNotice(notice);
            Pooling<Notice>.To(notice, null);
            notice = null;
        }

        /// <summary>
        /// Maps a spoken result to a score tier. The tiers are 1 (whole-string similarity above
        /// 0.9), 0.8 (result contains the last reference word, or the two last words are more than
        /// 0.7 alike), 0.6 (result contains the first or second reference word) and 0 otherwise.
        /// Words come from splitting on single spaces, and all checks are case-sensitive. Example:
        /// "The grapes" vs "grapes" gives similarity 1 - 4/10 = 0.6, but "grapes" is contained →
        /// 0.8.
        /// </summary>
        public static float onResultScoring(string str1, string str2)
        {
            string[] ws1 = str1.Split(' ');
            string[] ws2 = str2.Split(' ');
            if (onLevenshtein(str1, str2) > 0.9)
            {
                return 1;
            }
            else if (str2.Contains(ws1[ws1.Length - 1]) || onLevenshtein(ws1[ws1.Length - 1], ws2[ws2.Length - 1]) > 0.7f)
            {
                return 0.8f;
            }
            else if (str2.Contains(ws1[0]) || str2.Contains(ws1[1]))
            {
                return 0.6f;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the Levenshtein distance normalised as 1 - distance / longer length, so 1 means
        /// equal strings. Example: "pear" vs "bear" has distance 1 → 1 - 1/4 = 0.75.
        /// </summary>
        public static float onLevenshtein(string str1, string str2)
        {
            int m = str1.Length;
            int n = str2.Length;
            int[,] d = new int[m + 1, n + 1];

            // The first column and row hold the cost of deleting i characters or inserting j
            // characters to reach an empty prefix.
            for (int i = 0; i <= m; i++)
                d[i, 0] = i;

            for (int j = 0; j <= n; j++)
                d[0, j] = j;

            for (int i = 1; i <= m; i++)
            {
                for (int j = 1; j <= n; j++)
                {
                    int cost;
                    if (str1[i - 1] == str2[j - 1])
                        cost = 0;
                    else
                        cost = 1;


                    // The cheapest of match or substitute (diagonal), insert (left) and delete
                    // (up) gives the distance for these two prefixes.
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j - 1] + cost, d[i, j - 1] + 1), d[i - 1, j] + 1);
                }
            }
            return 1 - (float)d[m, n] / Math.Max(str1.Length, str2.Length);
        }

        /// <summary>
        /// The latest countdown tween, kept so "PlayVoice" can pause it and onClickCancelVoice can
        /// jump it to its end value.
        /// </summary>
        private Tweener last_tweener;

        /// <summary>
        /// Static, so the nested executers can reach it without an outer instance.
        /// </summary>
        private static GameFoundation m_foundation;

        /// <summary>
        /// Serializable holder so a list of star renderers can be set in the inspector.
        /// </summary>
        [Serializable]
        public class StarList
        {
            public List<SpriteRenderer> starList;
        }

        /// <summary>
        /// One queue unit. Commit optionally plays a sound, then starts the tween chosen by type,
        /// and the tween's completion calls QueueNext. Every use in this class passes type 1, a
        /// local X move.
        /// </summary>
        public class SimplePictureBookDOTweenExecuter : IQueueExecuter
        {
            private int type;
            private float endValue;
            private float time;
            private GameObject changeObj;
            private string soundName;

            public SimplePictureBookDOTweenExecuter(GameObject obj, float endvalue, float endtime, int dtype = 0, string sound = null)
            {
                changeObj = obj;
                type = dtype;
                endValue = endvalue;
                time = endtime;
                soundName = sound;
            }

            public virtual void Dispose()
            {
                // Repeat calls do nothing. Dropping OnNextUnit means a tween that finishes after
                // disposal no longer moves the queue forward.
                if (mIsDispose)
                {
                    return;
                }
                mIsDispose = true;
                OnNextUnit = null;
                OnUnitExecuted = null;
                OnUnitCompleted = null;
            }

            public virtual void Commit()
            {
                if (soundName != null)
                {
                    m_foundation.PlayGameAudio(soundName);
                }
                // Types: 0 scale, 1 local X move, 2 local Y move, 3 material fade, 4 colour tween,
                // 5 rotation adding endValue degrees around Z. Any other value starts no tween and
                // never calls QueueNext.
                switch (type)
                {
                    case 0:
                        changeObj.transform.DOScale(endValue, time).SetEase(Ease.OutQuad).OnComplete(delegate { QueueNext(); });
                        break;
                    case 1:
                        changeObj.transform.DOLocalMoveX(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate{ QueueNext(); });
                        break;
                    case 2:
                        changeObj.transform.DOLocalMoveY(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                    case 3:
                        changeObj.GetComponent<SpriteRenderer>().material.DOFade(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                    case 4:
                        changeObj.GetComponent<SpriteRenderer>().DOColor(new Color(255, 255, 255, 255), time).SetEase(Ease.InQuad).OnComplete(delegate { QueueNext(); });
                        break;
                    case 5:
                        changeObj.transform.DORotate(new Vector3(0, 0, endValue), time, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                }
            }

            /// <summary>
            /// Tells the owning queue that this unit is done, if a queue has attached its callback.
            /// </summary>
            public void QueueNext()
            {
                if (OnNextUnit != null)
                {
                    OnNextUnit.Invoke(this);
                }
            }

            public QueueNextUnit OnNextUnit { get; set; }
            public QueueUnitCompleted OnUnitCompleted { get; set; }
            public QueueUnitExecuted OnUnitExecuted { get; set; }

            /// <summary>
            /// Counts as one step in the queue.
            /// </summary>
            public int QueueSize
            {
                get
                {
                    return (0x1);
                }
            }

            public Action ActionUnit { get; set; }
            public MethodElement MethodUnit { get; set; }
            private bool mIsDispose;
        }

        /// <summary>
        /// A queue unit with two uses. With a completion, it runs that code and moves on at once,
        /// which is how callbacks run in sequence. Without one, it plays the clip aniName and moves
        /// on when playback completes.
        /// </summary>
        public class SimpleVoiceSoundExecuter : IQueueExecuter
        {
            private string aniName;
            private Action nextCompletion;

            public SimpleVoiceSoundExecuter(string name, Action completion = null)
            {
                aniName = name;
                nextCompletion = completion;
            }

            public virtual void Dispose()
            {
                if (mIsDispose)
                {
                    return;
                }
                mIsDispose = true;
                OnNextUnit = null;
                OnUnitExecuted = null;
                OnUnitCompleted = null;
            }

            public virtual void Commit()
            {
                if (nextCompletion != null)
                {
                    nextCompletion();
                    // Cleared before advancing, so the completion runs at most once even if Commit
                    // is called again.
                    nextCompletion = null;
                    QueueNext();
                }
                else
                {
                    m_foundation.PlayGameAudio(aniName, 0.0f, false, () => QueueNext());
                }
            }

            public void QueueNext()
            {
                if (OnNextUnit != null)
                {
                    OnNextUnit.Invoke(this);
                }
            }

            public QueueNextUnit OnNextUnit { get; set; }
            public QueueUnitCompleted OnUnitCompleted { get; set; }
            public QueueUnitExecuted OnUnitExecuted { get; set; }

            public int QueueSize
            {
                get
                {
                    return 1;
                }
            }

            public Action ActionUnit { get; set; }
            public MethodElement MethodUnit { get; set; }
            private bool mIsDispose;
        }

        /// <summary>
        /// Same tween unit as SimplePictureBookDOTweenExecuter, but with only types 0 to 4; any
        /// other type, including 5, starts nothing and never calls QueueNext.
        /// </summary>
        public class SimplePicureBookDOTweenExecuter : IQueueExecuter
        {
            private int type;
            private float endValue;
            private float time;
            private GameObject changeObj;
            private string soundName;

            public SimplePicureBookDOTweenExecuter(GameObject obj, float endvalue, float endtime, int dtype = 0, string sound = null)
            {
                changeObj = obj;
                type = dtype;
                endValue = endvalue;
                time = endtime;
                soundName = sound;
            }

            public virtual void Dispose()
            {
                if (mIsDispose)
                {
                    return;
                }
                mIsDispose = true;
                OnNextUnit = null;
                OnUnitExecuted = null;
                OnUnitCompleted = null;
            }

            public virtual void Commit()
            {
                if (soundName != null)
                {
                    m_foundation.PlayGameAudio(soundName);
                }
                switch (type)
                {
                    case 0:
                        changeObj.transform.DOScale(endValue, time).SetEase(Ease.OutQuad).OnComplete(delegate { QueueNext(); });
                        break;
                    case 1:
                        changeObj.transform.DOLocalMoveX(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                    case 2:
                        changeObj.transform.DOLocalMoveY(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                    case 3:
                        changeObj.GetComponent<SpriteRenderer>().material.DOFade(endValue, time).SetEase(Ease.OutCubic).OnComplete(delegate { QueueNext(); });
                        break;
                    case 4:
                        changeObj.GetComponent<SpriteRenderer>().DOColor(new Color(255, 255, 255, 255), time).SetEase(Ease.InQuad).OnComplete(delegate { QueueNext(); });
                        break;
                }
            }

            public void QueueNext()
            {
                if (OnNextUnit != null)
                {
                    OnNextUnit.Invoke(this);
                }
            }

            public QueueNextUnit OnNextUnit { get; set; }
            public QueueUnitCompleted OnUnitCompleted { get; set; }
            public QueueUnitExecuted OnUnitExecuted { get; set; }

            public int QueueSize
            {
                get
                {
                    return 1;
                }
            }

            public Action ActionUnit { get; set; }
            public MethodElement MethodUnit { get; set; }
            private bool mIsDispose;
        }
    }

}
