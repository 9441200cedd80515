/*
 * Provides the pieces of the bubble-picking flow. PickAnswerList holds Answer records that link a
 * name and a correctness flag to a ClickResult, and offers filtered lookups plus a switch for
 * every option's collider. PickBubbleConfigPhase loads game one's resources for the first word in
 * play, then advances either at once or, on the first run, after the game-start notice.
 * PickShapeAnswerPhase takes the answer list from the level in its ReadyParam and passes it on in
 * a PickShapeParams.
 */
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 选择题，所有选项组件
    /// </summary>
    public class PickAnswerList : Jalnera.Game.AnswerComponent
    {
        //答案列表
        public List<Answer> answers;

        /// <summary>
        /// 获取答案的列表
        /// </summary>
        /// <param name="answerType"></param>
        /// <returns></returns>
        public List<GameObject> GetAnswerObjs(AnswerType answerType = AnswerType.All)
        {
            // Returns a new list on each call; an answerType outside the three handled cases adds
            // nothing.
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0, max = answers.Count; i < max; i++)
            {
                switch (answerType)
                {
                    case AnswerType.All:
                        objs.Add(answers[i].answerResult.gameObject);
                        break;
                    case AnswerType.Correct:
                        if (answers[i].isCorrect)
                            objs.Add(answers[i].answerResult.gameObject);
                        break;
                    case AnswerType.Mistake:
                        if (!answers[i].isCorrect)
                            objs.Add(answers[i].answerResult.gameObject);
                        break;
                }
            }
            return objs;
        }

        /// <summary>
        /// 获取AnswerResults列表
        /// </summary>
        /// <returns></returns>
        public List<ClickResult> GetAnswerResults()
        {
            List<ClickResult> objs = new List<ClickResult>();
            for (int i = 0, max = answers.Count; i < max; i++)
            {
                objs.Add(answers[i].answerResult);
            }
            return objs;
        }

        /// <summary>
        /// 通过GameObject获取AnswerResult组件
        /// </summary>
        /// <param name="_obj"></param>
        /// <returns></returns>
        public ClickResult GetAnswerResultFromObj(GameObject _obj)
        {
            ClickResult obj = null;
            // The loop does not stop at a match, so when several answers share the object the last
            // one wins; if none matches, null is returned.
            for (int i = 0, max = answers.Count; i < max; i++)
            {
                if (answers[i].answerResult.gameObject == _obj)
                {
                    obj = answers[i].answerResult;
                }
            }
            return obj;
        }
        /// <summary>
        /// 通过GameObject获取AnswerResult的名字
        /// </summary>
        /// <param name="_obj"></param>
        /// <returns></returns>
        public string GetAnswerNameFromObj(GameObject _obj)
        {
            // Uses the same scan as above, returning the last match's name, or an empty string if
            // nothing matches.
            string name = "";
            for (int i = 0, max = answers.Count; i < max; i++)
            {
                if (answers[i].answerResult.gameObject == _obj)
                {
                    name = answers[i].name;
                }
            }
            return name;
        }

        /// <summary>
        /// 添加一个Answer到答案列表
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_isCorrect"></param>
        /// <param name="_clickResult"></param>
        public void AddAnswer(string _name, bool _isCorrect, ClickResult _clickResult)
        {
            Answer _answer = new Answer();
            _answer.name = _name;
            _answer.isCorrect = _isCorrect;
            _answer.answerResult = _clickResult;
            answers.Add(_answer);
        }

        /// <summary>
        /// 添加一个Answer到答案列表
        /// </summary>
        /// <param name="_name"></param>
        /// <param name="_isCorrect"></param>
        /// <param name="_obj"></param>
        public void AddAnswer(string _name, bool _isCorrect, GameObject _obj)
        {
            // Objects without a ClickResult are skipped silently, and no Answer is added for them.
            ClickResult cr = _obj.GetComponent<ClickResult>();
            if (cr != null)
            {
                AddAnswer(_name, _isCorrect, cr);
            }
        }

        /// <summary>
        /// 清空选择题的选项
        /// </summary>
        public void DeleteAll()
        {
            // A null list stays null; otherwise the options are emptied and replaced with a fresh
            // list.
            if (answers != null)
            {
                answers.Clear();
                answers = new List<Answer>();
            }
        }

        public void ChangeAnswerColliderState(bool isOpen)
        {
            // Options whose ClickResult has no Collider are left untouched.
            for (int i = 0, max = this.answers.Count; i < max; i++)
            {
                Collider col = this.answers[i].answerResult.GetComponent<Collider>();
                if (col != null)
                {
                    col.enabled = isOpen;
                }
            }
        }
    }

    /// <summary>
    /// 点击内容
    /// </summary>
    [System.Serializable]
    public class Answer
    {
        public string name;//答案名称
        public bool isCorrect;//是否是正确答案
        public ClickResult answerResult;//页面实例化之后返回的Obj，用来做点击判断
    }

    /// <summary>
    /// 选泡泡的配置阶段
    /// </summary>
    public class PickBubbleConfigPhase : GamePhase
    {
        [SerializeField]
        GameSourceReader_1 m_Game1Res;

        ReadyParam readyParam;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            readyParam = param as ReadyParam;
            // param must be a ReadyParam, because the as cast gives null otherwise and reading
            // curCount then throws. Only the first run, where curCount is 1, listens for the
            // game-start notice.
            if (readyParam.curCount == 1)
            {
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_START, GameStart);
            }

            string gameStageID = Foundation.GetReadyGamePhase().GameStageID;
            GetConfig(gameStageID);
        }

        /// <summary>
        /// 拿到配置
        /// </summary>
        /// <param name="stageid"></param>
        private void GetConfig(string stageid)
        {
            // The first key of curPlayWordTrueIdList, converted to a string, becomes the word id
            // for game one's resources.
            var word = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            SetRes(word);

            // For example, when curCount is 2 the phase advances here at once, while curCount 1
            // without simulated words waits for GameStart.
            if(readyParam.curCount != 1 || Foundation.curClientConfig.isSimulateWord)
            {//不是第一次启动或需要模拟单词时直接进入下一步，否则等待开始通知
                Next(null, null);
            }
        }
        /// <summary>
        /// 收到开始通知 第一次进入时进入下一步
        /// </summary>
        /// <param name="param"></param>
        private void GameStart(ref INotice param)
        {
            // Unregisters before advancing, so a repeated notice cannot advance the phase a second
            // time.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_START, GameStart);
            Next(null, null);
        }

        /// <summary>
        /// 拿到指引的内容
        /// </summary>
        /// <param name="word"></param>
        private void SetRes(string word)
        {
            // WordID is set before Init runs; Game1InitAnimPhase later reads this reader's sprites
            // and clips through Game1Res.
            m_Game1Res.WordID = word;
            m_Game1Res.Init();
        }

        public GameSourceReader_1 Game1Res
        {
            get
            {
                return this.m_Game1Res;
            }
        }
    }

    /// <summary>
    /// 选泡泡环节最后一个环节
    /// </summary>
    public class PickShapeAnswerPhase : GamePhase
    {
        private PickAnswerList m_AnswerList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);

            ReadyParam readyParam = param as ReadyParam;
            // If param is not a ReadyParam, or the level has no answer, m_AnswerList keeps its
            // current value, which is null once Purge has run; the as cast also gives null for any
            // other answer type.
            if (readyParam != null)
            {
                LevelComponent level = readyParam.levelParam;
                if (level != null && level.answer != null)
                {
                    this.m_AnswerList = level.answer as PickAnswerList;
                }
            }

            PickShapeParams nParam = new PickShapeParams();
            nParam.answerList = m_AnswerList;

            // The next phase receives the list through PickShapeParams.answerList, and that list
            // may be null.
            Next(nParam, null);
        }

        protected override void Purge()
        {
            base.Purge();

            m_AnswerList = null;
        }
    }

    /// <summary>
    /// 选泡泡下一个流程参数
    /// </summary>
    public class PickShapeParams : IGamePhaseParam
    {
        public PickAnswerList answerList;
    }
}
