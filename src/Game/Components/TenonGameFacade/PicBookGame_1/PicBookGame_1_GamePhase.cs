/*
 * Runs the picture-book quiz: it reads the current book's questions from config, prepares two page
 * objects, slides a cover away, and only then starts listening for the "next" notice. The two
 * pages alternate. _pageList[0] is the visible, clickable page, and _pageList[1] already holds the
 * following question underneath. Clicks from the shared mouse inputter go to the front page. Each
 * "next" notice either turns the page at once if a click was routed, or reveals the right answer
 * and turns two seconds later. Change drops the finished question, slides the front page off, then
 * swaps the list entries so the page that slid away is reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_GamePhase : GamePhase
    {
        /// <summary>
        /// The two pages in play order: index 0 is face up and index 1 waits beneath. Change
        /// reverses the list after each turn, so the same two objects keep swapping roles.
        /// </summary>
        private List<PicBookGame_1_Page> _pageList = new List<PicBookGame_1_Page>();

        private MouseInputer _mouseInputer;
        public LayerMask layerMask;
        public PicBookGame_1_ResPhase resPhase;
        public PicBookGame_1_Page page1;
        public PicBookGame_1_Page page2;

        /// <summary>
        /// Questions still to play, with the front entry being the current question. Change removes
        /// entries from the front, so a Count of 1 means the last question is showing.
        /// </summary>
        private List<PicGame1Data> gameDataList = new List<PicGame1Data>();
        /// <summary>
        /// Set on every click routed to the front page, and read by NextStep to decide whether the
        /// right answer must be revealed before turning.
        /// </summary>
        private bool _isClicked;
        /// <summary>
        /// Blocks NextStep while a page turn is running; cleared in the slide tween's completion
        /// callback.
        /// </summary>
        private bool _isChanging;
        public GameObject mask;
        public SpriteRenderer mainBg;
        public PerfectEffect perfectEffect;
        /// <summary>
        /// Streak counter maintained by the page layouts: incremented on a right answer, reset to 0
        /// on a wrong answer or when NextStep finds no click.
        /// </summary>
        public int score;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            mainBg.sprite = resPhase.fixPicList[0];
            Debug.Log("绘本游戏 1 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true, 5f, layerMask);
            _mouseInputer.IsNullStart = true;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.CloseInput();
            GetGameData();

            // Setup order matters. page1 is first loaded with question 0 through CloseType, which
            // also hides it; ShowType then reactivates it and SetPageUp raises it and enables
            // clicks. page2 is loaded with question 1 and left hidden. At least two questions are
            // required here, or indexing gameDataList[1] throws.
            _pageList.Add(page1);
            _pageList.Add(page2);
            page1.CloseType(gameDataList[0]);
            page1.ShowType(gameDataList[0]);
            page1.SetPageUp();
            page2.CloseType(gameDataList[1]);
            // After one second, the transfer sound plays and the cover slides to x = -50 over two
            // seconds. NextStep is registered only when that slide completes, so earlier "next"
            // notices are not handled.
            StartCoroutine(DoSthWaitSomeTime(1, () => { 
                PlaySound("transfer");
                mask.transform.DOMoveX(-50, 2).OnComplete(()=>
                { 
                    Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
                });
            }));
        }

        /// <summary>
        /// Reads section "picbook_conf_&lt;id&gt;". Row "1" gives allNum, then rows 1..allNum give
        /// type, content and answer. Example: book 3 with allNum 4 reads rows "1" to "4" of
        /// picbook_conf_3.
        /// </summary>
        private void GetGameData()
        {
            int curBookId =  resPhase.picBookId ;
            string noteSection = "picbook_conf_" + curBookId;
            int gameTotalCount = Foundation.GetConfValueByName(noteSection, "1", "allNum").AsInt;
            for (int i = 1; i <= gameTotalCount; i++)
            {
                int type = Foundation.GetConfValueByName(noteSection, i.ToString(), "type").AsInt;
                string content = Foundation.GetConfValueByName(noteSection, i.ToString(), "content").Value;
                int ansIndex = Foundation.GetConfValueByName(noteSection, i.ToString(), "answer").AsInt;
                gameDataList.Add(new PicGame1Data
                {
                    type = type,
                    content = content,
                    ansId = ansIndex
                });
            }
        }

        /// <summary>
        /// Only forwards the clicked object; the page layout decides whether the click counts.
        /// _isClicked is set even if the layout ignores the click.
        /// </summary>
        private void OnClicked(InputData arg0)
        {
            _pageList[0].ClickGameGo(arg0.target.gameObject);
            _isClicked = true;
        }

        /// <summary>
        /// Polls the mouse inputter every frame so clicks reach OnClicked. The J key calls NextStep
        /// directly with a null notice.
        /// </summary>
        private void Update()
        {
            _mouseInputer?.CheckInteracting();
            if (Input.GetKeyDown(KeyCode.J))
            {
                INotice notice = null;
                NextStep(ref notice);
            }
        }

        /// <summary>
        /// With more than one question left, it locks turns with _isChanging and either turns at
        /// once or resets the score, reveals the answer and turns after two seconds. On the last
        /// question it reveals the answer if unanswered, stops the BGM and unregisters itself, so
        /// later notices are ignored.
        /// </summary>
        private void NextStep(ref INotice param)
        {
            if (_isChanging)
            {
                return;
            }
            if (gameDataList.Count > 1)
            { 
                _isChanging = true;
                if (_isClicked)
                {
                    _isClicked = false;
                    Change();
                }
                else
                {
                    score = 0;
                    _pageList[0].ShowRightAns();
                    StartCoroutine(DoSthWaitSomeTime(2, Change));
                }
            }
            else
            { 
                if (!_isClicked)
                {
                    _pageList[0].ShowRightAns();
                }
                Debug.Log("游戏结束！");
                Foundation.StopBGM();
                Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            }
        }

        /// <summary>
        /// Drops the finished question, loads the new current one into the back page and slides the
        /// front page to x = -50. On completion the back page is raised; the slid page is refilled
        /// with the question after next and moved back to 0, or, with none left, closed. Reversing
        /// then makes the back page the front. Example: A,B,C becomes B,C, with page2 showing B and
        /// page1 holding C.
        /// </summary>
        private void Change()
        {
            gameDataList.RemoveAt(0);
            _pageList[1].ShowType(gameDataList[0]);
            PlaySound("transfer");
            _pageList[0].transform.DOLocalMoveX(-50, 2).onComplete += () =>
            {
                _pageList[1].SetPageUp();
                _isChanging = false;
                if (gameDataList.Count > 1)
                {
                    _pageList[0].CloseType(gameDataList[1]);
                    _pageList[0].transform.DOLocalMoveX(0, 0);
                    _pageList.Reverse();
                }
                else
                {
                    _pageList[0].CloseType(gameDataList[0]);
                    _pageList.Reverse();
                }
            };
        }

        /// <summary>
        /// Waits the given seconds of scaled game time, then runs the callback once.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
        
        /// <summary>
        /// Borrows a pooled SoundNotice, plays the named sound through it, and returns it to the
        /// pool straight away.
        /// </summary>
        public void PlaySound(string wordSoundName)
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(notice);
        }

        /// <summary>
        /// Unregistering stops a destroyed phase from receiving further "next" notices; the
        /// references are then dropped.
        /// </summary>
        private void OnDestroy()
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            _mouseInputer = null;
            resPhase = null;
            page1 = null;
            page2 = null;
            _pageList = null;
            gameDataList = null;
            _isClicked = false;
            mask = null;
            mainBg = null;
            perfectEffect = null;
            score = 0;
        }
    }
}
