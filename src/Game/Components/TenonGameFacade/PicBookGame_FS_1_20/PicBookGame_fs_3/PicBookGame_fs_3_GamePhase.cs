/*
 * Steps a full-screen picture book game through the objects in sceneList, one active at a time.
 * OnPhaseStart wires the singleton mouse input's click, drag and drag-end events to handlers that
 * forward to the current scene, then calls ChangeScene for the first scene. Each ChangeScene call
 * advances _sceneIndex, plays doorAni animations around a one-second swap that activates only the
 * new scene and runs its Init. Once the index passes the end of sceneList, it reports game time
 * and plays the success animation. Update drives the input polling every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_GamePhase : GamePhase
    {
        public LayerMask layerMask;
        /// <summary>
        /// Starts at -1 so that the first ChangeScene lands on index 0.
        /// </summary>
        private int _sceneIndex = -1;
        private MouseInputer _mouseInputer;
        public PicBookGame_fs_3_ResPhase resPhase;
        public List<PicBookGame_fs_3_Base> sceneList;
        private IPicBookGame_fs_3_Scene _curreScene;
        public SkeletonAnimation doorAni;
        public PerfectEffect perfectEffect;
        public  int score;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 3) 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true, 5, layerMask);
            _mouseInputer.IsNullStart = false;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;

            ChangeScene();
        }

        public void ChangeScene()
        {
            _sceneIndex++;
            if (_sceneIndex < sceneList.Count)
            {
                ShowMask();
                // Timeline from the second scene on: "g" at 0 s, swap and Init at 1 s, "k" at 1.5
                // s. Until the swap, _curreScene still points at the previous scene (null on the
                // first call), so input keeps going there.
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }
                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // Every entry in sceneList must also implement IPicBookGame_fs_3_Scene, or
                    // this cast throws InvalidCastException.
                    _curreScene = (IPicBookGame_fs_3_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        doorAni.state.SetAnimation(0, "k", false);
                    }));
                }));
            }
            else
            {
                // Reached on the call after the last scene. With three scenes, the fourth call
                // gives index 3 and ends the game two seconds later.
                StartCoroutine(DoSthWaitSomeTime(2, () =>
                {
                    Debug.Log("@@@@@@所有游戏结束!@@@@@@@@");
                    Foundation.CommitGameUsedTime(true);
                    Foundation.IsCheckMistake = false;
                    Foundation.PlaySuccessAnim();
                }));
            }
        }

        void ShowMask()
        {
            if (_sceneIndex != 0)
                doorAni.state.SetAnimation(0, "g", false);
        }

        /// <summary>
        /// The input handlers forward to _curreScene. Input that arrives before the first
        /// scene's 1s delay has elapsed finds no scene and is ignored.
        /// </summary>
        private void OnDragEnd(InputData arg0)
        {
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
            // Nothing is polled until OnPhaseStart has assigned _mouseInputer.
            if (_mouseInputer != null)
                _mouseInputer.CheckInteracting();
        }



        /// <summary>
        /// This class derives from GamePhase rather than PicBookGame_fs_3_Base, so it carries its
        /// own copy of the delay helper.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func.Invoke();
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
