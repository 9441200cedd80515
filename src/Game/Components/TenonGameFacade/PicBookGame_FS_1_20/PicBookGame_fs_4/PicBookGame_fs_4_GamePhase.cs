/*
 * Runs the fs_4 picture-book game by stepping through a list of scene components and forwarding
 * mouse input to whichever one is current. On start it hooks the MouseInputer click and drag
 * events and calls ChangeScene, and each later ChangeScene call comes from the active scene once
 * it is finished. Each switch plays the door animation, swaps the active scene after a delay and
 * calls the scene's Init. Once the index passes the end of sceneList, it commits the play time and
 * shows the success animation. Scenes share the score field and perfectEffect through their
 * reference to this phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Components.TenonGameFacade;
using Game.Components.TenonGameFacade.ClickBubble;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4
{
    public class PicBookGame_fs_4_GamePhase : GamePhase
    {
        /// <summary>
        /// Starts at -1 so that the first ChangeScene raises it to 0. With three scenes, calls one
        /// to three show scenes 0 to 2, and the fourth call takes the end branch.
        /// </summary>
        private int _sceneIndex = -1;
        public LayerMask layerMask;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            OLDLog.Log("绘本游戏 (全屏 4) 开始啦！");
            // The MouseInputer singleton is polled from Update, so it only reports input once it
            // is assigned here.
            _mouseInputer = Singletons<MouseInputer>.Instance;
            // Input handlers are wired before the first scene exists. _curreScene stays null until
            // 1 second later, so early input is ignored.
            _mouseInputer.Init(true, 5f, layerMask);
            _mouseInputer.IsNullStart = false;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;

            ChangeScene();
        }

        //切换场景
        public void ChangeScene()
        {
            _sceneIndex++;
            if (_sceneIndex < sceneList.Count)
            {
                // Plays the door animation at once. The scene swap below waits one second.
                ShowMask();
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                    {
                        // Every scene is turned off before the chosen one is turned on, so only
                        // one scene is active at a time.
                        for (int i = 0; i < sceneList.Count; i++)
                        {
                            sceneList[i].gameObject.SetActive(false);
                        }

                        sceneList[_sceneIndex].gameObject.SetActive(true);
                        // Each entry in sceneList must implement IPicBookGame_fs_4_Scene, or this
                        // cast throws InvalidCastException.
                        _curreScene = (IPicBookGame_fs_4_Scene)sceneList[_sceneIndex];
                        _curreScene.Init();
                        // Half a second after the new scene is initialised, the door plays "k",
                        // 1.5 seconds after ShowMask played "g".
                        StartCoroutine(DoSthWaitSomeTime(0.5f,()=>
                        {
                            doorAni.state.SetAnimation(0, "k", false);
                            
                        }));
                    }
                ));
            }
            else
            {
                // All scenes are done. After a 2 second pause it commits the used time, turns off
                // mistake checking and plays the success animation.
                StartCoroutine(DoSthWaitSomeTime(2f,()=>
                {
                    OLDLog.Log("@@@@@@所有游戏结束!@@@@@@@@");
                    Foundation.CommitGameUsedTime(true);
                    Foundation.IsCheckMistake = false;
                    Foundation.PlaySuccessAnim();
                }));
            }
        }
        
        //播放转场动画
        private void ShowMask()
        {
            // The first scene (index 0) skips the "g" door animation. Every later switch plays it.
            if (_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0, "g", false);
            }
            
        }
        //资源
        public PicBookGame_fs_4_ResPhase resPhase;
        
        /// <summary>
        /// Switched in list order. Each element is both activated and cast to the scene interface.
        /// </summary>
        public List<PicBookGame_fs_4_Base> sceneList;

        private MouseInputer _mouseInputer;
        
        /// <summary>
        /// Stays null until the first delayed swap. The input handlers use ?. so that input
        /// arriving before then does nothing.
        /// </summary>
        private IPicBookGame_fs_4_Scene _curreScene;

        public SkeletonAnimation doorAni;

        public PerfectEffect perfectEffect;
        
        /// <summary>
        /// Shared with the scenes, which raise it on each correct answer and set it to 0 on a
        /// mistake.
        /// </summary>
        public int score;

        #region 点击拖动事件

        // 拖拽取消
        private void OnDragEnd(InputData arg0)
        {
            _curreScene?.DragEnd(arg0);
        }

        //拖拽
        private void OnDraged(InputData arg0)
        {
            _curreScene?.Drag(arg0);
        }

        
        // 点击物体事件
        private void OnClicked(InputData arg0)
        {
            _curreScene?.Click(arg0);

        }
        
        private void Update()
        {
            // MouseInputer is driven by this per-frame poll, and its click and drag events come
            // out of it.
            _mouseInputer?.CheckInteracting();
        }
        
        #endregion

        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        /// <summary>
        /// Drops the serialized and cached references and resets the counters.
        /// </summary>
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
