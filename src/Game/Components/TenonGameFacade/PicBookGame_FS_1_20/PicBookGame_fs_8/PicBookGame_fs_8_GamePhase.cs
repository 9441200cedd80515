/*
 * Runs the picture-book game as a sequence of scene objects shown one at a time behind a door
 * animation. On start it hooks the shared mouse inputer's click and drag events, and Update polls
 * that inputer every frame. ChangeScene advances the index, plays the door's "g" animation, swaps
 * the active scene after one second, initialises it, and plays "k" half a second later. Once the
 * index passes the last scene, the game reports its play time and plays the success animation two
 * seconds later.
 */
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_GamePhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer _mouseInputer;
        public PicBookGame_fs_8_ResPhase resPhase;
        public List<PicBookGame_fs_8_Base> sceneList;
        /// <summary>
        /// Starts at -1 so the first ChangeScene call lands on scene 0.
        /// </summary>
        private int _sceneIndex = -1;
        private IPicBookGame_fs_8_Scene _curreScene;
        public Spine.Unity.SkeletonAnimation doorAni;
        public PerfectEffect perfectEffect;
        public int score = 0;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 (全屏 8) 开始啦！");
            this._mouseInputer = Singletons<MouseInputer>.Instance;
            this._mouseInputer.Init(true, 5, this.layerMask);
            this._mouseInputer.IsNullStart = false;
            this._mouseInputer.onClickObjDown += this.OnClicked;
            this._mouseInputer.onDrag += this.OnDraged;
            this._mouseInputer.onDragEnd += this.OnDragEnd;
            ChangeScene();
        }

        public void ChangeScene()
        {
            _sceneIndex++;
            if(_sceneIndex < sceneList.Count)
            {
                ShowMask();
                // The swap waits one second so the door animation started by ShowMask plays before
                // the scenes change.
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    // Every scene is hidden first, so exactly one is active after the swap.
                    for(int i=0;i < sceneList.Count;i++)
                    {
                        sceneList[i].gameObject.SetActive(false);
                    }
                    sceneList[_sceneIndex].gameObject.SetActive(true);
                    // Each list entry must also implement IPicBookGame_fs_8_Scene; otherwise this
                    // cast throws and the scene never becomes current.
                    _curreScene = (IPicBookGame_fs_8_Scene)sceneList[_sceneIndex];
                    _curreScene.Init();
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () => 
                    {
                        doorAni.state.SetAnimation(0, "k", false);

                    }));
                }));

            }
            else
            {
                // Reached when the index equals sceneList.Count, e.g. on the fourth call with
                // three scenes (-1 becomes 0, 1, 2, then 3).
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
            // The first scene skips the "g" animation; later scenes play it before their swap.
            if(_sceneIndex != 0)
            {
                doorAni.state.SetAnimation(0, "g", false);
            }

        }

        /// <summary>
        /// These handlers forward to the current scene; input before the first swap finishes finds
        /// no scene and is ignored.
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
            if (this._mouseInputer != null)
            {
                this._mouseInputer.CheckInteracting();
            }
        }
        /// <summary>
        /// Same helper as the scene base class, repeated here because this phase derives from
        /// GamePhase instead.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        private void OnDestroy()
        {
            this._mouseInputer = null;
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
