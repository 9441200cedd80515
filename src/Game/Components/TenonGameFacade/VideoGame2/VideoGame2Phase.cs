/*
 * Runs one round of a word game as a numbered sequence of steps, handing each step to one of four
 * scene objects chosen from the current word id. Progress comes from the NOTICE_VIDEO_GAME_NEXT
 * notice or the L key: it advances the step counter and calls the matching scene method. Steps 6
 * to 8 open a clickable answer round, and step 9 closes the game. Update polls MouseInputer each
 * frame and so delivers the clicks. Each accepted click goes to the scene for feedback and is
 * reported through NOTICE_VIDEO_GAME_RESULT. The shared fields step, isRight and canClick link the
 * notice path and the click path.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;
using System;
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2Phase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer mouseInputer;
        /// <summary>
        /// Step1 sets this counter to 1, and each NextStep call made while isRight is true adds one
        /// before dispatching.
        /// </summary>
        private int step;
        /// <summary>
        /// Gates NextStep: while false, a NEXT notice only reopens clicking and does not advance.
        /// OnClickGo leaves it true after either branch.
        /// </summary>
        private bool isRight = true;
        private int rightId;
        /// <summary>
        /// True only after a step that opens clicking (6, 7, 8, or a NextStep while isRight is
        /// false), and only until the next accepted click.
        /// </summary>
        private bool canClick;
        private int wordId;
        private int sceneType;
        private IVideoGame2Scene curreScene;
        public VideoGame2Scene1 scene1;
        public VideoGame2Scene2 scene2;
        public VideoGame2Scene3 scene3;
        public VideoGame2Scene4 scene4;
        /// <summary>
        /// Click and notice handlers are attached before InitRes, so they are in place when the
        /// scene starts. The word id is the first key of Foundation.curPlayWordTrueIdList.
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("视频游戏2开始啦！");
            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5, layerMask);
            mouseInputer.onClickObjDown += OnClickGo;
            mouseInputer.IsNullStart = false;
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            wordId = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID" + wordId);
            InitRes();
        }

        /// <summary>
        /// Unregisters the NEXT notice and stops the BGM, then resets every field to its zero
        /// value.
        /// </summary>
        private void OnDestroy()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            Foundation.StopBGM();
            this.mouseInputer = null;
            this.step = 0;
            this.isRight = false;
            this.rightId = 0;
            this.canClick = false;
            this.wordId = 0;
            this.sceneType = 0;
            this.curreScene = null;
            scene1 = null;
            scene2 = null;
            scene3 = null;
            scene4 = null;
        }

        /// <summary>
        /// GetSceneType returns only 1 to 4, so the switch always selects one of the four scene
        /// fields. The scene binds its references in InitRes before ClearScene and Step1 use them.
        /// </summary>
        private void InitRes()
        {
            sceneType = GetSceneType(this.wordId);
            switch (sceneType)
            {
                case 1:
                    curreScene = scene1;
                    break;
                case 2:
                    curreScene = scene2;
                    break;
                case 3:
                    curreScene = scene3;
                    break;
                case 4:
                    curreScene = scene4;
                    break;
                default:
                    break;
            }
            curreScene.InitRes();
            curreScene.ClearScene();
            Step1();
        }

        private void Step1()
        {
            step++;
            curreScene.Step1();
        }

        /// <summary>
        /// Shared by the notice and the L key. Trace: after Step1, step is 1. The next four calls
        /// run Step2 to Step5 at steps 2 to 5. Step 6 runs BeforeGame, 7 and 8 run the next two
        /// rounds, and 9 runs LastStep. Any later call only increments step.
        /// </summary>
        private void NextStep(ref Jalnera.Framework.Interfaces.INotice param)
        {
            if (!isRight)
            {
                canClick = true;
                return;
            }
            else
            {
                step++;
            }
            switch (step)
            {
                case 2:
                    Step2();
                    break;
                case 3:
                    Step3();
                    break;
                case 4:
                    Step4();
                    break;
                case 5:
                    Step5();
                    break;
                case 6:
                    // Steps 6, 7 and 8 each enable clicking for one answer round; step 9 disables
                    // it.
                    canClick = true;
                    curreScene.BeforeGame();
                    break;
                case 7:
                    canClick = true;
                    Step5_2();
                    break;
                case 8:
                    canClick = true;
                    Step5_3();
                    break;
                case 9:
                    canClick = false;
                    curreScene.LastStep();
                    break;
                default:
                    break;
            }
        }

        private void Step4()
        {
            curreScene.Step4();
        }

        private void Step3()
        {
            curreScene.Step3();
        }

        private void Step2()
        {
            curreScene.Step2();
        }

        /// <summary>
        /// Ignores clicks while canClick is false, then closes clicking at once, so each round
        /// accepts one click. The clicked target must carry a VideoGame2ClickInfo.
        /// </summary>
        private void OnClickGo(InputData arg0)
        {
            if (!canClick)
            {
                return;
            }
            curreScene.HasClicked();
            canClick = false;
            int id = arg0.target.GetComponent<VideoGame2ClickInfo>().clickId;
            var temp = arg0.target.gameObject;
            // Id 0 is a wrong pick: the scene shows the wrong mark and then the right one. isRight
            // ends true again, so the next NEXT notice still advances.
            if (id == 0)
            {
                isRight = false;
                Debug.Log("错误");
                curreScene.ShowWrong(temp);
                isRight = true;
                curreScene.ShowRight(temp);   
                StartCoroutine(curreScene.AfterGame(temp));
                // The pooled notice is taken, sent with the result flag, and returned to the pool
                // right after the call.
                var param = Pooling<CommonValueNotice<bool>>.From();
                param.Call(Consts.NOTICE_VIDEO_GAME_RESULT, false);
                Pooling<CommonValueNotice<bool>>.To(param);
            }
            else
            {
                isRight = true;
                Debug.Log("正确");
                curreScene.ShowRight(temp);
                StartCoroutine(curreScene.AfterGame(temp));
                var param = Pooling<CommonValueNotice<bool>>.From();
                param.Call(Consts.NOTICE_VIDEO_GAME_RESULT, true);
                Pooling<CommonValueNotice<bool>>.To(param);
            }
        }

        private void Step5()
        {
            rightId = 1;
            curreScene.Step5();
        }

        private void Step5_2()
        {
            rightId = 2;
            curreScene.Step5_2();
        }

        private void Step5_3()
        {
            rightId = 3;
            curreScene.Step5_3();
        }

        /// <summary>
        /// Maps the word id to a scene number, and ids in no list default to 1. The returned
        /// numbers do not follow the list names. For example, id 6 is in scene4List and yields 2,
        /// so InitRes uses scene2; id 2 is in scene3List and yields 4.
        /// </summary>
        private int GetSceneType(int wordId)
        {
            int type = 1;
            var scene1List = new List<int>() { 10, 14, 17, 18, 21, 22, 24 };

            var scene4List = new List<int>() { 6, 9, 15, 19, 23, 25 };
            var scene2List = new List<int>() { 1, 3, 4, 7, 8, 12, 16 };
            var scene3List = new List<int>() { 2, 5, 11, 13, 20, 26 };

            if (scene1List.Contains(wordId))
            {
                type = 1;
            }
            else if (scene4List.Contains(wordId))
            {
                type = 2;
            }
            else if (scene2List.Contains(wordId))
            {
                type = 3;
            }
            else if (scene3List.Contains(wordId))
            {
                type = 4;
            }
            return type;
        }

        /// <summary>
        /// Pressing L calls NextStep with a null notice, the same path the NEXT notice takes.
        /// </summary>
        private void Update()
        {
            this.mouseInputer?.CheckInteracting();
            if (Input.GetKeyDown(KeyCode.L))
            {
                Jalnera.Framework.Interfaces.INotice notice = null;
                NextStep(ref notice);
            }
        }
    }
}
