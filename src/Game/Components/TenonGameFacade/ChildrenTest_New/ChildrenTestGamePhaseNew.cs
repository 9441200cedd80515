/*
 * Runs the new children's assessment as a game phase. OnPhaseStart reads the question count,
 * subscribes to mouse clicks and shows the start page; FuLe then moves on to the first row. Each
 * NextQuestion reads one config row, fills the answer sprites or texts, and activates the page for
 * that que_type, passing the question content to its Init. An answer click closes input, updates
 * Foundation's right and wrong counters, plays the feedback sound and waits one second before the
 * next row; after the last row, GameOver turns the share of right answers into a level and sends
 * it. This class only turns canClick on at the end of a sound replay, so opening input for each
 * question depends on canClick being set from outside.
 */
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    /// <summary>
    /// 新版孩子测评：起始页之后按配置逐题显示题目页和三个答案，每题只答一次，
    /// 答对、答错计入成绩，最后一题后按答对的比例上传测评结果。
    /// <para>配置 en_game_children_test_new_config：第 "1" 行 allNum 为题数；第 i 行 que_type 为题目页
    /// (1 文字，2 发音+文字，3 随机图片，4 文字+图片)，que 为题目内容，ans_type 为答案形式(0 文字，1 图片)，
    /// ans 为 ';' 分隔的三个答案，right 为正确答案序号(从 1 开始；随机图片题为 0 时取随机到的图片)。</para>
    /// </summary>
    public class ChildrenTestGamePhaseNew : GamePhase
    {
        private const string CONFIG_NAME = "en_game_children_test_new_config";

        public LayerMask layerMask;

        /// <summary>
        /// Answer images are looked up through GetSprite using the names from the ans column.
        /// </summary>
        public ChildrenTestResPhaseNew resPhase;

        /// <summary>
        /// 题目页：0 为起始页，其余下标对应 que_type
        /// </summary>
        public List<ChildrenTestNewQuestionInfoBase> questionPages = new List<ChildrenTestNewQuestionInfoBase>();

        /// <summary>
        /// 图片答案
        /// </summary>
        public List<SpriteRenderer> answerPics = new List<SpriteRenderer>();

        /// <summary>
        /// 文字答案
        /// </summary>
        public List<TextMesh> answerTexts = new List<TextMesh>();

        /// <summary>
        /// 题目文字的默认位置
        /// </summary>
        public Transform textOriginPos;

        /// <summary>
        /// 图片答案或第 30 题时题目文字的位置
        /// </summary>
        public Transform bakePoint;

        /// <summary>
        /// 起始页结束后喇叭的位置
        /// </summary>
        public Transform labaOriginPos;

        /// <summary>
        /// Gates every click in OnClickGo. It is false from phase start, after each answer and
        /// while the question sound replays.
        /// </summary>
        [HideInInspector] public bool canClick;
        /// <summary>
        /// The sound replayed when the speaker is clicked. It is cleared after each answer, so the
        /// speaker does nothing until it is set again.
        /// </summary>
        [HideInInspector] public string curreSoundName;
        /// <summary>
        /// Index into the ';'-split que entries, drawn again for every question. When right is 0,
        /// it also decides the correct answer.
        /// </summary>
        [HideInInspector] public int randomId;
        /// <summary>
        /// 1-based config row of the current question; 0 while the start page is shown.
        /// </summary>
        [HideInInspector] public int curreGame;
        [HideInInspector] public ChildrenTestNewAnswerType answerType;

        private MouseInputer mouseInputer;
        /// <summary>
        /// Page of the current question. It is null when que_type has no matching page, and then
        /// every click is ignored.
        /// </summary>
        private IChildrenTestNewQueInfo curPage;
        private int allGameNum;
        /// <summary>
        /// 0-based index into answerPics or answerTexts, one less than the config's 1-based right.
        /// </summary>
        private int rightIndex;
        /// <summary>
        /// Set only by GameOver. It stops Update from polling input and stops the replay callback
        /// from reopening clicks.
        /// </summary>
        private bool isGameOver;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            isGameOver = false;
            canClick = false;
            curreGame = 0;
            // If allNum is 0 or missing, the first NextQuestion goes straight to GameOver.
            allGameNum = Foundation.GetConfValueByName(CONFIG_NAME, "1", "allNum").AsInt;

            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5f, layerMask);
            // GameOver and Purge both remove this handler. Subscribing again without removing it
            // would run OnClickGo twice per click.
            mouseInputer.onClickObjDown += OnClickGo;

            // All answer slots are hidden so the start page appears alone.
            ShowAnswers(false);
            // Index 0 is the start page, and its Init receives an empty string.
            ShowPage(0, string.Empty);
        }

        /// <summary>
        /// 起始页讲完，开始第一题
        /// </summary>
        public void FuLe()
        {
            NextQuestion();
        }

        private void NextQuestion()
        {
            // For example, with allGameNum 10, answering row 10 makes curreGame 11, which ends the
            // game.
            curreGame++;
            if (curreGame > allGameNum)
            {
                GameOver();
                return;
            }
            string row = curreGame.ToString();
            int queType = Foundation.GetConfValueByName(CONFIG_NAME, row, "que_type").AsInt;
            string que = Foundation.GetConfValueByName(CONFIG_NAME, row, "que").Value;
            answerType = Foundation.GetConfValueByName(CONFIG_NAME, row, "ans_type").AsInt == 1
                ? ChildrenTestNewAnswerType.Pictures : ChildrenTestNewAnswerType.Texts;
            string[] answers = Foundation.GetConfValueByName(CONFIG_NAME, row, "ans").Value.Split(';');
            // right values 1 to 3 become 0 to 2. A right of 0 or a missing value becomes -1 and is
            // replaced just below.
            rightIndex = Foundation.GetConfValueByName(CONFIG_NAME, row, "right").AsInt - 1;
            // 随机图片题：从题目的图片中随机显示一张，未指定答案时正确答案即为这张
            randomId = Random.Range(0, que.Split(';').Length);
            // For example, que "a;b;c" gives randomId 0, 1 or 2, because the integer Random.Range
            // excludes its maximum. With right 0, the answer slot at that same index becomes the
            // correct one.
            if (rightIndex < 0)
            {
                rightIndex = randomId;
            }

            // SetAnswers chooses pictures or texts from answerType, so answerType has to be
            // assigned before this call.
            SetAnswers(answers);
            ShowPage(queType, que);
        }

        private void ShowPage(int index, string val)
        {
            for (int i = 0; i < questionPages.Count; i++)
            {
                // Only the page at index stays active. An index beyond the list hides every page.
                questionPages[i].gameObject.SetActive(i == index);
            }
            // A page that does not implement IChildrenTestNewQueInfo leaves curPage null, which
            // blocks all clicks.
            curPage = index < questionPages.Count ? questionPages[index] as IChildrenTestNewQueInfo : null;
            if (curPage != null)
            {
                curPage.Init(val);
            }
        }

        private void SetAnswers(string[] answers)
        {
            bool isPic = answerType == ChildrenTestNewAnswerType.Pictures;
            for (int i = 0; i < answerPics.Count; i++)
            {
                // Only the first answers.Length slots are shown; extra slots are hidden and extra
                // answers are ignored.
                bool show = isPic && i < answers.Length;
                answerPics[i].gameObject.SetActive(show);
                if (show)
                {
                    answerPics[i].sprite = resPhase.GetSprite(answers[i]);
                }
            }
            for (int i = 0; i < answerTexts.Count; i++)
            {
                bool show = !isPic && i < answers.Length;
                answerTexts[i].gameObject.SetActive(show);
                if (show)
                {
                    // A '#' in the config text becomes a line break.
                    answerTexts[i].text = answers[i].Replace("#", "\n");
                }
            }
        }

        private void ShowAnswers(bool show)
        {
            for (int i = 0; i < answerPics.Count; i++)
            {
                answerPics[i].gameObject.SetActive(show);
            }
            for (int i = 0; i < answerTexts.Count; i++)
            {
                answerTexts[i].gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// 点喇叭重播题目音；点答案判断对错，每题只答一次
        /// </summary>
        private void OnClickGo(InputData arg0)
        {
            if (!canClick || arg0.target == null || curPage == null)
            {
                return;
            }
            GameObject go = arg0.target.gameObject;
            // Any object whose name contains "laba" counts as the speaker. It replays only while a
            // sound name is set.
            if (go.name.Contains("laba") && !string.IsNullOrEmpty(curreSoundName))
            {
                // Input stays closed during the replay. The callback reopens it unless the game
                // has ended in the meantime.
                canClick = false;
                curPage.PlaySound(curreSoundName, true, () =>
                {
                    curPage.ControlLabaAni(false);
                    canClick = !isGameOver;
                });
                return;
            }
            // The clicked object is searched for only in the list that matches answerType.
            // Anything else gives -1 and is ignored.
            int index = answerType == ChildrenTestNewAnswerType.Pictures
                ? answerPics.FindIndex(p => p.gameObject == go)
                : answerTexts.FindIndex(t => t.gameObject == go);
            if (index < 0)
            {
                return;
            }
            // Closing input here is what limits each question to one answer.
            canClick = false;
            bool isRight = index == rightIndex;
            // The counters change only while IsCheckMistake is on, and GameOver turns it off.
            if (Foundation.IsCheckMistake)
            {
                if (isRight)
                {
                    Foundation.DataCorrect++;
                }
                else
                {
                    Foundation.DataMistake++;
                }
            }
            Foundation.PlayGameAudio(isRight ? "right" : "wrong");
            // Clearing the sound name stops the speaker from replaying the previous question's
            // sound.
            curreSoundName = null;
            StartCoroutine(WaitNextQuestion());
        }

        private IEnumerator WaitNextQuestion()
        {
            // The wait gives the right or wrong sound one second before the next question appears.
            yield return new WaitForSeconds(1f);
            NextQuestion();
        }

        /// <summary>
        /// 结束测评：像旧版测评一样上传测评结果(SaveEvluationResult)，级别由答对、答错的比例得出；
        /// 像旧版一样 eval_level 是开课的级别（不超过有课的级别数 AllLevelCount），true_level 是测得的级别
        /// </summary>
        private void GameOver()
        {
            isGameOver = true;
            canClick = false;
            // GameCancel is sent to every page, not only to the current one.
            for (int i = 0; i < questionPages.Count; i++)
            {
                (questionPages[i] as IChildrenTestNewQueInfo)?.GameCancel();
            }
            mouseInputer.onClickObjDown -= OnClickGo;
            Foundation.IsCheckMistake = false;

            // This class never resets Foundation's counters; answered is their sum at this moment.
            int answered = Foundation.DataCorrect + Foundation.DataMistake;
            int lowest = (int)EvaluatingResult.EvaluateLevel.Hear;
            int highest = (int)EvaluatingResult.EvaluateLevel.Recognize_4;
            // For example, with 8 right out of 10 the level is lowest + (highest - lowest) * 8 /
            // 10, rounded down by integer division. Multiplying before dividing keeps the fraction
            // from being lost, and no answers gives lowest.
            int level = answered > 0 ? lowest + (highest - lowest) * Foundation.DataCorrect / answered : lowest;
            JSONObject json = JSONObject.Create(JSONObject.Type.OBJECT);
            // eval_level is capped at AllLevelCount, while true_level keeps the uncapped value.
            json.AddField("eval_level", Mathf.Min(level, ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).AllLevelCount));
            json.AddField("true_level", level);
            string result = json.ToString();
            Singletons<Tester>.Instance.Log(-1, result);
            MethodParmsExtensions.VarEnd<INetGameNotice>(MethodParmsExtensions.Var<string>("SaveEvluationResult", result),
                "NetGameNotice", null, false);
            Next();
        }

        private void Update()
        {
            // Input is polled every frame only until the game ends.
            if (mouseInputer != null && !isGameOver)
            {
                mouseInputer.CheckInteracting();
            }
        }

        protected override void Purge()
        {
            base.Purge();
            if (mouseInputer != null)
            {
                // Purge also unsubscribes, in case the phase ends before GameOver. Removing a
                // delegate that is no longer subscribed has no effect.
                mouseInputer.onClickObjDown -= OnClickGo;
                mouseInputer = null;
            }
            curPage = null;
        }
    }
}
