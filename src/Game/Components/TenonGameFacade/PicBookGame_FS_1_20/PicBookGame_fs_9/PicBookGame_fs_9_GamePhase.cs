/*
 * Runs the scenes in sceneList in order. On phase start it hooks the shared MouseInputer's click,
 * drag and drag-end events, forwards each to the current scene, and calls ChangeScene; Update
 * polls the inputer every frame. ChangeScene advances the index and plays the door's "g"
 * animation, except before the first scene. One second later it shows only the next scene, calls
 * its Init and then plays "k". Scenes call ChangeScene themselves when finished. score is a streak
 * the scenes raise on correct answers and zero on mistakes.
 */
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_GamePhase : GamePhase
    {
        //鼠标输入类
        private MouseInputer _mouseInputer;
        public LayerMask layerMask;

        public PicBookGame_fs_9_ResPhase resPhase;

        /// <summary>
        /// Starts at -1 so the first ChangeScene lands on index 0.
        /// </summary>
        private int _sceneIndex = -1;
        public List<PicBookGame_fs_9_Base> sceneList;
        private IPicBookGame_fs_9_Scene _curreScene;
        public SkeletonAnimation doorAni;

        public PerfectEffect perfectEffect;

        public int score;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏(全屏)开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true, 1, layerMask);

            _mouseInputer.IsNullStart = false;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;
            ChangeScene();
        }
        
        public void ChangeScene()
        {
            _sceneIndex++;
            // With three scenes, calls reach indices 0, 1 and 2; the fourth call takes the else
            // branch and ends the game after two seconds.
            if (_sceneIndex < sceneList.Count)
            {
                ShowMask();
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                {
                    //切换游戏场景
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }

                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // Every sceneList entry must implement IPicBookGame_fs_9_Scene, or this cast
                    // throws.
                    _curreScene = (IPicBookGame_fs_9_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        doorAni.state.SetAnimation(0, "k", false);
                    }));
                }));
            }
            else
            {
                StartCoroutine(DoSthWaitSomeTime(2, () =>
                {
                    Debug.Log("@@@@@@所有游戏结束!@@@@@@@@");
                    Foundation.CommitGameUsedTime(true);
                    Foundation.IsCheckMistake = false;
                    Foundation.PlaySuccessAnim();
                }));
            }
        }
        
        private void ShowMask()
        {
            if (_sceneIndex == 0) return;
            doorAni.state.SetAnimation(0, "g", false);
        }
        
        private void OnDragEnd(InputData arg0)
        {
            // _curreScene is null until the first scene is set up a second after start, so earlier
            // input is ignored.
            _curreScene?.DragEnd(arg0);
        }

        private void OnDraged(InputData arg0)
        {
            _curreScene?.Drag(arg0);
        }

        private void OnClicked(InputData arg0)
        {
            _curreScene?.Click(arg0);
        }
        
        private void Update()
        {
            _mouseInputer?.CheckInteracting();
        }

        /// <summary>
        /// Own copy of the delay helper, since this class derives from GamePhase rather than the
        /// scene base.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        private void OnDestroy()
        {
            _mouseInputer = null;

            resPhase = null;
            
            sceneList = null;
            _sceneIndex = 0;
            _curreScene = null;
            doorAni = null;

            perfectEffect = null;
            score = 0;
        }
    }
}
