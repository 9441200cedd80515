/*
 * Sets up each round of the card-picking game before the click phase takes over. On stage 1 it
 * reads the stage rows for stageType from config, chooses the target ids and starts the resource
 * reader. GameInit then runs either from the resources-loaded notice or directly. GameInit
 * collects the group's resources and finds the target's audio. After 0.4 s it shows one random
 * card group, gives the target ids to randomly chosen pickable cards and fills the remaining cards
 * with other ids. It then drops the cards one after another and plays the hint, which opens input.
 * The click phase calls JudgeCardIsCanPick and PickCrab, which move the target from the first id
 * to the second.
 */
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Jalnera.Game;
using Jalnera.Framework;

namespace Jalnera.Game
{
    public class KnockToothInitPhase : GamePhase
    {

        /// <summary>
        /// Overwritten from the stage row at each phase start. SetRes reads it to choose between
        /// fixed and random letter case.
        /// </summary>
        [SerializeField] private bool isCaseSensitive = false;//是否大小写混合游戏
        public GameSourceReader_Review_Crab gameSourceReader_Review_Crab;
        private int curGroupIndex;
        /// <summary>
        /// Candidate card layouts. The layout whose index equals a random value in [0, Count) is
        /// shown, so the indices need to run from 0 to Count-1 for a layout to be found.
        /// </summary>
        public List<CrabPuzzleGroup> crabPuzzleGroups;
        /// <summary>
        /// Passed to every card's Fall to choose its drop sounds.
        /// </summary>
        public bool isWhale;

        private List<CrabCard> m_CrabCards;

        [SerializeField] private PickAnswerList pickAnswerList;

        private ProxyEnMissions proxyEnMissions;

        private IReadyGamePhase readyGamePhase;

        /// <summary>
        /// Maps each target slot to the number of cards that must show that target. The keys also
        /// index curPlayWordList.Keys.
        /// </summary>
        public KeyValueList<int, int> curWordCount = new KeyValueList<int, int>();
        private List<CrabResources> curCrabResources = new List<CrabResources>();
        private List<string> curGroupWordList = new List<string>();//当前的组单词
        /// <summary>
        /// Target ids for the whole game, keyed by numeric id. Built only on stage 1 and kept for
        /// the later stages.
        /// </summary>
        private KeyValueList<int, string> curPlayWordList;
        /// <summary>
        /// Config rows matching stageType, appended on stage 1 and indexed by CurPlayIndex - 1.
        /// </summary>
        private List<KnockToothStageData> stageDataList = new List<KnockToothStageData>();

        public int stageType = 1;//0代表单词阶段1代表字母阶段
        private int wordCount;//当前单词数量
        protected int mCurPlayIndex;//当前执行第几个stage
        private int correctCount;//当前目标单词正确数量

        private JSONObject mCurStageData;
        public string curCorrectWord { get; set; }
        public string curCorrectWordAudioName { get; set; }//当前单词音频名字
        public AudioClip curHintWordAudio { get; set; }//当前单词提示音频
        KeyValueList<int, string> wordPairList = new KeyValueList<int, string>();//index  单词名
        /// <summary>
        /// Key 0 holds the card indices for the first target; key 1 exists only when wordCount is 2
        /// and holds the indices for the second.
        /// </summary>
        KeyValueList<int, List<int>> wordIndexList = new KeyValueList<int, List<int>>();//word编号  index
        /// <summary>
        /// While true and two targets exist, cards of the second target cannot be picked. PickCrab
        /// clears it once the first target is complete.
        /// </summary>
        bool isJudge = true;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Input stays closed until the hint that follows the card drop finishes.
            MouseInputer.Instance.CloseInput();
            curWordCount.Clear();
            curCrabResources.Clear();
            curGroupWordList.Clear();
            isJudge = true;
            curCount = 0;
            passCount = 0;
            isResetSensitive = false;

            proxyEnMissions = DataManager.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            
            readyGamePhase = Foundation.GetReadyGamePhase();
            mCurPlayIndex = readyGamePhase.CurPlayIndex;//获取当前是第几个ready进来的

