/*
 * Drives the phase. On start it takes the MouseInputer singleton, limits its raycasts to
 * layerMask, routes clicks and drags to the current scene, and loads the first scene. Each
 * ChangeScene call advances _sceneIndex. While scenes remain, it plays the door's "g" animation
 * (except for the first scene), swaps the active scene one second later, calls its Init, and plays
 * "k" half a second after that. Once the index passes the end of sceneList, it commits play time
 * and plays the success animation after two seconds. Scene_1 calls ChangeScene when its last round
 * ends, and scenes raise or reset the shared score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Game;
using UnityEngine.Events;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_GamePhase : GamePhase
    {
        /// <summary>
        /// Starts at -1 so the first ChangeScene call moves it to 0.
        /// </summary>
        private int _sceneIndex = -1;
        public LayerMask layerMask;

        private MouseInputer _mouseInputer;
        public PicBookGame_3_ResPhase resPhase;
        public List<PicBookGame_3_Base> sceneList;
        private IPicBookGame_3_Scene _curreScene;
        public GameObject mask;
        public Spine.Unity.SkeletonAnimation doorAni;
        public PerfectEffect perfectEffect;

        public int score;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 1) 开始啦！");

            // 初始化点击系统
            _mouseInputer = Singletons<MouseInputer>.Instance;
            // 将其激活，射线长度 5，只检测 layerMask 指定的层
            _mouseInputer.Init(true, 5f, layerMask);
            _mouseInputer.IsNullStart = false;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;

            ChangeScene();
        }

        public void ChangeScene()
        {
            _sceneIndex += 1;
            // Example with three scenes: the first three calls load indices 0, 1 and 2; the fourth
            // call makes the index 3, which fails this check and ends the game.
            if (_sceneIndex < sceneList.Count)
            {
                ShowMask();
                StartCoroutine(DoSthWaitSomeTime(1.0f, () =>
                {
                    // Every scene is deactivated before the chosen one is activated, so exactly
                    // one scene object stays active.
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }

                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // Each sceneList entry must implement IPicBookGame_3_Scene, or this cast
                    // throws InvalidCastException.
                    _curreScene = (IPicBookGame_3_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                   StartCoroutine(DoSthWaitSomeTime(0.5f, () => { doorAni.state.SetAnimation(0, "k", false); }));
                }));
               
                return;
            }

            

            StartCoroutine(DoSthWaitSomeTime(2.0f, () =>
            {
                Debug.Log("@@@@@@所有游戏结束!@@@@@@@@");
                Foundation.CommitGameUsedTime(true);
                Foundation.IsCheckMistake = false;
                Foundation.PlaySuccessAnim();
            }));
        }

        private void ShowMask()
        {
            // The first scene gets no "g" animation; later scenes play it while the one-second
            // wait before the swap runs.
            if (_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0, "g", false);
            }
           
        }

        private void OnDragEnd(InputData arg0)
        {
            // _curreScene stays null until the first delayed swap, so input during that first
            // second is ignored.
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
            // Polls the inputer each frame; the null check covers frames before OnPhaseStart has
            // run.
            _mouseInputer?.CheckInteracting();
        }

        /// <summary>
        /// Same wait-then-invoke helper as the scene base; this phase does not derive from that
        /// base, so it keeps its own copy.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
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
            mask = null;
            doorAni = null;
            perfectEffect = null;
            score = 0;
        }
    }
}
