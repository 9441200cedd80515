/*
 * Runs the game as a sequence of scenes: on phase start it hooks the singleton mouse input, then
 * ChangeScene steps through sceneList one scene at a time, with door animations around each swap.
 * Click, drag and drag-end events are forwarded to whichever scene is current, and Update polls
 * the input every frame. Each scene calls ChangeScene again when it finishes; after the last one,
 * the phase commits play time and plays the success animation.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_GamePhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer _mouseInputer;
        public PicBookGame_fs_7_ResPhase resPhase;
        public List<PicBookGame_fs_7_Base> sceneList;
        /// <summary>
        /// Starts at -1 so the first ChangeScene call lands on scene 0; with three scenes, calls
        /// one to three show scenes 0, 1 and 2, and the fourth ends the game.
        /// </summary>
        private int _sceneIndex = -1;
        private IPicBookGame_fs_7_Scene _curreScene;
        public SkeletonAnimation doorAni;
        public PerfectEffect perfectEffect;
        public int score = 0;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 7) 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true ,5, layerMask);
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
                // ShowMask plays "g" on the door for every scene but the first.
                ShowMask();
                // The swap waits one second so the door animation can play first; until then
                // _curreScene is still the previous scene, or null at start, so input goes there
                // or nowhere.
                StartCoroutine(DoSthWaitSomeTime(1 ,
                    () =>
                    {
                        for (int i = 0; i < sceneList.Count; i++)
                        {
                            sceneList[i].gameObject.SetActive(false);
                        }

                        sceneList[_sceneIndex].gameObject.SetActive(true);
                        // The cast goes through object because the list holds the base type; it
                        // throws if the scene does not implement the scene interface.
                        _curreScene = (IPicBookGame_fs_7_Scene)(object)sceneList[_sceneIndex];
                        _curreScene.Init();
                        StartCoroutine(DoSthWaitSomeTime(.5f
                            , () => { doorAni.state.SetAnimation(0, "k", false); }));
                    }));
            }
            else
            {
                StartCoroutine(DoSthWaitSomeTime(2f
                    , () =>
                    {
                        Debug.Log("@@@@@@所有游戏结束!@@@@@@@@");
                        Foundation.CommitGameUsedTime();
                        Foundation.IsCheckMistake = false;
                        Foundation.PlaySuccessAnim();
                    }));
            }
        }

        private void ShowMask()
        {
            if (_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0, "g", false);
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

        /// <summary>
        /// Input is only polled here, so no events reach the scenes until OnPhaseStart has set
        /// _mouseInputer.
        /// </summary>
        void Update()
        {
            _mouseInputer?.CheckInteracting();
        }

        protected IEnumerator DoSthWaitSomeTime(float time , System.Action func)
        {
            yield return  new WaitForSeconds(time);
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