            // Only stage 1 reads config and chooses the target list; later stages reuse what is
            // stored on this component.
            if (mCurPlayIndex == 1)
            {
                GetConfig("stage_1_conf");
                curPlayWordList = new KeyValueList<int, string>();

                if (stageType == 1)
                {
                    KeyValueList<int, List<int>> feedbackList_letter = new KeyValueList<int, List<int>>();
                    if (Foundation.curClientConfig.isSimulateWord)
                    {
                        feedbackList_letter.Put(9, new List<int> { 107, 108 });
                        feedbackList_letter.Put(15, new List<int> { 110, 109, 111 });
                        curPlayWordList.Put(9, "i");
                        curPlayWordList.Put(15, "o");
                    }
                    else
                    {
                        // Only the first two entries of the review list become targets, each
                        // stored under its letter id with its name.
                        feedbackList_letter = AllLettersData.Instance.GetReviewList(5, proxyEnMissions.ReviewGroupId, 2);

                        for (int i = 0; i < feedbackList_letter.Size; i++)
                        {
                            if (i < 2)
                            {
                                LetterData letterData = AllLettersData.Instance.GetLetterData(feedbackList_letter.Keys[i]);
                                curPlayWordList.Put(letterData.letterId, letterData.letterName);
                            }
                        }
                    }

                }
                else
                {
                    curPlayWordList = Foundation.curPlayWordTrueIdList;
                }
            }

            // Stage rows are indexed from 0, while CurPlayIndex starts at 1.
            wordCount = stageDataList[mCurPlayIndex - 1].wordCount;
            isCaseSensitive = stageDataList[mCurPlayIndex - 1].isCaseSensitive;
            correctCount = stageDataList[mCurPlayIndex - 1].curCorrectCount;
            int curIndex = stageDataList[mCurPlayIndex - 1].curWordIndex;//当前单词词序
            // Example: wordCount 2 with correctCount 3 gives keys 0 and 1, each needing 3 cards.
            // wordCount 1 with curWordIndex 2 gives only key 1, so the second id in
            // curPlayWordList is the target.
            for (int i = 0; i < wordCount; i++)
            {
                if (wordCount == 1 && curIndex != 1)
                {
                    curWordCount.Put(curIndex - 1, correctCount);
                }
                else
                {
                    curWordCount.Put(i, correctCount);
                }
            }

            // Targets are handled as the text of their numeric id, so an id of 9 becomes "9"; card
            // wordName values are compared the same way.
            curCorrectWord = curPlayWordList.Keys[curIndex - 1].ToString();

            if (mCurPlayIndex == stageDataList.Count)
            {
                readyGamePhase.StageNext = -1;
            }
            else
            {
                readyGamePhase.StageNext = 0;
            }

            // The first stage loads the resources, also when it is the only stage.
            if (mCurPlayIndex == 1)
            {
                if (!Foundation.curClientConfig.isSimulateWord)
                {//不是模拟单词，把获取资源，初始化资源的notice注册
                    // Without simulation, GameInit waits for the resources-loaded notice.
                    // GameStart unregisters itself, so the notice starts the game only once.
                    NoticeManager.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
                }
                gameSourceReader_Review_Crab.WordID = curCorrectWord;
                gameSourceReader_Review_Crab.Init();
            }

            // Later stages, and simulation runs where no notice handler is registered, call
            // GameInit directly.
            if (readyGamePhase.CurPlayIndex != 1 || Foundation.curClientConfig.isSimulateWord)
            {//不是第一次进来执行游戏逻辑，因为第一次进游戏阶段，在GameSourceReader_Review.OnInitialized中会发出开始游戏消息。
                GameInit();
            }
        }

        private void GetConfig(string stageId)
        {
            // Resolves the stage key to a data-source id. If no data source comes back,
            // stageDataList is left unchanged.
            int dataId = Foundation.GameConfigs.GetValue("configs", stageId).AsInt;
            mCurStageData = Foundation.GetDataSource(dataId);
            if (mCurStageData == null)
            {
                return;
            }
            int mCurStageDataCount = mCurStageData.Count;//当前xml文件关卡中的某一关卡数量
            for (int i = 0; i < mCurStageDataCount; i++)
            {
                // Numeric fields are read as floats and truncated by the int cast; only rows whose
                // game_type matches stageType are kept.
                if ((int)mCurStageData[i]["game_type"].f == stageType)
                {
                    KnockToothStageData dataTemp = new KnockToothStageData
                    {
                        stageId = (int)mCurStageData[i]["id"].f,
                        stageType = stageType,
                        wordCount = (int)mCurStageData[i]["word_count"].f,
                        curCorrectCount = (int)mCurStageData[i]["cur_correct_count"].f,
                        curWordIndex = (int)mCurStageData[i]["cur_word_index"].f,
                        isCaseSensitive = mCurStageData[i]["is_case_sensitive"].b,
                    };

                    stageDataList.Add(dataTemp);
                }
            }
        }

