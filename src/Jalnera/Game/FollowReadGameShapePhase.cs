/*
 * Runs a read-aloud stage in which the player repeats a sentence shown on a blackboard.
 * OnPhaseStart picks the word slot from readyParam.curCount and builds one card from the reader's
 * resources, and an intro is queued either there or later by GameStart. After the intro, the word
 * audio plays, the sentence is highlighted, and recording is started and stopped through
 * NoticeManager notices. The assessment arrives in OnGetVoiceResult, either directly or as a
 * zero-score fallback from recordTimer, and its score picks a retry or one to three stars.
 * PassGame then slides the board away and calls Next. Every timed step runs on the single
 * m_animationQueue, filled with the three nested executers, and many steps append more steps while
 * the queue is running.
 */
using DG.Tweening;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Handles one word per phase start. The word slot, retry marker and star count live in fields
    /// that queued callbacks read later, so they must stay set until PassGame resets them.
    /// </summary>
    public class FollowReadGameShapePhase : PickShapeClickPhase
    {
        /// <summary>
        /// Reader that supplies cardResources. GetCurPlayWordRes fills its WordID and WordStr and
        /// calls Init before SetRes reads the list.
        /// </summary>
        public GameSourceReader_6 gameSourceReader_6_Card;

        [SerializeField] private Material m_CardMaterial;
        [SerializeField] private TextMesh m_ReadContent;
        [SerializeField] private SpriteRenderer m_ReadReward;
        [SerializeField] private GameObject m_maskCard;
        [SerializeField] private GameObject m_cancelVoiceSprite;
        /// <summary>
        /// Material whose "_Angle" float drives the recording countdown ring: it is set to 6.28
        /// when idle and tweened toward 0 while recording.
        /// </summary>
        [SerializeField] private Material m_lastTimeMaterial;
        /// <summary>
        /// Spine animations on both sides of the board. They loop "bolang_3" while the word audio
        /// plays or the mic records, and are hidden afterwards.
        /// </summary>
        [SerializeField] private SkeletonAnimation m_leftDb;
        [SerializeField] private SkeletonAnimation m_rightDb;

        /// <summary>
        /// One row of stars per word slot, indexed by m_wordIndex. onInitStar scales the first
        /// three sprites of every row and onShowStars lights up to three in the current row, so
        /// each row needs at least three entries.
        /// </summary>
        [SerializeField] private List<StarList> m_Stars = new List<StarList>();
        /// <summary>
        /// Star burst animations indexed by wincount (0, 1 or 2), so the list needs at least three
        /// entries.
        /// </summary>
        [SerializeField] private List<SkeletonAnimation> m_StarsAnimation = new List<SkeletonAnimation>();
        [SerializeField] private Transform m_Blackboard;//对话框
        [SerializeField] private Transform m_VoiceButton;//麦克风

        string curPlayWord;
        private List<ReadCardResource> cardResources;
        KeyValueList<string, ReadCardResource> curAllResList;
        public CardReadVoice card;
        public Transform cardPosList;

        int curRightCount;
        private int cardCount = 1;

        /// <summary>
        /// The card built by CreateCard. Its cardName is the key used to find the card's resource
        /// in curAllResList in every later step.
        /// </summary>
        private CardReadVoice _currentCard = null;
        /// <summary>
        /// Sentence to read. It is shown in m_ReadContent and sent as the reference text to the
        /// recorder, and the highlight code rebuilds the displayed text from it at each step.
        /// </summary>
        private string _sourceContent = string.Empty;
        /// <summary>
        /// Word string used to name the saved recording file in onStopVoice.
        /// </summary>
        private string _ws = string.Empty;

        /// <summary>
        /// True only for the first word; it adds the word-audio and "read_fllow_me" introduction in
        /// onNextStartGame.
        /// </summary>
        private bool m_isFirstGame = false;
        /// <summary>
        /// Word slot being played (0, 1 or 2); it selects both the resource in GetSprite and the
        /// star row.
        /// </summary>
        private int m_wordIndex = 0;

        /// <summary>
        /// Star result of the last assessment: 2 for perfect, 1 for very good, 0 for great.
        /// onShowStars lights wincount + 1 stars.
        /// </summary>
        int wincount = 0;
        /// <summary>
        /// Maps each chosen resource to its pair index as text; filled by AddWordIcon.
        /// </summary>
        private KeyValueList<ReadCardResource, string> pairCodeList = new KeyValueList<ReadCardResource, string>();
        List<ReadCardResource> curWord;
        private FramesTimer framTimer;
        /// <summary>
        /// Single ordered queue for every sound, tween, animation and code step. ResetQueue(true)
        /// is called wherever a new flow replaces the pending one.
        /// </summary>
        private QueueExecuter m_animationQueue;
        /// <summary>
        /// Static so the nested executer classes, which hold no reference to this phase, can call
        /// PlayGameAudio. Set in OnPhaseStart and cleared in OnDestroy.
        /// </summary>
        private static GameFoundation m_foundation;
        #region Methods
        /// <summary>
        /// Retry marker for the current word: -1 means no retry used yet, 0 means the one retry is
        /// spent. PassGame sets it back to -1, so each word gets one retry.
        /// </summary>
        private int gameCount = -1;
        /// <summary>
        /// Lets the "PlayVoice" button restart the prompt. Set in onStartVoice while recording, and
        /// cleared on click or when recording stops.
        /// </summary>
        bool _canClickLaba = false;
        public SkeletonAnimation handAni;
        GameObject replayBtn;
        /// <summary>
        /// 阶段开始
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // readyParam is read from readyGamePhase as it stands when the phase starts; the next
            // line then refreshes readyGamePhase from Foundation, and that is the object the
            // StageNext writes below use.
            readyParam = readyGamePhase.ReadyParam;
            readyGamePhase = Foundation.GetReadyGamePhase();
            m_foundation = Foundation;
            WaterWaveEffect.Instance.isWaterWave = true;
            // Any click that hits no target starts a water wave at its screen position.
            MouseInputer.Instance.onClickNoneDown += (arg0) => { WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition); };
            mouseInputer.OpenInput();

            // Puts the countdown ring at its idle value before any recording starts.
            this.m_lastTimeMaterial.SetFloat("_Angle", 6.28f);

            //清理衣架上的卡牌
            int count = cardPosList.childCount;
            // The count is read once, and Destroy only takes effect at the end of the frame, so
            // GetChild(i) still finds each old child while the loop runs.
            for (int i = 0; i < count; i++)
                GameObject.Destroy(cardPosList.GetChild(i).gameObject);
            // A fresh queue per phase start; items added below run only after Commit.
            m_animationQueue = new QueueExecuter(false);
            //param.curCount = 1 - 欢迎游戏
            //param.curCount = 2 - 进入第二个词
            //param.curCount = 3 - 进入第三个词
            switch (readyParam.curCount)
            {
                // Only the first word loads resources. When the simulated-word config is off, the
                // intro waits for the Abnormal_PalyVideo_End notice, which GameStart handles.
                case 1://第一个词开始
                    if (!Foundation.curClientConfig.isSimulateWord)
                        NoticeManager.Instance.Register(NoticeClass.Abnormal_PalyVideo_End, GameStart);
                    GetCurPlayWordRes();
                    m_isFirstGame = true;
                    cardCount = 1;
                    m_wordIndex = 0;
                    readyGamePhase.StageNext = 0;
                    break;
                // Word slots 2 and 3 reuse the cardResources and curAllResList built for the first
                // word.
                case 2://第二个词开始
                    m_isFirstGame = false;
                    cardCount = 1;
                    m_wordIndex = 1;
                    readyGamePhase.StageNext = 0;
                    break;
                case 3://第三个词开始
                    cardCount = 1;
                    m_wordIndex = 2;
                    // The third word leaves m_isFirstGame as it was and sets StageNext to -1
                    // instead of 0.
                    readyGamePhase.StageNext = -1;
                    break;

            }
            curRightCount = 0;

            if (readyParam.curCount == 1)
            {
                SetRes();
            }
            GetWordIcon();
            CreateCard();

            isCloseCollider = false;
            // With curCount 1 and no simulated word, nothing is queued here; GameStart queues the
            // intro once the video-end notice arrives.
            if (readyParam.curCount == 1)
            {
                if (Foundation.curClientConfig.isSimulateWord)
                {
                    onInitStar();
                    // Intro order: the stars pop in, the preface plays, the board slides to local
                    // x 0 over 2.1 s, the mic slides to local y -1.4, then onNextStartGame starts
                    // the word.
                    m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_preface"));
                    m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Blackboard.gameObject, 0f, 2.1f, 1, "new_game_AI_blackboard_move"));
                    m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_VoiceButton.gameObject, -1.4f, 0.8f, 2, "new_game_AI_mic_move"));
                    m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onNextStartGame()));
                }
            }
            else
            {
                // Later words skip the stars, preface and mic, and only slide the board in from
                // the left, where PassGame parked it.
                m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Blackboard.gameObject, 0f, 2f, 1, "new_game_AI_blackboard_move"));
                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onNextStartGame()));
            }
            m_animationQueue.Commit();
        }
        /// <summary>
        /// Queues three scale-to-1 tweens per star row, each with the star sound, then recurses on
        /// the next row until index reaches m_Stars.Count. For two rows, that makes six queued
        /// steps, all placed before the preface.
        /// </summary>
        private void onInitStar(int index = 0)
        {
            int sindex = 0;
            if (index >= m_Stars.Count)
                return;
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Stars[index].starList[sindex].gameObject, 1f, 0.14f, 0, "new_game_AI_star"));
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Stars[index].starList[sindex + 1].gameObject, 1f, 0.08f, 0, "new_game_AI_star"));
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Stars[index].starList[sindex + 2].gameObject, 1f, 0.06f, 0, "new_game_AI_star"));
            index++;
            onInitStar(index);
        }
        /// <summary>
        /// Starts the prompt for the current card. It acts only if curAllResList holds the card's
        /// resource and that resource has a word audio; otherwise nothing is queued and the flow
        /// stops here.
        /// </summary>
        private void onNextStartGame()
        {
            Debug.Log("喇叭出来了！");
            if (curAllResList.IsContainsKey(_currentCard.cardName))
            {
                ReadCardResource cardResource = curAllResList[_currentCard.cardName];
                if (cardResource != null && cardResource.cardWordAudio != null)
                {
                    // For the first word, the onStartVoiceGame call is itself a queued step, so
                    // the items it adds land behind the isCanClickVoice step below. For later
                    // words it runs at once, so its items come before that step.
                    if (m_isFirstGame)
                    {
                        m_rightDb.gameObject.SetActive(true);
                        m_leftDb.gameObject.SetActive(true);
                        m_rightDb.state.SetAnimation(0, "bolang_3", true);
                        m_leftDb.state.SetAnimation(0, "bolang_3", true);
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter(cardResource.cardWordAudio.name));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                        {
                            m_rightDb.gameObject.SetActive(false);
                            m_leftDb.gameObject.SetActive(false);
                        }));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_fllow_me"));
                        // Fades the card mask's material alpha to 0 over 2 s (type 3) before the
                        // prompt starts.
                        m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_maskCard, 0f, 2f, 3));
                        m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                        {
                            onStartVoiceGame(cardResource.cardWordAudio.name);
                        }));
                    }
                    else
                    {
                        onStartVoiceGame(cardResource.cardWordAudio.name);
                    }
                    m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                    {
                        isCanClickVoice = true;
                    }));
                }
            }

        }

        /// <summary>
        /// Loads the first listed word: the first key of curPlayWordTrueIdList becomes the reader's
        /// WordID and the first entry of curWords its WordStr. curAllResList is recreated empty
        /// here, so it only holds entries added after this call.
        /// </summary>
        private void GetCurPlayWordRes()
        {
            curAllResList = new KeyValueList<string, ReadCardResource>();
            curPlayWord = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            gameSourceReader_6_Card.WordID = curPlayWord;
            gameSourceReader_6_Card.WordStr = Foundation.curWords[0];
            gameSourceReader_6_Card.Init();
        }
        /// <summary>
        /// Copies the reader's list and indexes it by cardWordName, registering each word audio
        /// with Foundation. A resource whose name is already a key is skipped, so the first
        /// resource with a given name wins.
        /// </summary>
        private void SetRes()
        {
            cardResources = gameSourceReader_6_Card.cardResources;
            int count = cardResources.Count;
            for (int i = 0; i < count; i++)
            {
                if (!curAllResList.IsContainsKey(cardResources[i].cardWordName))
                {
                    curAllResList.Put(cardResources[i].cardWordName, cardResources[i]);
                    Foundation.AddAudioClipToList(cardResources[i].cardWordAudio);

                }
            }
        }

        /// <summary>
        /// Notice handler for the end of the intro video. It unregisters itself first so it runs
        /// once, then rebuilds resources, the card and the intro steps the way OnPhaseStart does.
        /// </summary>
        private void GameStart(ref INotice param)
        {
            NoticeManager.Instance.Unregister(NoticeClass.Abnormal_PalyVideo_End, GameStart);
            SetRes();
            curRightCount = 0;
            GetWordIcon();
            CreateCard();
            if (readyParam.curCount == 1)
            {
                onInitStar();
                m_animationQueue.Add(new SimpleVoiceSoundExecuter("read_preface"));
                m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Blackboard.gameObject, 0f, 2.1f, 1, "new_game_AI_blackboard_move"));
                m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_VoiceButton.gameObject, -1.4f, 0.8f, 2, "new_game_AI_mic_move"));
                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onNextStartGame()));
            }
            else
            {
                m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Blackboard.gameObject, 0f, 2f, 1, "new_game_AI_blackboard_move"));
                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onNextStartGame()));
            }
        }

        /// <summary>
        /// Rebuilds curWord for the current slot. The old list goes to Utils.Reclaim, the single
        /// loop pass adds the resource at m_wordIndex twice, and GetRandomList returns a copy in
        /// the same order, so curWord[0] and curWord[1] are the same resource.
        /// </summary>
        void GetWordIcon()
        {
            if (curWord != null) Utils.Reclaim(ref curWord);
            curWord = new List<ReadCardResource>();
            // Add one
            for (int i = 0; i < 1; ++i)
            {
                AddWordIcon(i);
            }
            curWord = GetRandomList(curWord);
        }
        /// <summary>
        /// curWord is new for every GetWordIcon call, so the first call here takes the else branch.
        /// The resource is added twice as a pair and recorded under the loop index "0".
        /// </summary>
        void AddWordIcon(int _i)
        {
            ReadCardResource _resourse = GetSprite();
            if (curWord.Contains(_resourse))
            {
                AddWordIcon(_i);
            }
            else
            {
                curWord.Add(_resourse);
                curWord.Add(_resourse);
                pairCodeList.Put(_resourse, _i.ToString());
            }
        }

        /// <summary>
        /// Always returns the resource at m_wordIndex, so cardResources needs at least m_wordIndex
        /// + 1 entries (three for the third word).
        /// </summary>
        ReadCardResource GetSprite()
        {
            return cardResources[m_wordIndex];
        }

        /// <summary>
        /// 创建卡牌
        /// </summary>
        void CreateCard()
        {
            // Clears the inherited answer list, then builds cardCount cards (one) under
            // cardPosList. Each card takes its sprite, name, sentence and word from curWord at the
            // same index.
            m_AnswerList.DeleteAll();
            for (int i = 0; i < cardCount; i++)
            {
                Transform _parent = cardPosList;
                CardReadVoice _cardObj = Instantiate(card, _parent.position, Quaternion.identity, _parent);
                _cardObj.SetCardMaterial(m_CardMaterial);
                SortingGroup _groud = _cardObj.GetComponent<SortingGroup>();
                // Puts the card's SortingGroup at order 15; a card without a SortingGroup keeps
                // its order.
                SetCardSortingOrder(_cardObj.gameObject, 15);
                _cardObj.gameObject.name = "card" + i;
                _cardObj.gameObject.SetActive(false);
                _cardObj.transform.parent = _parent;
                _cardObj.transform.localPosition = Vector3.zero;
                _cardObj.transform.localRotation = Quaternion.identity;
                _cardObj.texture.sprite = curWord[i].cardTexture;
                _cardObj.cardName = curWord[i].cardWordName;
                // The front takes the old back value and the back moves one below it; for example,
                // back 5 gives front 5 and back 4.
                _cardObj.forwordSortingOrder = _cardObj.backSortingOrder;
                _cardObj.backSortingOrder = _cardObj.forwordSortingOrder - 1;
                _cardObj.gameObject.SetActive(true);
                // With one card, the last card built becomes the current one.
                _currentCard = _cardObj;
                m_ReadContent.gameObject.SetActive(true);
                _sourceContent = curWord[i].wordSentence;
                m_ReadContent.text = _sourceContent;
                _ws = curWord[i].cardWordNameStr;
                // If cardWordName is not an integer, int.TryParse leaves curWsId at 0, and that is
                // the value CutWsScore later receives.
                int.TryParse(curWord[i].cardWordName, out curWsId);
            }
            // GameObject.Find returns only active objects, so "PlayVoice" is found while it is active
            // (before the first card hides it), then kept.
            if (replayBtn == null) replayBtn = GameObject.Find("PlayVoice");
            replayBtn.SetActive(false);
        }

        /// <summary>
        /// Plays the card-turn sound on every press, including presses that hit nothing, then acts
        /// only on the "PlayVoice" and "CancelVoice" objects.
        /// </summary>
        protected override void OnClickDown(InputData arg0)
        {
            Foundation.PlayGameAudio(VoiceUtils.VoiceKey.game_0_cards_turnaround.ToString());
            Transform _picker = arg0.target;
            if (_picker == null)
                return;
            var gameObj = _picker.gameObject;
            if (gameObj.name == "PlayVoice")
            {
                // Replay needs both flags: _canClickLaba is true only while recording, and
                // isCanClickVoice only after the prompt's last queued step. _canClickLaba is
                // cleared before the second check, so a press refused by that check still uses it
                // up.
                if (!_canClickLaba)
                    return;
                Debug.Log("重新发音");
                _canClickLaba = false;
                if (!isCanClickVoice)
                    return;
                replayBtn.SetActive(false);
                handAni.state.ClearTrack(0);
                handAni.state.SetAnimation(0, "4_luwan+xiaoshi", false);
                // Drops any pending steps so the prompt restarts from an empty queue.
                m_animationQueue.ResetQueue(true);
                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onClickPlayVoice()));
                m_animationQueue.Commit();
                isCanClickVoice = false;
            }
            else if (gameObj.name == "CancelVoice")
            {
                onClickCancelVoice();
            }
        }
        /// <summary>
        /// Restarts the prompt from the recording state. It stops the recording timer so its stop
        /// callback does not fire, resets the ring and wave animations, and sends an
        /// "OnStopAbnormal" notice through MethodParmsExtensions. It then queues the prompt again
        /// for the current card.
        /// </summary>
        private void onClickPlayVoice()
        {
            if (framTimer != null)
                framTimer.Stop();
            // Rewrites the running ring tween to go from 6.28 to 6.28 with zero duration, so the
            // ring returns to idle instead of draining.
            if (last_tweener != null)
                last_tweener.ChangeValues(6.28f, 6.28f, 0);
            m_cancelVoiceSprite.SetActive(false);
            if (m_rightDb.state != null && m_leftDb.state != null)
            {
                m_rightDb.state.SetAnimation(0, "animation", false);
                m_leftDb.state.SetAnimation(0, "animation", false);
            }
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<int>("OnStopAbnormal", 0), "Notice", null, false);
            if (curAllResList.IsContainsKey(_currentCard.cardName))
            {
                ReadCardResource cardResource = curAllResList[_currentCard.cardName];
                if (cardResource != null && cardResource.cardWordAudio != null)
                {
                    onStartVoiceGame(cardResource.cardWordAudio.name);
                }
            }
        }

        /// <summary>
        /// Ends recording early. It restores the plain sentence, stops the waves and the recording
        /// timer, resets the ring, and hands off to onStopVoice, which sends the stop notice.
        /// framTimer is only set by onStartVoice, so this expects a recording to have started.
        /// </summary>
        private void onClickCancelVoice()
        {
            m_ReadContent.text = _sourceContent;
            m_rightDb.state.SetAnimation(0, "animation", false);
            m_leftDb.state.SetAnimation(0, "animation", false);
            framTimer.Stop();
            if (last_tweener != null)
                last_tweener.ChangeValues(6.28f, 6.28f, 0);
            onStopVoice();
        }
        /// <summary>
        /// Queues the prompt for one recording: the word audio, the first sentence character in
        /// yellow, the "new_game_AI_siri" sound, the start of recording, and re-enabling replay.
        /// Steps are only added here, so the caller must Commit or already be running inside the
        /// queue.
        /// </summary>
        private void onStartVoiceGame(string audname)
        {
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var<string>("StopAudio", audname), "SoundNotice", null, false);
            // The word-by-word highlight runs on its own timers outside the queue, so it starts at
            // once, alongside the word audio.
            onChangeTextColor();
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(audname));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                // Rich-text color tag on the TextMesh. Substring(0, 1) needs the sentence to be at
                // least one character long.
                m_ReadContent.text = $"<color=#FBF63FFF>{_sourceContent.Substring(0, 1)}</color>{_sourceContent.Substring(1)}";
            }));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("new_game_AI_siri"));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () => onStartVoice()));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                isCanClickVoice = true;
            }));
        }
        /// <summary>
        /// Starts recording with a VoidceRecord_Start notice carrying the sentence as the reference
        /// text. It then shows the replay button, hand animation, cancel sprite, draining ring and
        /// waves. The framTimer callback later ends recording by itself: it restores the text and
        /// calls onStopVoice.
        /// </summary>
        private void onStartVoice()
        {
            VoiceAttributeNotice noticeContent = new VoiceAttributeNotice();
            noticeContent.mAudio = null;
            noticeContent.m_WordContent = _sourceContent;
            noticeContent.m_ModeType = 1; //1/录音模式 2/回放模式
            noticeContent.m_EvalMode = 1;
            noticeContent.m_ScoreCoeff = 1f;
            noticeContent.m_StorageMode = 1;
            noticeContent.m_WordID = 0;
            noticeContent.SetNoticeName(NoticeClass.VoidceRecord_Start);
            NoticeManager.Instance.SendNotice(noticeContent);
            Debug.Log("录音开始");
            replayBtn.SetActive(true);
            handAni.state.ClearTrack(0);
            // The hand plays "1_chuxian" once, and that entry's Complete event switches it to the
            // looping "3_kaishiluyin".
            handAni.state.SetAnimation(0, "1_chuxian", false).Complete += delegate
            {
                handAni.state.SetAnimation(0, "3_kaishiluyin", true);
            };
            _canClickLaba = true;
            m_cancelVoiceSprite.SetActive(true);
            // Tweens "_Angle" from its current value down to 0 over 10.1 s. The tweener is kept so
            // a replay or cancel can stop the drain.
            last_tweener = m_lastTimeMaterial.DOFloat(0f, "_Angle", 10.1f);
            m_rightDb.gameObject.SetActive(true);
            m_leftDb.gameObject.SetActive(true);
            m_rightDb.state.SetAnimation(0, "bolang_3", true);
            m_leftDb.state.SetAnimation(0, "bolang_3", true);
            // Built with 10 as its first argument; when it fires it runs the stop step.
            // onClickPlayVoice and onClickCancelVoice stop it first.
            framTimer = new FramesTimer(10, 1, false);
            framTimer.Start(delegate
            {
                m_ReadContent.text = _sourceContent;
                // Clearing last_tweener makes a later replay or cancel leave the finished ring
                // tween alone.
                last_tweener = null;
                onStopVoice();
            });
        }
        /// <summary>
        /// Highlight window shared by the timer steps of onChangeTextColor.
        /// </summary>
        int start;
        int length;
        /// <summary>
        /// Lights the sentence in timed steps, with one new FramesTimer per step. Index 0 marks
        /// character 0, index 1 marks characters 2–3, index 2 marks 5–7, indexes 3 and 4 mark from
        /// 9 to the end, and index 5 stops. For "a bb ccc dddd" that lights "a", "bb", "ccc", then
        /// "dddd" twice. The sentence needs at least 9 characters or Substring throws.
        /// </summary>
        private void onChangeTextColor(int index = 0)
        {
            FramesTimer colorFramTimer = new FramesTimer(0.4f, 1, false);
            colorFramTimer.Start(delegate
            {

                if (index > 4)
                {
                    colorFramTimer.Stop();
                    return;
                }
                if (index > 2)
                {
                    start = 9;
                    length = _sourceContent.Length - start;
                }
                else
                {
                    length = index + 1;
                    // start grows as index * index + 1: 1*1+1 = 2 and 2*2+1 = 5, which leaves one
                    // character between each window.
                    start = index == 0 ? 0 : index * index + 1;
                }

                m_ReadContent.text = $"{_sourceContent.Substring(0, start)}<color=#FBF63FFF>{_sourceContent.Substring(start, length)}</color>{_sourceContent.Substring(start + length)}";
                index++;
                // Each step stops its own timer before recursing with the next index, so only one
                // highlight timer is live at a time.
                colorFramTimer.Stop();
                onChangeTextColor(index);
            });
        }
        /// <summary>
        /// Stops recording and submits it: it arms the timeout timer, clears isRecordResult, resets
        /// the mic UI and waves, and sends a VoidceRecord_Over notice that saves the audio to disk
        /// and reports back through OnGetVoiceResult.
        /// </summary>
        private void onStopVoice()
        {

            // The timeout is armed before the stop notice is sent, so even a result delivered
            // during SendNotice finds recordTimer set and cancels it.
            recordTimer = new FramesTimer(10, 1, false);
            recordTimer.Start(RecordTimeout);
            // Cleared before sending, so the first result for this recording, real or timed out,
            // is accepted.
            isRecordResult = false;

            Debug.Log("录音结束");
            replayBtn.SetActive(false);
            handAni.state.ClearTrack(0);
            handAni.state.SetAnimation(0, "4_luwan+xiaoshi", false);
            _canClickLaba = false;
            m_cancelVoiceSprite.SetActive(false);
            m_lastTimeMaterial.SetFloat("_Angle", 6.28f);
            m_rightDb.gameObject.SetActive(false);
            m_leftDb.gameObject.SetActive(false);
            m_rightDb.state.SetAnimation(0, "animation", false);
            m_leftDb.state.SetAnimation(0, "animation", false);
            Debug.Log("StopReecordVoice");
            VoiceRecordingOverNotice noticeStop = new VoiceRecordingOverNotice();
            noticeStop.isSaveInDisk = true;
            // The file name is built from _ws; for example, the word "apple" gives
            // "Record_Sentence_apple.bin".
            noticeStop.path = "Record_Sentence_" + _ws + ".bin";
            noticeStop.getTAIResult = new System.Action<IAssessmentReport>(OnGetVoiceResult);
            noticeStop.SetNoticeName(NoticeClass.VoidceRecord_Over);
            NoticeManager.Instance.SendNotice(noticeStop);
        }

        private FramesTimer recordTimer;
        public GameObject loading;
        /// <summary>
        /// Set by the first OnGetVoiceResult call for a recording; a later real result or timeout
        /// is then ignored.
        /// </summary>
        private bool isRecordResult = false;



        // 录音超时回调
        private void RecordTimeout()
        {
            // Acts only if no result came in. The synthetic report scores 0, which takes the
            // below-50 branch of OnGetVoiceResult: a retry, or one star if the retry is already
            // used.
            if (!isRecordResult)
            {
                Debug.Log("录音回调超时 10 秒未执行,强制跳过,执行下一步");

                // 创建一个新的 AssessmentReport 对象并设置超时线
                AssessmentReport assessmentReport = new AssessmentReport
                {
                    SuggestedScore = 0// 假设超时线为一个固定的分数
                };
                OnGetVoiceResult(assessmentReport);
            }
        }


        /// <summary>
        /// Ends the word: the board slides right to local x 15.24 over 2 s, then the text is
        /// cleared, wincount and the retry marker are reset, and the card is destroyed. The board
        /// is parked at x -15.24, so the next word's slide to 0 comes in from the left, and then
        /// Next is called.
        /// </summary>
        private void PassGame()
        {
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Blackboard.gameObject, 15.24f, 2f, 1, "new_game_AI_blackboard_move"));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                m_ReadContent.text = "";
                wincount = 0;
                gameCount = -1;
                m_ReadContent.gameObject.SetActive(true);
                if (_currentCard != null)
                {
                    Destroy(_currentCard.gameObject);
                }
                m_Blackboard.transform.localPosition = new Vector3(-15.24f, 2.16f, 0f);
                Next();
            }));
        }
        /// <summary>
        /// Sets the order only when a SortingGroup is present; other objects are left unchanged.
        /// </summary>
        void SetCardSortingOrder(GameObject _card, int _order)
        {
            SortingGroup _group = _card.GetComponent<SortingGroup>();
            if (_group != null) _group.sortingOrder = _order;
        }

        /// <summary>
        /// Returns a CardFlip to the shared pool under the CardFlip key.
        /// </summary>
        public void CollectCard(CardFlip _card)
        {
            GameObjectPoolManager.Instance.ToPool<CardFlip>(ConstManager.GameConst.CardFlip, _card);
        }
        /// <summary>
        /// Returns a new list with the same items in the same order; the input list is left
        /// unchanged.
        /// </summary>
        public List<T> GetRandomList<T>(List<T> inputList)
        {
            var cloned = new T[inputList.Count];
            inputList.CopyTo(cloned);
            List<T> lstcloned = new List<T>();
            lstcloned.AddRange(cloned);
            return lstcloned;
        }

        #region 录音结束返回结果
        /// <summary>
        /// Handles a recording's assessment once per recording. The first call cancels the timeout,
        /// logs the report, and replaces the pending queue with one step that grades by
        /// SuggestedScore, treating a null report as 0.
        /// </summary>
        private void OnGetVoiceResult(IAssessmentReport obj)
        {
            if (isRecordResult)
            {
                return;
            }
            // 取消超时线
            if (recordTimer != null)
            {
                recordTimer.Stop();
            }
            isRecordResult = true;
            // 处理返回的报告
            if (obj != null)
            {
                Debug.Log("------------------------------------");
                Debug.Log("SCORE: " + obj.SuggestedScore);
                Debug.Log("pronAccuracy: " + obj.PronAccuracy);
                Debug.Log("pronCompletion: " + obj.PronCompletion);
                Debug.Log("pronFluency: " + obj.PronFluency);
                Debug.Log("speechRate: " + obj.speechRate);
                Debug.Log("pauseCount: " + obj.pauseCount);
            }

            m_animationQueue.ResetQueue(true);
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                ReadCardResource cardRes = curAllResList[_currentCard.cardName];
                float _value = obj == null ? 0 : obj.SuggestedScore;
                string encourage = "encourage_";
                // 70 or more is perfect (three stars) and counts as correct. From 50 up to 70 is
                // very good (two stars): it cuts the word score but still counts as correct. Under
                // 50 first queues a retry and gives great (one star) on the second failure. For
                // example, a score of 62 gives "encourage_verygood" and wincount 1.
                if (_value >= 70f)
                {
                    wincount = 2;
                    encourage += "perfect";
                    onShowEndMask(encourage);
                    Foundation.DataCorrect++;
                }
                else if (_value < 70f && _value >= 50f)
                {
                    Foundation.CutWsScore(curWsId);
                    wincount = 1;
                    encourage += "verygood";
                    onShowEndMask(encourage);
                    Foundation.DataCorrect++;
                }
                else
                {
                    // First failure for this word: the score is cut, the retry marker is set, and
                    // an "again_1" or "again_2" line is queued before the prompt replays. No stars
                    // are shown yet.
                    if (gameCount < 0)
                    {
                        Foundation.CutWsScore(curWsId);
                        gameCount = 0;
                        if (curAllResList.IsContainsKey(_currentCard.cardName))
                        {
                            if (cardRes != null && cardRes.cardWordAudio != null)
                            {
                                // Random.Range with int bounds excludes the upper bound, so this
                                // picks 1 or 2.
                                string _audName = "again_" + UnityEngine.Random.Range(1, 3).ToString();
                                m_animationQueue.Add(new SimpleVoiceSoundExecuter(_audName));
                                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                                {
                                    onStartVoiceGame(cardRes.cardWordAudio.name);
                                }));

                            }
                        }
                        // A mistake is counted on each failure of a word, and a correct result
                        // once.
                        Foundation.DataMistake++;
                    }
                    else
                    {
                        Foundation.CutWsScore(curWsId);
                        wincount = 0;
                        encourage += "great";
                        onShowEndMask(encourage);
                        Foundation.DataMistake++;
                    }


                }
            }));

            m_animationQueue.Commit();



        }

        /// <summary>
        /// Text-based grading: the recognised text is compared with the sentence by
        /// onResultScoring. Any non-empty result passes: 0.6 or more gives perfect (wincount 2),
        /// otherwise very good (wincount 1). An empty result retries once and then gives great.
        /// Unlike OnGetVoiceResult, it does not touch the Foundation counters or CutWsScore.
        /// </summary>
        public void onGetVoiceResult(string result)
        {
            Debug.LogWarning($"翻译结果：{result}");
            m_animationQueue.ResetQueue(true);
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                ReadCardResource cardRes = curAllResList[_currentCard.cardName];
                float result_value = onResultScoring(this._sourceContent, result);
                string encourage = "encourage_";
                if (!string.IsNullOrEmpty(result) && result != null)
                {
                    wincount = 1;

                    if (result_value >= 0.6f)
                    {
                        wincount = 2;
                        encourage += "perfect";
                    }
                    else
                    {
                        encourage += "verygood";
                    }
                    onShowEndMask(encourage);
                }
                else
                {
                    if (gameCount < 0)
                    {
                        gameCount = 0;
                        if (curAllResList.IsContainsKey(_currentCard.cardName))
                        {
                            if (cardRes != null && cardRes.cardWordAudio != null)
                            {
                                string _audName = "again_" + UnityEngine.Random.Range(1, 3).ToString();
                                m_animationQueue.Add(new SimpleVoiceSoundExecuter(_audName));
                                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                                {
                                    onStartVoiceGame(cardRes.cardWordAudio.name);
                                }));
                            }

                        }


                    }
                    else
                    {
                        wincount = 0;
                        encourage += "great";
                        onShowEndMask(encourage);
                    }


                }
            }));

            m_animationQueue.Commit();



        }
        /// <summary>
        /// Ring tween of the current recording; null before any recording and after the recording
        /// timer has fired.
        /// </summary>
        DG.Tweening.Tweener last_tweener;
        /// <summary>
        /// Fades the card mask in over 0.5 s, then shows the star burst at index wincount. When its
        /// animation completes, the burst is hidden and onShowStarMask runs. Steps added inside a
        /// queued step go to the end of the queue.
        /// </summary>
        private void onShowEndMask(string encourage)
        {
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_maskCard, 1f, .5f, 3));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {

                m_maskCard.SetActive(true);
                string _audname = "bengchu_ok";
                m_StarsAnimation[wincount].gameObject.SetActive(true);
                // "bengchu_ok" is passed as the animation name and encourage as the sound name, in
                // that argument order.
                m_animationQueue.Add(new SimpleVoiceAnimationExecuter(m_StarsAnimation[wincount], _audname, encourage));
                m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
                {
                    m_StarsAnimation[wincount].gameObject.SetActive(false);
                    onShowStarMask(encourage);
                }));
            }));

        }
        /// <summary>
        /// Fades the mask out over 0.1 s, hides it, lights the stars for this word, then ends the
        /// word through PassGame.
        /// </summary>
        private void onShowStarMask(string encourage)
        {
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_maskCard, 0f, .1f, 3));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                m_maskCard.SetActive(false);
                onShowStars(0, () =>
                {
                    m_ReadReward.sprite = curWord[0].cardWord;
                    m_ReadReward.sprite = null;
                    PassGame();
                });
            }));

        }

        /// <summary>
        /// Lights one star per call and recurses while index &lt;= wincount, so wincount 2 lights
        /// stars 0, 1 and 2, and wincount 0 lights star 0 only. completion runs after the last
        /// star.
        /// </summary>
        private void onShowStars(int index, System.Action completion)
        {
            m_animationQueue.Add(new SimpleVoiceSoundExecuter("", () =>
            {
                // The 1.2 scale tween is started but not waited on; the queue moves on at once.
                m_Stars[m_wordIndex].starList[index].transform.DOScale(1.2f, 0.4f).SetEase(Ease.InOutQuad);
            }));

            // Type 4 tweens the sprite colour over 0.2 s with the star sound; the 0 end value is
            // not used by that type.
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Stars[m_wordIndex].starList[index].gameObject, 0f, 0.2f, 4, "new_game_AI_star"));
            // Scales the star back to 1 over 0.1 s.
            m_animationQueue.Add(new SimpleVoiceDOTweenExecuter(m_Stars[m_wordIndex].starList[index].gameObject, 1f, 0.1f, 0));
            m_animationQueue.Add(new SimpleVoiceSoundExecuter(string.Empty, () =>
            {
                index++;
                if (index <= wincount)
                {
                    onShowStars(index, completion);
                }
                else
                {
                    completion();
                }
            }));
        }

        public static float onResultScoring(string str1, string str2)
        {
            // 使用Split方法将字符串按照空格分割成单词数组
            string[] _Words1 = str1.Split(' ');
            string[] _Words2 = str2.Split(' ');

            var _value1 = onLevenshtein(str1, str2);
            if (_value1 > 0.9)
            {
                return 1;
            }
            else if ((str2.Contains(_Words1[_Words1.Length - 1])) || onLevenshtein(_Words1[_Words1.Length - 1], _Words2[_Words2.Length - 1]) > 0.7f)
            {
                return 0.8f;
            }
            else if (str2.Contains(_Words1[0]) || (_Words1.Length > 1 && str2.Contains(_Words1[1])))
            {
                return 0.6f;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Levenshtein edit distance by dynamic programming, turned into a similarity of 1 minus
        /// distance over the longer length. For example, "cat" and "cut" differ by one
        /// substitution: 1 - 1/3 ≈ 0.67. Two empty strings give 0/0, which is NaN in float
        /// division, and NaN fails every &gt; test.
        /// </summary>
        public static float onLevenshtein(string str1, string str2)
        {
            int len1 = str1.Length;
            int len2 = str2.Length;

            // dp[i, j] holds the edit distance between the first i characters of str1 and the
            // first j of str2. Row 0 and column 0 are the costs of inserting or deleting
            // everything.
            int[,] dp = new int[len1 + 1, len2 + 1];

            for (int i = 0; i <= len1; i++)
            {
                dp[i, 0] = i;
            }

            for (int j = 0; j <= len2; j++)
            {
                dp[0, j] = j;
            }

            for (int i = 1; i <= len1; i++)
            {
                for (int j = 1; j <= len2; j++)
                {
                    int cost = (str1[i - 1] == str2[j - 1]) ? 0 : 1;
                    // Cheapest of match-or-substitute, insert, or delete.
                    dp[i, j] = Math.Min(Math.Min(dp[i - 1, j - 1] + cost, dp[i, j - 1] + 1), dp[i - 1, j] + 1);
                }
            }
            //相识度
            return (1.0f - ((float)dp[len1, len2] / (float)Math.Max(str1.Length, str2.Length)));
        }
        #endregion

        /// <summary>
        /// Drops the references held by the phase, including the static m_foundation that the
        /// nested executers read when they play audio.
        /// </summary>
        private void OnDestroy()
        {
            gameSourceReader_6_Card = null;
            m_CardMaterial = null;
            m_ReadContent = null;
            m_ReadReward = null;
            m_maskCard = null;
            m_cancelVoiceSprite = null;
            m_lastTimeMaterial = null;
            m_leftDb = null;
            m_rightDb = null;
            m_Stars = null;
            m_StarsAnimation = null;
            m_Blackboard = null;
            m_VoiceButton = null;
            curPlayWord = null;
            cardResources = null;
            curAllResList = null;
            card = null;
            cardCount = 0;
            cardPosList = null;
            curRightCount = 0;
            _currentCard = null;
            _sourceContent = string.Empty;
            _ws = string.Empty;
            m_isFirstGame = false;
            m_wordIndex = 0;
            wincount = 0;
            curWord = null;
            pairCodeList = null;
            framTimer = null;
            m_animationQueue = null;
            m_foundation = null;
            _canClickLaba = false;
            handAni = null;
            replayBtn = null;
        }
        #endregion
        #region 内部类
        /// <summary>
        /// Queue step that plays one non-looping Spine animation on track 0, with an optional
        /// sound, and advances when the skeleton's Complete event fires.
        /// </summary>
        public class SimpleVoiceAnimationExecuter : Jalnera.Framework.Interfaces.IQueueExecuter
        {
            private SkeletonAnimation playAimation;
            private string aniName;
            public SimpleVoiceAnimationExecuter(SkeletonAnimation animation, string name, string soundname = null)
            {
                this.playAimation = animation;
                this.aniName = name;
                this.soundName = soundname;
            }

            #region IDispose
            private bool mIsDispose;
            /// <summary>
            /// Runs its body only on the first call. It clears the three queue callbacks, so
            /// QueueNext no longer advances anything.
            /// </summary>
            public virtual void Dispose()
            {
                if (this.mIsDispose)
                    return;
                this.mIsDispose = true;

                this.OnNextUnit = null;
                this.OnUnitExecuted = null;
                this.OnUnitCompleted = null;
            }
            #endregion

            #region IQueueExecuter
            private string soundName;
            public virtual void Commit()
            {
                if (soundName != null)
                {
                    m_foundation.PlayGameAudio(soundName);
                }
                playAimation.state.SetAnimation(0, aniName, false);
                // Complete is subscribed on the AnimationState, not on the returned track entry,
                // so it fires when any entry on that state completes.
                playAimation.state.Complete += delegate (Spine.TrackEntry trae) { QueueNext(); };
            }
            /// <summary>
            /// Advances the queue by passing this step to OnNextUnit, if one is set.
            /// </summary>
            public void QueueNext()
            {
                if (this.OnNextUnit != null) this.OnNextUnit(this);
            }

            public Jalnera.Framework.Interfaces.QueueNextUnit OnNextUnit { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitCompleted OnUnitCompleted { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitExecuted OnUnitExecuted { get; set; }
            public int QueueSize { get { return 1; } }
            public System.Action ActionUnit { get; set; }

            public MethodElement MethodUnit { get; set; }
            #endregion
        }

        /// <summary>
        /// Queue step that starts one DOTween on an object and advances when the tween completes.
        /// type picks the tween, and an optional sound starts at the same time.
        /// </summary>
        public class SimpleVoiceDOTweenExecuter : Jalnera.Framework.Interfaces.IQueueExecuter
        {
            private int type;
            private float endValue;
            private float time;
            private GameObject changeObj;
            public SimpleVoiceDOTweenExecuter(GameObject obj, float endvalue, float endtime, int dtype = 0, string sound = null)
            {
                this.changeObj = obj;
                this.type = dtype;
                this.endValue = endvalue;
                this.time = endtime;
                this.soundName = sound;
            }
            #region IDispose
            private bool mIsDispose;
            public virtual void Dispose()
            {
                if (this.mIsDispose)
                    return;
                this.mIsDispose = true;

                this.OnNextUnit = null;
                this.OnUnitExecuted = null;
                this.OnUnitCompleted = null;
            }
            #endregion

            #region IQueueExecuter
            private string soundName;
            public virtual void Commit()
            {
                if (soundName != null)
                {
                    m_foundation.PlayGameAudio(soundName);
                }
                // 0 scales uniformly, 1 moves local X, 2 moves local Y, 3 fades the SpriteRenderer
                // material's alpha, and 4 tweens the SpriteRenderer colour. Any other type starts
                // nothing and never calls QueueNext, so the queue stays on this step.
                switch (type)
                {
                    case 0:
                        changeObj.transform.DOScale(endValue, time).SetEase(Ease.OutQuad).OnComplete(() => QueueNext());
                        break;
                    case 1:
                        changeObj.transform.DOLocalMoveX(endValue, time).SetEase(Ease.OutCubic).OnComplete(() => QueueNext());
                        break;
                    case 2:
                        changeObj.transform.DOLocalMoveY(endValue, time).SetEase(Ease.OutCubic).OnComplete(() => QueueNext());
                        break;
                    case 3:
                        // Renderer.material gives this renderer its own material instance, so the
                        // fade does not change the shared asset.
                        changeObj.GetComponent<SpriteRenderer>().material.DOFade(endValue, time).SetEase(Ease.OutCubic).OnComplete(() => QueueNext());
                        break;
                    case 4:
                        changeObj.GetComponent<SpriteRenderer>().DOColor(new Color(255, 255, 255, 255), time).SetEase(Ease.InQuad).OnComplete(() => QueueNext());
                        break;
                }
            }
            public void QueueNext()
            {
                if (this.OnNextUnit != null) this.OnNextUnit(this);
            }

            public Jalnera.Framework.Interfaces.QueueNextUnit OnNextUnit { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitCompleted OnUnitCompleted { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitExecuted OnUnitExecuted { get; set; }
            public int QueueSize { get { return 1; } }
            public System.Action ActionUnit { get; set; }

            public MethodElement MethodUnit { get; set; }
            #endregion
        }

        /// <summary>
        /// Queue step with two modes. Given a completion, it runs that code and advances at once,
        /// ignoring the name. Otherwise it plays the named audio through Foundation and advances
        /// from the audio callback. Steps built from string.Empty plus an action are how this phase
        /// runs code in order.
        /// </summary>
        public class SimpleVoiceSoundExecuter : Jalnera.Framework.Interfaces.IQueueExecuter
        {
            private string aniName;
            System.Action nextCompletion = null;
            public SimpleVoiceSoundExecuter(string name, System.Action completion = null)
            {
                this.aniName = name;
                this.nextCompletion = completion;
            }
            #region IDispose
            private bool mIsDispose;
            public virtual void Dispose()
            {
                if (this.mIsDispose)
                    return;
                this.mIsDispose = true;

                this.OnNextUnit = null;
                this.OnUnitExecuted = null;
                this.OnUnitCompleted = null;
            }
            #endregion

            #region IQueueExecuter
            public virtual void Commit()
            {
                // The action runs before QueueNext, so any steps it adds are already in the queue
                // before the queue moves on.
                if (nextCompletion != null)
                {
                    nextCompletion();
                    // Cleared after one run, so a second Commit of the same step would play its
                    // name as audio.
                    nextCompletion = null;
                    QueueNext();
                    return;

                }

                m_foundation.PlayGameAudio(aniName, 2, false, () =>
                {
                    QueueNext();
                });
            }
            public void QueueNext()
            {
                if (this.OnNextUnit != null) this.OnNextUnit(this);
            }

            public Jalnera.Framework.Interfaces.QueueNextUnit OnNextUnit { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitCompleted OnUnitCompleted { get; set; }
            public Jalnera.Framework.Interfaces.QueueUnitExecuted OnUnitExecuted { get; set; }
            public int QueueSize { get { return 1; } }
            public System.Action ActionUnit { get; set; }

            public MethodElement MethodUnit { get; set; }
            #endregion
        }
        #endregion
        /// <summary>
        /// Set true by the last step of a prompt. Replay is refused until then, and the flag is
        /// cleared again when replay is pressed.
        /// </summary>
        private bool isCanClickVoice = false;
        /// <summary>
        /// Wrapper that lets each word's star sprites be serialized as one entry of m_Stars, since
        /// Unity does not serialize nested lists directly.
        /// </summary>
        [Serializable]
        public class StarList
        {
            public List<SpriteRenderer> starList;
        }
        /// <summary>
        /// Numeric id of the current card's word, parsed in CreateCard and passed to
        /// Foundation.CutWsScore on weaker results.
        /// </summary>
        int curWsId;
    }
}
