/*
 * Runs a list of scene objects as one game phase. On start it hooks mouse input and shows the
 * first scene, and each later ChangeScene call steps to the next scene. Click and drag events are
 * forwarded to whichever scene is current, and Update polls the input every frame once it is set.
 * Each switch plays a door animation around a one-second wait. After the last scene the phase
 * reports completion to Foundation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_GamePhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer _mouseInputer;

        public PicBookGame_fs_6_ResPhase resPhase;

        
        public List<PicBookGame_fs_6_Base> sceneList;
        /// <summary>
        /// Starts at -1 so the first ChangeScene call, made from OnPhaseStart, lands on index 0.
        /// With three scenes, calls one to three show scenes 0 to 2 and the fourth call ends the
        /// game.
        /// </summary>
        private int _sceneIndex = -1;
        private IPicBookGame_fs_6_Scene _curreScene;

        public Spine.Unity.SkeletonAnimation doorAni;

        public PerfectEffect perfectEffect;
        public int score;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 6) 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true, 5f, layerMask);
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

                // After one second, hide every scene, show only the new one and Init it. The door
                // animation follows half a second later, 1.5 s after the call.
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                {
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }

                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // The list holds base-class objects, so each one is cast to the scene type
                    // that supplies Init and the input callbacks.
                    _curreScene = sceneList[_sceneIndex] as IPicBookGame_fs_6_Scene;
                    _curreScene.Init();
                    
                    //开门
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        doorAni.state.SetAnimation(0, "k", false);
                    }));
                    
                }));
            }
            else
            {
                // Past the last scene: after two seconds, commit the used time, turn off mistake
                // checking and play the success animation.
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    //退出界面，完成游戏
                    Debug.Log("@@@@@@所有游戏结束!@@@@@@@@");
                    
                    Foundation.CommitGameUsedTime(true);
                    Foundation.IsCheckMistake = false;
                    Foundation.PlaySuccessAnim();

                }));

                
            }
        }

       private void ShowMask()
        {
            // Skipped for the first scene, so this animation only plays when leaving an earlier
            // scene.
            if (_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0, "g", false);
            }
        }

        private void OnDragEnd(InputData arg0)
        {
            // Null until the first scene is set, one second after start, so input before then is
            // dropped.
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
            doorAni = null;
            perfectEffect = null;
            score = 0;
        }
    }
}
