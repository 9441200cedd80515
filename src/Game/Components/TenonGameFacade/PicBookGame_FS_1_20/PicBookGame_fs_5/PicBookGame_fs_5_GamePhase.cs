/*
 * Runs the full-screen picture-book game as a sequence of scenes, advancing one entry of sceneList
 * per ChangeScene call. OnPhaseStart hooks the shared MouseInputer's click, drag and drag-end
 * events and forwards each one to whichever scene is current, while Update polls the inputer every
 * frame. Each switch plays a door animation, swaps the active scene after a delay, calls the new
 * scene's Init and then plays a second door animation. Once the index passes the last scene, the
 * game commits its used time and plays the success animation.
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

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_GamePhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer _mouseInputer;
        public PicBookGame_fs_5_ResPhase resPhase;
        public List<PicBookGame_fs_5_Base> sceneList;
        /// <summary>
        /// Starting at -1 means the first ChangeScene call moves the index to 0, the first scene.
        /// </summary>
        private int _sceneIndex = -1;
        private IPicBookGame_fs_5_Scene _curreScene;
        public SkeletonAnimation doorAni;
        public PerfectEffect perfectEffect;
        public int score;


        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 5) 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            // Registered before the first ChangeScene. Until the first scene's Init runs,
            // _curreScene is null and input is ignored.
            _mouseInputer.Init(true, 5f, layerMask);
            _mouseInputer.IsNullStart = false;
            
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;
            ChangeScene();
        }

        /// <summary>
        /// Advances to the next scene. For example, with three scenes the first three calls show
        /// scenes 0, 1 and 2, and the fourth call falls to the else branch and ends the game. The
        /// swap runs one second after ShowMask starts the door animation.
        /// </summary>
        public void ChangeScene()
        {
            _sceneIndex++;
            if (_sceneIndex < sceneList.Count)
            {
                ShowMask();
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                {
                    // Every scene is deactivated first, so only the chosen one is left active.
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }

                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // The cast throws at runtime if the scene object does not implement
                    // IPicBookGame_fs_5_Scene.
                    _curreScene = (IPicBookGame_fs_5_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                    
                    // Half a second after the new scene's Init, the door plays its "k" animation.
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        doorAni.state.SetAnimation(0,"k",false);
                    }));
                }));
            }
            else
            {
                // Past the last scene, the used time is committed and the success animation plays
                // after two seconds.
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
            // The first scene gets no "g" door animation; every later switch plays it before the
            // one-second swap.
            if (_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0,"g",false);
            }
        }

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
            // The ?. keeps Update from failing on frames before OnPhaseStart has set the inputer.
            _mouseInputer?.CheckInteracting();
        }

        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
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
