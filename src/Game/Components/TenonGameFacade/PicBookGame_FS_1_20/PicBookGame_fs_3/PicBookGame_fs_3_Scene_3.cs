/*
 * Matching round of the fs_3 game: picList shows each item's picture and paiziList its name board.
 * The boards are shuffled over their own starting positions, and the player drags each board onto
 * the slot at the same index in paiziBjList. A drop within 0.8 units snaps the board in, turns off
 * its collider and raises the score, while a miss sends it back to its shuffled place and resets
 * the score. After five placed boards the scene asks gamePhase for the next scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_Scene_3 : PicBookGame_fs_3_Base, IPicBookGame_fs_3_Scene
    {
        #region  UnityEditor选项
        public PicBookGame_fs_3_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        private string _curreSoundName;
        private List<Vector3> _aimPosList = new List<Vector3>();
        /// <summary>
        /// _landPosList holds each board's shuffled position by board index, which is the return
        /// point after a miss; _tempPosList is the pool that the shuffle empties.
        /// </summary>
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();
        #endregion

        #region 入口
        public void Init()
        {
            Debug.Log("scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                // paiziList is indexed over picList's range here, so it needs at least as many
                // entries.
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }
            for (int i = 0; i < paiziList.Count; i++)
            {
                var pos = paiziList[i].transform.position;
                _aimPosList.Add(pos);
                _tempPosList.Add(pos);
                paiziList[i].GetComponent<PicBookGame_fs_3_ClickInfo>().index = i;
            }
            // Drawing without repeats gives a permutation. For example, with positions A, B, C:
            // board 0 draws index 1 and gets B, leaving A, C; board 1 draws 0 and gets A; board 2
            // gets C.
            for (int i = 0; i < paiziList.Count; i++)
            {
                var tempIndex = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[tempIndex];
                _landPosList.Add(_tempPosList[tempIndex]);
                _tempPosList.RemoveAt(tempIndex);
            }
            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if (arg0.target == null)
            {
                return;
            }
            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }
            var curreTrans = arg0.target;
            Vector3 dragPos = curreTrans.position;
            int curreTargetIndex = curreTrans.GetComponent<PicBookGame_fs_3_ClickInfo>().index;
            _curreSoundName = resPhase.resList[curreTargetIndex].sound.name;
            var aimpos = GetAimPos(curreTargetIndex);
            if (Vector3.Distance(dragPos, aimpos)<0.8)
            {
                PlaySound(_curreSoundName);
                curreTrans.position = aimpos;
                // The collider is turned off once the board is placed, and five placed boards end
                // the scene.
                curreTrans.GetComponent<Collider>().enabled = false;
                curreTrans.GetComponent<SpriteRenderer>().sortingOrder = 2;
                // Grows to 1.1 over 0.7 s, then settles at 0.9.
                curreTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curreTrans.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                _rightNum++;
                if (_rightNum>=5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2.0f, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_3");
                curreTrans.position = _landPosList[curreTargetIndex];
                gamePhase.score = 0;
            }
                
        }

        /// <summary>
        /// Board i belongs on slot i; the shuffle moves only the boards, never the slots.
        /// </summary>
        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }

        #endregion
    }
}
