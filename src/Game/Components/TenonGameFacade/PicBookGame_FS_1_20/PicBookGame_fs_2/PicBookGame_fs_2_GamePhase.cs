/*
 * Drives the fs_2 picture-book game. On phase start it hooks the shared mouse input to click and
 * drag handlers that forward to the current scene, then walks through sceneList one scene per
 * ChangeScene call. Each step plays the door animation, waits, leaves only the next scene active,
 * casts it to the scene interface and calls its Init. After the last scene it waits 2 s and hands
 * the finish to Foundation. Update polls the input every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalnera;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    /// <summary>
    /// 游戏1相位
    /// </summary>
    public class PicBookGame_fs_2_GamePhase : GamePhase
    {
        #region  UnityEditor选项
        public LayerMask layerMask;
        public PicBookGame_fs_2_ResPhase resPhase;
        public List<PicBookGame_fs_2_Base> sceneList;
        private IPicBookGame_fs_2_Scene _curreScene;
        public Spine.Unity.SkeletonAnimation doorAni;
        public Game.Components.TenonGameFacade.PicBookGame_1.PerfectEffect perfectEffect;
        public int score;
        #endregion
        //输入器
        private MouseInputer _mouseInputer;
        /// <summary>
        /// Starts at -1 so the first ChangeScene moves to index 0; ShowMask skips the "g" door
        /// animation for that first scene.
        /// </summary>
        private int _sceneIndex = -1;

        #region 入口
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 2) 开始啦！");
            //输入
            _mouseInputer = Singletons<MouseInputer>.Instance;
            // IsNullStart is set to false, and the handlers forward to _curreScene. Input before
            // the first scene is set up is ignored.
            _mouseInputer.Init(true, 5, layerMask);
            _mouseInputer.IsNullStart = false;
            _mouseInputer.onClickObjDown += OnClicked;
            _mouseInputer.onDrag += OnDraged;
            _mouseInputer.onDragEnd += OnDragEnd;
            //初始化场景
            ChangeScene();
        }

        public void ChangeScene()
        {
            // Example with three scenes: calls one to three show indexes 0, 1 and 2, and the
            // fourth call reaches 3, which is not below Count, so the game ends.
            _sceneIndex++;
            if (_sceneIndex < sceneList.Count)
            {
                ShowMask();
                StartCoroutine(DoSthWaitSomeTime(1.0f, () =>
                {
                    // Deactivating every scene first leaves exactly the chosen one active; this
                    // runs 1 s after the call, so the "g" door animation starts before the swap.
                    for (int i = 0; i < sceneList.Count; i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }
                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // The explicit cast throws InvalidCastException if the list entry does not
                    // implement IPicBookGame_fs_2_Scene.
                    _curreScene = (IPicBookGame_fs_2_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                // Nested inside the first wait, so the "k" door animation plays 1.5 s after
                // ChangeScene, once the new scene is initialised.
                StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                {
                    doorAni.state.SetAnimation(0, "k", false);
                }));
                }));
            }
            else
            {
                StartCoroutine(DoSthWaitSomeTime(2.0f, () =>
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
            if (_sceneIndex!=0)
            {
                doorAni.state.SetAnimation(0, "g", false);
            }
        }
        #endregion

        #region 回调
        void OnDragEnd(InputData arg0)
        {
            _curreScene?.DragEnd(arg0);
        }

        void OnDraged(InputData arg0)
        {
            _curreScene?.Drag(arg0);
        }

        void OnClicked(InputData arg0)
        {
            _curreScene?.Click(arg0);
        }

        #endregion
        private void Update()
        {
            _mouseInputer?.CheckInteracting();
        }

        // 延迟执行函数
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
