/*
 * Runs the two-level word-card test. Level 1 plays a word and asks the player to pick its picture
 * from four cards; level 2 shows the picture and asks for the written word. Each level runs one
 * round per loaded card: InitGameAns fills the cards, PlayLabaSound plays the word and opens
 * clicking, OnClickGo scores one answer, and NextLevel starts the next round or shows the summary
 * panel. The summary's buttons also go through OnClickGo by AnswerID, and they restart the level,
 * move on to level 2 or end the game.
 */
using DG.Tweening;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class WordCardTestGamePhase : GamePhase
    {
        /// <summary>
        /// 点击图层
        /// </summary>
        public LayerMask layerMask;

        /// <summary>
        /// Shared input singleton. OnPhaseStart sets it, Update polls it and OnDestroy unsubscribes
        /// from it.
        /// </summary>
        MouseInputer mouseInputer;

        /// <summary>
        /// 答案列表
        /// </summary>
        public FourAnsList_WordCard1 answerGO;

        /// <summary>
        /// 答案列表
        /// </summary>
        public FourAnsList_WordCard1 answerGO2;

        /// <summary>
        /// 喇叭
        /// </summary>
        public GameObject LabaGO;
        public GameObject LabaPic;

        /// <summary>
        /// 单词图
        /// </summary>
        public SpriteRenderer WordPic;

        /// <summary>
        /// 是否显示喇叭
        /// </summary>
        private bool _showLaba = false;
        /// <summary>
        /// Setting this shows exactly one of the speaker and the word picture: true for level 1,
        /// false for level 2.
        /// </summary>
        private bool ShowLaba
        {
            get
            {
                return _showLaba;
            }
            set
            {
                _showLaba = value;
                if (_showLaba)
                {
                    LabaPic.gameObject.SetActive(true);
                    WordPic.gameObject.SetActive(false);
                }
                else
                {
                    LabaPic.gameObject.SetActive(false);
                    WordPic.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Sound of the current round's correct word. It is replayed when a card whose AnswerID is
        /// 0 is clicked.
        /// </summary>
        private string LabaSoundName;
        /// <summary>
        /// 是否可以点击
        /// </summary>
        private bool canClick = false;

        /// <summary>
        /// 4个答案ID中，选一个当正确答案，再分出来4个错误答案
        /// </summary>
        private List<int> otherAnsIdList;

        /// <summary>
        /// 正确答案_图片位置
        /// </summary>
        private int rightAnsID;

        /// <summary>
        /// 游戏级别
        /// </summary>
        private int gameLevel;

        /// <summary>
        /// 游戏循环次数
        /// </summary>
        private int gameAllLoopTime;

        /// <summary>
        /// 已经开始到第几次循环
        /// </summary>
        private int curreGameLoopTime = 0;

        /// <summary>
        /// GotoNextStep must already have filled its GameResList, because OnPhaseStart takes the
        /// list reference from it.
        /// </summary>
        public WordCardTestResPhase GameRes;

        /// <summary>
        /// 单词卡资源
        /// </summary>
        private List<WordCardTestResItem> ResList;

        /// <summary>
        /// 剩余游戏关卡
        /// </summary>
        private int allGameLevels;

        /// <summary>
        /// 是否是第一次游戏
        /// </summary>
        private bool isFirstTimeGame;

        /// <summary>
        /// 正确次数
        /// </summary>
        private int rightTimes;

        /// <summary>
        /// 错误次数
        /// </summary>
        private int wrongTimes;

        /// <summary>
        /// 需要yoyo运动的物体
        /// </summary>
        public GameObject moveGameObjectParent;

        /// <summary>
        /// 退出按钮
        /// </summary>
        public GameObject backBtn;

        /// <summary>
        /// 游戏统计页面
        /// </summary>
        public GameObject infoPanel;
        public TextMesh rightRateTextMesh;
        public TextMesh infoDescTextMesh;
        public TextMesh pingJiaTextMesh;
        public TextMesh nextBtnTextMesh;

        public GameObject navPage1;
        public GameObject navPage2;
        public GameObject levelMark1;
        public GameObject levelMark2;

        public GameObject coolPingjia;
        public GameObject greatPingjia;
        public GameObject perfectPingjia;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            // The intro sound plays alongside the level 1 setup; navPage1 is hidden only when that
            // sound finishes.
            PlaySound("gfs_dcfy", () =>
            {
                navPage1.SetActive(false);
            });
            Debug.Log("单词卡测评游戏开始啦！");
            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5, layerMask);
            // OnClickGo receives every click from here on; OnDestroy removes it again.
            mouseInputer.onClickObjDown += OnClickGo;

            ResList = GameRes.GameResList;
            // There is one round per card, so the reader's trimming gives six to eight rounds per
            // level.
            gameAllLoopTime = ResList.Count;
            // Drops by one on each -2 click: from 2 to 1 after level 1's summary, and from 1 to 0
            // after level 2's summary, which ends the game.
            allGameLevels = 2;
            isFirstTimeGame = true;
            if (isFirstTimeGame)
            {
                StartLevel1Game();
            }

            // Records two events with the SDK fetched from SDKManager.
            var sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
            sdk.OnEvent("单词卡游戏");
            sdk.OnEvent("进行游戏");
        }

        private void StartLevel1Game()
        {
            // Scores are kept per level, so both counters restart here and whenever the level is
            // restarted.
            gameLevel = 1;
            Debug.Log("GameLevel_1");
            rightTimes = 0;
            wrongTimes = 0;

            levelMark1.SetActive(true);
            levelMark2.SetActive(false);


            // Registers a callback with Foundation.OpenGameUI that, when invoked, blocks clicks
            // and dispatches GameClose; restarting level 1 registers it again.
            Foundation.OpenGameUI(() =>
            {
                canClick = false;
                Debug.Log("游戏退出 ！");
                NoticeManagerExtensions.Dispatch(EventID.GameClose, false);
            });

            InitGameAns();
        }

        private void StartLevel2Game()
        {
            gameLevel = 2;
            Debug.Log("GameLevel_2");
            rightTimes = 0;
            wrongTimes = 0;

            levelMark1.SetActive(false);
            levelMark2.SetActive(true);

            // Level 2 swaps the picture cards for the text cards; the level 1 setup does not
            // toggle them.
            answerGO.gameObject.SetActive(false);
            answerGO2.gameObject.SetActive(true);
            InitGameAns();
        }

        /// <summary>
        /// 随机答案ID
        /// </summary>
        private void GetRandomAnsId()
        {
            // Range with int bounds excludes the maximum, so the result is 1 to 4, and card index
            // rightAnsID - 1 receives the correct word.
            rightAnsID = UnityEngine.Random.Range(1, 5);
        }

        /// <summary>
        /// 开启一次新游戏
        /// </summary>
        private void InitGameAns()
        {
            // YoYoGO runs before the cards are refilled; it does nothing on its very first call.
            YoYoGO();

            StartCoroutine(InitGameAns2());
        }

        private IEnumerator InitGameAns2()
        {
            List<AudioClip> soundList = new List<AudioClip>();

            yield return new WaitForSeconds(0.2f);

            // This must run before GetOtherResID, because it replaces otherAnsIdList with an empty
            // list.
            RefreshAnswerList();
            Debug.Log($"Level {gameLevel} ({curreGameLoopTime + 1}/{gameAllLoopTime})");
            switch (gameLevel)
            {
                case 1:
                    ShowLaba = true;
                    //多选图片
                    GetRandomAnsId();
                    // The correct word's ResList index is listed first, so no distractor can
                    // repeat it.
                    otherAnsIdList.Add(curreGameLoopTime);
                    // Only level 1 sets the current word ID. GetOtherResID needs it for its
                    // paired-ID rule, so that rule has no effect in level 2.
                    _curreWordId = ResList[curreGameLoopTime].ID;
                    // Example: with rightAnsID 3, index 2 gets the round's word and indices 0, 1
                    // and 3 each get a different unused card.
                    for (int i = 0; i < answerGO.AnsList.Count; i++)
                    {
                        if (i == rightAnsID - 1)
                        {
                            answerGO.AnsList[i].WordPic.sprite = ResList[curreGameLoopTime].WordPic;
                            answerGO.AnsList[i].WordSoundName = ResList[curreGameLoopTime].WordSound.name;
                            // The clips of all four cards are gathered and handed to
                            // Foundation.AddAudioClipToList after the switch.
                            soundList.Add(ResList[curreGameLoopTime].WordSound);
                        }
                        else
                        {
                            int index = GetOtherResID();
                            answerGO.AnsList[i].WordPic.sprite = ResList[index].WordPic;
                            answerGO.AnsList[i].WordSoundName = ResList[index].WordSound.name;
                            soundList.Add(ResList[index].WordSound);
                        }
                    }
                    LabaSoundName = ResList[curreGameLoopTime].WordSound.name;
                    break;
                case 2:
                    ShowLaba = false;
                    //填写单词文字
                    GetRandomAnsId();
                    otherAnsIdList.Add(curreGameLoopTime);
                    for (int i = 0; i < answerGO2.AnsList.Count; i++)
                    {
                        if (i == rightAnsID - 1)
                        {
                            answerGO2.AnsList[i].Text.text = ResList[curreGameLoopTime].WordName;
                            answerGO2.AnsList[i].WordSoundName = ResList[curreGameLoopTime].WordSound.name;
                            soundList.Add(ResList[curreGameLoopTime].WordSound);
                        }
                        else
                        {
                            int index = GetOtherResID();
                            answerGO2.AnsList[i].Text.text = ResList[index].WordName;
                            answerGO2.AnsList[i].WordSoundName = ResList[index].WordSound.name;
                            soundList.Add(ResList[index].WordSound);
                        }
                    }
                    LabaSoundName = ResList[curreGameLoopTime].WordSound.name;
                    // Level 2 shows the round's picture as the question in place of the speaker.
                    WordPic.sprite = ResList[curreGameLoopTime].WordPic;
                    break;
                default:
                    break;
            }
            // The counter goes up after filling, so NextLevel compares a count of finished rounds.
            // With 6 cards the sixth round leaves it at 6, which equals gameAllLoopTime, and the
            // summary follows.
            curreGameLoopTime++;
            Foundation.AddAudioClipToList(soundList);
            // Clicking stays closed until the word sound in PlayLabaSound ends.
            PlayLabaFirst();
        }

        /// <summary>
        /// 点击答案
        /// </summary>
        /// <param name="arg0"></param>
        private void OnClickGo(InputData arg0)
        {
            // Clicks are ignored while a round is being set up, during result feedback and after
            // exit.
            if (!canClick)
            {
                return;
            }

            // Clicks on objects without this component do nothing.
            AnswerPicInfo_WordCard1 info = arg0.target.gameObject.GetComponent<AnswerPicInfo_WordCard1>();
            if (info == null)
            {
                return;
            }
            var clickIndex = info.AnswerID;
            // AnswerID selects the action: 99 exits, 0 replays the word, 1 to 4 answer, -1
            // restarts the level and -2 continues. Any other value only closes clicking.
            switch (clickIndex)
            {
                case 99:
                    canClick = false;
                    Debug.Log("游戏退出 ！");
                    Foundation.OpenGameUI(null, false);
                    NoticeManagerExtensions.Dispatch(EventID.GameClose, false);
                    break;

                case 0:
                    PlaySound(LabaSoundName);
                    break;
                case int value when value > 0:
                    if (rightAnsID == clickIndex)
                    {
                        // Each answer, right or wrong, closes clicking and starts NextLevel, so
                        // exactly one answer is scored per round.
                        PlaySound("new_game_test_right", null, false);
                        rightTimes++;
                        info.ShowRightAnswer(gameLevel);
                        canClick = false;

                        StartCoroutine(NextLevel());
                    }
                    else
                    {
                        PlaySound("new_game_test_wrong", null, false);
                        wrongTimes++;
                        info.ShowWrongAnswer(gameLevel);
                        // A wrong pick also marks the correct card in the current level's set.
                        switch (gameLevel)
                        {
                            case 1:
                                answerGO.AnsList[rightAnsID - 1].ShowRightAnswer(gameLevel);
                                break;
                            case 2:
                                answerGO2.AnsList[rightAnsID - 1].ShowRightAnswer(gameLevel);
                                break;
                            default:
                                break;
                        }
                        canClick = false;

                        StartCoroutine(NextLevel());
                    }
                    break;
                case -1:
                    //重新开启一个游戏
                    canClick = false;
                    // The counters reset in the StartLevel call below, and NextLevel already set
                    // the round counter to 0 before the summary opened.
                    Debug.Log("重新开始当前游戏");
                    // Restores layer 8 on the cards, speaker and back button, undoing the
                    // CloseClickLayer call in ShowGameInfo.
                    OpenClickLayer();
                    switch (gameLevel)
                    {
                        case 1:
                            StartLevel1Game();
                            break;
                        case 2:
                            StartLevel2Game();
                            break;
                        default:
                            break;
                    }
                    infoPanel.SetActive(false);
                    break;
                case -2:
                    allGameLevels--;
                    if (allGameLevels != 0)
                    {
                        canClick = false;
                        Debug.Log("下一个游戏");
                        switch (gameLevel)
                        {
                            case 1:
                                OpenClickLayer();
                                navPage2.SetActive(true);
                                PlaySound("gfs_dcrz", () =>
                                {
                                    navPage2.SetActive(false);
                                });
                                // Level 2 starts one second later while the gfs_dcrz sound plays;
                                // navPage2 hides when that sound ends.
                                StartCoroutine(DoSthWaitSomeTime(1.0f, StartLevel2Game));
                                break;
                            default:
                                break;
                        }
                        infoPanel.SetActive(false);
                    }
                    else
                    {
                        canClick = false;
                        Debug.Log("游戏结束！");
                        // GameOver dispatches GameClose one second later.
                        Foundation.OpenGameUI(null, false);
                        StartCoroutine(GameOver());
                    }
                    break;
                default:
                    canClick = false;
                    break;
            }
        }

        /// <summary>
        /// The right or wrong frame stays on screen for two seconds before the cards are reset or
        /// the summary opens.
        /// </summary>
        private IEnumerator NextLevel()
        {
            yield return new WaitForSeconds(2f);
            if (curreGameLoopTime != gameAllLoopTime)
            {
                InitGameAns();
            }
            else
            {
                // The counter is reset so that a restart or level 2 begins again from the first
                // card.
                curreGameLoopTime = 0;
                ShowGameInfo();
            }
        }

        public GameObject NewGameOverBtnPic;
        public GameObject ReGameBtn;
        public GameObject NextGameBtn;

        /// <summary>
        /// Moves the cards to layer 0 and turns clicking back on, which the summary's -1 and -2
        /// buttons need in order to reach OnClickGo.
        /// </summary>
        private void ShowGameInfo()
        {
            CloseClickLayer();
            canClick = true;
            infoPanel.SetActive(true);

            int rightTime = rightTimes;
            int wrongTime = wrongTimes;
            // Each answer adds one to rightTimes or wrongTimes, so allTime is the number of rounds
            // answered in this level.
            int allTime = rightTime + wrongTime;
            float rightRate = (float)rightTime / (float)allTime;
            string infoTxt = "共 <color=#5ed476>" + allTime + "</color> 个单词，正确 <color=#5ed476>" + rightTime + "</color> 个单词";
            string pingjiaTxt = string.Empty;
            // Examples with 6 rounds: 6 right gives 1 and excellent, 5 gives 0.833 and great, 4
            // gives 0.667 and good, and 3 gives 0.5 and not bad. Excellent and great both show
            // badge 3.
            if (rightRate == 1)
            {
                pingjiaTxt = "excellent";
                ShowPingJia(3);
            }
            else if (rightRate >= 0.8 && rightRate <= 0.99)
            {
                pingjiaTxt = "great";
                ShowPingJia(3);
            }
            else if (rightRate >= 0.6 && rightRate <= 0.79)
            {
                pingjiaTxt = "good";
                ShowPingJia(2);
            }
            else
            {
                pingjiaTxt = "not bad";
                ShowPingJia(1);
            }
            // Rounds the rate to two decimals through its string form, then scales it, so 0.833
            // becomes 0.83 and then about 83.
            float pingJiaFloat = float.Parse(rightRate.ToString("F2")) * 100;
            rightRateTextMesh.text = pingJiaFloat.ToString();

            infoDescTextMesh.text = infoTxt;
            pingJiaTextMesh.text = pingjiaTxt;

            // allGameLevels is 1 only after level 1's -2 click. So level 2's summary shows the
            // finish button, and level 1's summary shows the replay and next buttons.
            if (allGameLevels == 1)
            {
                NewGameOverBtnPic.SetActive(true);
                ReGameBtn.SetActive(false);
                NextGameBtn.SetActive(false);
            }
            else
            {
                NewGameOverBtnPic.SetActive(false);
                ReGameBtn.SetActive(true);
                NextGameBtn.SetActive(true);
            }
        }

        /// <summary>
        /// Hides all three badges, then shows cool for 1, great for 2 and perfect for 3; any other
        /// value leaves none shown.
        /// </summary>
        private void ShowPingJia(int i)
        {
            coolPingjia.SetActive(false);
            greatPingjia.SetActive(false);
            perfectPingjia.SetActive(false);
            switch (i)
            {
                case 1:
                    coolPingjia.SetActive(true);
                    break;
                case 2:
                    greatPingjia.SetActive(true);
                    break;
                case 3:
                    perfectPingjia.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves the speaker, the back button and all eight answer cards to layer 0; OpenClickLayer
        /// puts them back on layer 8.
        /// </summary>
        private void CloseClickLayer()
        {
            LabaGO.layer = 0;
            LabaPic.layer = 0;
            backBtn.layer = 0;
            // Both answer sets must hold at least four cards.
            for (int i = 0; i < 4; i++)
            {
                answerGO.AnsList[i].gameObject.layer = 0;
                answerGO2.AnsList[i].gameObject.layer = 0;
            }
        }
        private void OpenClickLayer()
        {
            LabaGO.layer = 8;
            LabaPic.layer = 8;
            backBtn.layer = 8;
            for (int i = 0; i < 4; i++)
            {
                answerGO.AnsList[i].gameObject.layer = 8;
                answerGO2.AnsList[i].gameObject.layer = 8;
            }
        }


        /// <summary>
        /// Picks a random ResList index not yet used this round and records it, so the four cards
        /// never repeat a word.
        /// </summary>
        private int GetOtherResID()
        {
            // When the current word is card 127 or 186, the indices of both cards are marked as
            // used, so neither appears as a distractor for the other.
            if (_curreWordId == 127 || _curreWordId == 186)
            {
                for (int i = 0; i < ResList.Count; i++)
                {
                    if (ResList[i].ID == 186 || ResList[i].ID == 127)
                    {
                        if (!otherAnsIdList.Contains(i))
                        {
                            otherAnsIdList.Add(i);
                        }
                    }
                }
            }
            var randomId = UnityEngine.Random.Range(0, ResList.Count);
            // Retries until an unused index comes up. This needs as many unused cards as there are
            // cards left to fill, which the reader's six-card minimum covers even after the paired
            // exclusion.
            while (otherAnsIdList.Contains(randomId))
            {
                randomId = UnityEngine.Random.Range(0, ResList.Count);
            }
            otherAnsIdList.Add(randomId);
            return randomId;
        }

        private bool hasYoYo;
        /// <summary>
        /// Skipped on its first call. Later rounds play a pass sound, slide the card group 13 units
        /// right in 0.2 s, jump it 13 units left of its start and slide it back in 0.2 s.
        /// </summary>
        private void YoYoGO()
        {
            if (!hasYoYo)
            {
                hasYoYo = true;
                return;
            }
            PlaySound("new_game_test_pass", null, false);
            var go = moveGameObjectParent.gameObject;
            var pos = go.transform.position;
            var posL = new Vector3(go.gameObject.transform.position.x - 13, go.gameObject.transform.position.y, go.gameObject.transform.position.z);
            var posR = new Vector3(go.gameObject.transform.position.x + 13, go.gameObject.transform.position.y, go.gameObject.transform.position.z);
            go.gameObject.transform.DOMove(posR, 0.2f).onComplete = () =>
            {
                go.gameObject.transform.position = posL;
                go.gameObject.transform.DOMove(pos, 0.2f);
            };
        }

        /// <summary>
        /// Returns the current level's cards to the default frame and empties otherAnsIdList and
        /// _curreWordId before a round is filled.
        /// </summary>
        void RefreshAnswerList()
        {
            _curreWordId = 0;
            //每次重新开始都要刷新一遍随机的错误id数组
            otherAnsIdList = new List<int>();

            switch (gameLevel)
            {
                case 1:
                    for (int i = 0; i < answerGO.AnsList.Count; i++)
                    {
                        answerGO.AnsList[i].WordPic.sprite = null;
                        answerGO.AnsList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "1_morenkuang", false);
                    }
                    break;
                case 2:
                    for (int i = 0; i < answerGO2.AnsList.Count; i++)
                    {
                        answerGO2.AnsList[i].CloseAllPic();
                        answerGO2.AnsList[i].Text.GetComponent<TextMesh>().text = "";
                        answerGO2.AnsList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "1_morenkuang_chang", false);
                        answerGO2.AnsList[i].Text.color = new Color(68 / 255.0f, 68 / 255.0f, 68 / 255.0f);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 最开始播放单词
        /// </summary>
        void PlayLabaFirst()
        {
            StartCoroutine(PlayLabaSound());
        }

        /// <summary>
        /// Plays the word 0.8 s after setup; clicking opens only from the callback passed with that
        /// sound.
        /// </summary>
        private IEnumerator PlayLabaSound()
        {
            yield return new WaitForSeconds(0.8f);
            PlaySound(LabaSoundName, () =>
            {
                canClick = true;
            }, true);
        }

        /// <summary>
        /// Closes clicking again, then dispatches GameClose after one second.
        /// </summary>
        private IEnumerator GameOver()
        {
            canClick = false;
            yield return new WaitForSeconds(1f);
            Debug.Log("############ 游戏结束 ###########");
            NoticeManagerExtensions.Dispatch(EventID.GameClose, false);
        }

        /// <summary>
        /// showAni plays the speaker's spread animation, and only in level 1; the result sounds
        /// pass false. callBack is handed to PlayAudio.
        /// </summary>
        private void PlaySound(string wordSoundName, Action callBack = null, bool showAni = true)
        {
            if (showAni && gameLevel == 1)
            {
                LabaPic.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "laba_kuosan", false);
            }
            var sndNotice = Pooling<SoundNotice>.From();
            sndNotice.PlayAudio(wordSoundName, false, callBack);
            Pooling<SoundNotice>.To(sndNotice);
        }

        /// <summary>
        /// Drives the shared MouseInputer every frame once OnPhaseStart has assigned it.
        /// </summary>
        private void Update()
        {
            if (mouseInputer != null)
            {
                mouseInputer.CheckInteracting();
            }

        }

        /// <summary>
        /// Unsubscribing matters because the MouseInputer singleton would otherwise keep a delegate
        /// to this destroyed component; the lines after it only clear fields.
        /// </summary>
        private void OnDestroy()
        {
            if (mouseInputer != null)
            {
                mouseInputer.onClickObjDown -= OnClickGo;
            }
            mouseInputer = null;
            answerGO = null;
            answerGO2 = null;
            LabaGO = null;
            LabaPic = null;
            WordPic = null;
            _showLaba = false;
            LabaSoundName = null;
            canClick = false;
            otherAnsIdList = null;
            rightAnsID = 0;
            gameLevel = 0;
            gameAllLoopTime = 0;
            curreGameLoopTime = 0;
            GameRes = null;
            ResList = null;
            allGameLevels = 0;
            isFirstTimeGame = false;
            rightTimes = 0;
            wrongTimes = 0;
            moveGameObjectParent = null;
            backBtn = null;
            infoPanel = null;
            rightRateTextMesh = null;
            infoDescTextMesh = null;
            pingJiaTextMesh = null;
            nextBtnTextMesh = null;
            navPage1 = null;
            navPage2 = null;
            levelMark1 = null;
            levelMark2 = null;
            coolPingjia = null;
            greatPingjia = null;
            perfectPingjia = null;
            _curreWordId = 0;
        }


        /// <summary>
        /// Calls func after the given number of seconds; it is used to delay the start of level 2.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        //1_morenkuang 默认
        //2_zhengquekuang 正确
        //3_cuowukuang 错误

        //1_morenkuang_chang 默认
        //2_zhengquekuang_chang 正确
        //3_cuowukuang_chang 错误

        private int _curreWordId;
    }
}