        protected virtual void GameInit()
        {
            InitData();//初始化数据
            // Order matters: InitData fills curCrabResources for SetRes, and SetCurCorrectRes sets
            // the hint clip that is played after the cards fall.
            SetCurCorrectRes();
            InitAnim();//初始化动画
            StartCoroutine(SetAnswer());
        }

        /// <summary>
        /// 游戏开始
        /// </summary>
        private void GameStart(ref INotice param)
        {
            NoticeManager.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            GameInit();

        }

        /// <summary>
        /// Scans every loaded resource for the current target, and the last match wins. If nothing
        /// matches, the previous audio values stay and the old hint clip is added to the list
        /// again.
        /// </summary>
        private void SetCurCorrectRes()
        {
            var max = gameSourceReader_Review_Crab.CurCrabResources.Count;
            for (int i = 0; i < max; i++)
            {
                if (gameSourceReader_Review_Crab.CurCrabResources[i].word == curCorrectWord)
                {
                    curCorrectWordAudioName = gameSourceReader_Review_Crab.CurCrabResources[i].wordAudio.name;
                    curHintWordAudio = gameSourceReader_Review_Crab.CurCrabResources[i].wordHintAudio;
                }

            }

            Foundation.AddAudioClipToList(curHintWordAudio);//添加提示音频到list中
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            //Get 数据
            if (proxyEnMissions == null)
            {
                proxyEnMissions = DataManager.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            }

            GameSettingComponent gameSettingComponent = Jalnera.Framework.Components.Cores.ComponentSingletons.Get<GameSettingComponent>(CoreConsts.COMP_SETTING);
            if (gameSettingComponent != null && gameSettingComponent.clientConfig != null)
            {
                if (gameSettingComponent.clientConfig.isSimulateWord)
                {
                    curGroupWordList = new List<string> { "A", "E", "I", "O", "U" };
                }
                else
                {
                    curGroupWordList = proxyEnMissions.MissionDataOperater.GetCurGroupWordsStr();
                }
            }

            // Adds, in WordIdGroupList order, each loaded resource whose word matches a group id
            // without regard to case. A duplicate in either list adds repeated entries, and
            // curCrabResources is cleared only at phase start.
            int max = gameSourceReader_Review_Crab.WordIdGroupList.Count;
            int max2 = gameSourceReader_Review_Crab.CurCrabResources.Count;
            for (int i = 0; i < max; i++)
            {
                for (int j = 0; j < max2; j++)
                {
                    if (string.Equals(gameSourceReader_Review_Crab.CurCrabResources[j].word, gameSourceReader_Review_Crab.WordIdGroupList[i], System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        curCrabResources.Add(gameSourceReader_Review_Crab.CurCrabResources[j]);
                    }
                }
            }
        }

        protected virtual void InitAnim()
        {

        }

        /// <summary>
        /// The 0.4 s delay comes before the answer list is cleared and a group is chosen.
        /// </summary>
        IEnumerator SetAnswer()
        {
            yield return new WaitForSeconds(0.4f);
            pickAnswerList.DeleteAll();
            curGroupIndex = Random.Range(0, crabPuzzleGroups.Count);

            int max = crabPuzzleGroups.Count;
            for (int i = 0; i < max; i++)
            {
                // Every group must have a first card, because that card's parent is shown or
                // hidden as the group root.
                crabPuzzleGroups[i].crabCards[0].transform.parent.gameObject.SetActive(false);
                if (crabPuzzleGroups[i].index == curGroupIndex)
                {
                    m_CrabCards = crabPuzzleGroups[i].crabCards;
                    m_CrabCards[0].transform.parent.gameObject.SetActive(true);
                }
            }

            if (m_CrabCards != null && m_CrabCards.Count != 0)
            {
                allCardCount = m_CrabCards.Count;
                // Runs before the loop so that SetRes can look up which card indices carry
                // targets.
                RandomWordIndex();
                for (int i = 0; i < allCardCount; i++)
                {
                    m_CrabCards[i].Init();
                    // Physics stays off until each card's Fall tween completes.
                    m_CrabCards[i].cardCollider.enabled = false;
                    m_CrabCards[i].cardRigidbody.isKinematic = true;

                    if (m_CrabCards[i].isPick)
                    {
                        m_CrabCards[i].cardIndex = i;
                        SetRes(m_CrabCards[i], i);
                        // A card counts as a review answer when its numeric wordName is one of the
                        // target ids. int.Parse throws if wordName is not numeric.
                        bool isReview = curPlayWordList.Keys.Contains(int.Parse(m_CrabCards[i].wordName));
                        pickAnswerList.AddAnswer(m_CrabCards[i].gameObject.name, isReview, m_CrabCards[i].clickResult);
                    }

                    // Lifted 10 units above its resting spot so that Fall drops it back into
                    // place.
                    m_CrabCards[i].transform.localPosition = m_CrabCards[i].initPos + new Vector3(0f, 10f, 0f);
                }
            }

            StartCoroutine(Fall(m_CrabCards));
        }

        /// <summary>
        /// Picks distinct pickable indices for each target. Example: with 8 pickable cards and
        /// counts 3 and 2, three indices get the first target's id, and two of the remaining five
        /// get the second target's id.
        /// </summary>
        private void RandomWordIndex()
        {
            wordPairList = new KeyValueList<int, string>();
            wordIndexList = new KeyValueList<int, List<int>>();
            List<int> list = new List<int>();
            int count = curWordCount[curWordCount.Keys[0]];//两种word则返回第一个单词的（小/大）写字母数量
            List<int> range = new List<int>();
            for (int i = 0; i < allCardCount; i++)
            {
                if (m_CrabCards[i].isPick)
                {
                    range.Add(i);
                }
            }

            RanNumList(count, range, ref list);

            for (int i = 0; i < count; i++)
            {
                // Taking chosen indices out of range keeps the second target off the cards already
                // used by the first.
                range.Remove(list[i]);
                wordPairList.Put(list[i], curPlayWordList.Keys[curWordCount.Keys[0]].ToString());
            }
            wordIndexList.Put(0, list);
            if (wordCount == 2)
            {
                list = new List<int>();
                count = curWordCount[curWordCount.Keys[1]];//两种word则返回第二个单词的（小/大）写字母数量
                RanNumList(count, range, ref list);

                for (int i = 0; i < count; i++)
                {
                    wordPairList.Put(list[i], curPlayWordList.Keys[curWordCount.Keys[1]].ToString());
                }

                wordIndexList.Put(1, list);
            }
        }
        /// <summary>
        /// Example: with 10 cards, the last drop starts 0.72 s after the first; the hint and Next
        /// follow 0.5 s later.
        /// </summary>
        IEnumerator Fall(List<CrabCard> _CrabCards)
        {
            int max = _CrabCards.Count;
            for (int i = 0; i < max; i++)
            {
                _CrabCards[i].Fall(jumpCurve, isWhale);

                yield return new WaitForSeconds(0.08f);
            }
            yield return new WaitForSeconds(0.5f);
            PlayHint(true);
            Next();
        }


        public void PlayHint(bool isOpen)
        {
            // With isOpen, the hint's completion callback reopens input; the other branch only
            // plays the hint.
            if (isOpen)
            {
                Foundation.PlayGameAudio(curHintWordAudio.name, 2, false, OpenInput);
            }else
            {
                Foundation.PlayGameAudio(curHintWordAudio.name, 2);//播提示音
            }
            
            HintAnim();
        }
        protected virtual void HintAnim()
        {

        }

        private void OpenInput()
        {
            MouseInputer.Instance.OpenInput();
        }

        public List<CrabCard> CrabCards
        {
            get { return m_CrabCards; }

        }


        /// <summary>
        /// With a single target every card may be picked. With two targets, cards listed under key
        /// 1 are refused until PickCrab clears isJudge, and the click phase scores a refused card
        /// as wrong.
        /// </summary>
        public bool JudgeCardIsCanPick(CrabCard crabCard)
        {
            if (isJudge)
            {
                if (wordIndexList.Keys.Count == 1)
                {
                    return true;
                }
                else
                {
                    if (wordIndexList[1].Contains(crabCard.cardIndex))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
        }

        int curCount = 0;
        int passCount = 0;
        bool isResetSensitive = false;
        public void PickCrab()
        {
            // Picks are counted only when two targets exist. Example: with counts 3 and 2, the
            // third correct pick reaches curWordCount[0]. It closes input, moves curCorrectWord to
            // the second id, loads that id's audio, and plays the hint that reopens input.
            if (curWordCount.Keys.Count > 1)
            {
                curCount++;
                if (curCount == curWordCount[0])
                {
                    MouseInputer.Instance.CloseInput();
                    isJudge = false;
                    curCorrectWord = curPlayWordList.Keys[1].ToString();
                    SetCurCorrectRes();
                    curCount = 0;
                    passCount++;
                    if (passCount != curWordCount.Keys.Count)
                    {//只有两个单词时（大小写，A-a，H-h，B-b.。。。。），才执行这个
                        PlayHint(true);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the card its target id from wordPairList, or a random non-target id. It then
        /// copies the matching resource's id, sprite and audio onto the card; with no matching
        /// resource, the card keeps its earlier state.
        /// </summary>
        private void SetRes(CrabCard fc, int index)
        {

            string word = "";
            if (wordPairList.IsContainsKey(index))
            {
                word = wordPairList[index];
            }
            else
            {
                RandomWord(ref word);
            }

            int max = curCrabResources.Count;
            for (int i = 0; i < max; i++)
            {
                CrabResources data = curCrabResources[i];
                if (word == data.word)
                {
                    fc.wordName = data.word;
                    bool isReview = curPlayWordList.Keys.Contains(int.Parse(fc.wordName));
                    // This branch applies to target cards in stages needing two correct cards. In
                    // case-sensitive stages the first such card of the phase shows the capital
                    // form and the later ones the lowercase form; otherwise each card's case is a
                    // coin flip.
                    if (correctCount == 2 & isReview)
                    {
                        if (isCaseSensitive)
                        {
                            if (!isResetSensitive)
                            {
                                fc.word.sprite = data.capital;
                                isResetSensitive = true;
                            }
                            else
                            {
                                fc.word.sprite = data.lowercase;
                            }
                        }
                        else
                        {
                            if (Random.Range(0, 2) == 0)
                            {
                                fc.word.sprite = data.capital;
                            }
                            else
                            {
                                fc.word.sprite = data.lowercase;
                            }
                        }
                    }
                    else
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            fc.word.sprite = data.capital;
                        }
                        else
                        {
                            fc.word.sprite = data.lowercase;
                        }
                    }

                    fc.wordAudio = data.wordAudio;
                    // Registered so that the click phase can play this clip by its name.
                    Foundation.AddAudioClipToList(data.wordAudio);
                }
            }
        }

        /// <summary>
        /// Draws again whenever the drawn id is one of the targets, so the card receives a
        /// distractor.
        /// </summary>
        private void RandomWord(ref string word)
        {
            int index = Random.Range(0, curGroupWordList.Count);
            var temp = gameSourceReader_Review_Crab.WordIdGroupList[index];
            bool isRepeat = curPlayWordList.Keys.Contains(int.Parse(temp));
            if (isRepeat)
            {
                RandomWord(ref word);
                return;
            }

            word = temp;
        }

        protected override void Purge()
        {
            base.Purge();
            if (m_CrabCards != null)
            {
                Utils.Reclaim(ref m_CrabCards, true, false);
            }
        }

        /// <summary>  
        /// 返回从总基数（基数大小不小于数量，如：总基数为9，数量为4）中随机（不重复）几个数  
        /// </summary>  
        /// <param name="count">数量</param>  
        /// <param name="range">总基数</param>  
        private void RanNumList(int count, List<int> range, ref List<int> result)
        {
            // Adds random distinct values from range to result until it holds count of them,
            // drawing again after a duplicate. If range holds fewer than count values, it logs and
            // leaves result unchanged.
            if (range.Count < count)
            {
                Debug.Log("基数太小!");
                return;
            }
            int n = Random.Range(0, range.Count);
            int r = range[n];
            if (result.Contains(r))
            {
                RanNumList(count, range, ref result);
            }
            else
            {
                result.Add(r);
                if (result.Count < count)
                {
                    RanNumList(count, range, ref result);
                }
            }
        }

        private int allCardCount;
        public AnimationCurve jumpCurve;

        private void OnDestroy()
        {
            gameSourceReader_Review_Crab = null;
            crabPuzzleGroups = null;
            curCorrectWord = null;
            curCorrectWordAudioName = null;
            curHintWordAudio = null;
            isCaseSensitive = false;

            curGroupIndex = 0;
            m_CrabCards = null;

            pickAnswerList = null;
            proxyEnMissions = null;
            readyGamePhase = null;

            curWordCount = null;
            curCrabResources = null;
            curGroupWordList = null;
            curPlayWordList = null;
            stageDataList = null;

            wordCount= 0;
            mCurPlayIndex= 0;
            correctCount = 0;
        }

    }
    /// <summary>
    /// Card layout set in the inspector; index is compared with the randomly chosen group number.
    /// </summary>
    [System.Serializable]
    public class CrabPuzzleGroup
    {
        public int index;
        public List<CrabCard> crabCards;
    }
    /// <summary>
    /// One config row for a stage; curWordIndex counts from 1 into the target list.
    /// </summary>
    public class KnockToothStageData
    {
        public int stageId;
        public int stageType;
        public int wordCount;
        public int curCorrectCount;
        public bool isCaseSensitive;
        public int curWordIndex;
    }
}
