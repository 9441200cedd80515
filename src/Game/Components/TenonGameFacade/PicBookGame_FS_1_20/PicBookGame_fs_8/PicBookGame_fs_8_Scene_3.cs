/*
 * Name-matching round: Init shows each item's picture and name pad, then shuffles the pads among
 * their own starting spots. The player drags each pad to its target in paiziBjList at the same
 * index; a drop within 0.8 units locks it in, and anything else sends it back. All pads are on the
 * board at once, and the fifth right match triggers ChangeScene after two seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_Scene_3 : PicBookGame_fs_8_Base, IPicBookGame_fs_8_Scene
    {
        public PicBookGame_fs_8_GamePhase gamePhase;
        private bool _canDrag = false;
        private int _rightNum = 0;
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();
        private string _curreSoundName;

        public void Init()
        {
            Debug.Log("scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }
            // Positions are recorded before any pad moves, so the shuffle below only permutes
            // spots that already exist.
            for (int i = 0; i < paiziList.Count; i++)
            {
                Vector3 pos = paiziList[i].transform.position;
                _aimPosList.Add(pos);
                _tempPosList.Add(pos);
                paiziList[i].GetComponent<PicBookGame_fs_8_ClickInfo>().index = i;
            }
            // Shuffle without replacement: each pad takes a random remaining spot, which is then
            // removed, and _landPosList[i] keeps pad i's shuffled start for returning it on a
            // miss. Example with spots A, B, C: pad 0 might get B, pad 1 A and pad 2 C.
            for (int i = 0; i < paiziList.Count; i++)
            {
                int index = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position =_tempPosList[index];
                _landPosList.Add(_tempPosList[index]);
                _tempPosList.RemoveAt(index);
            }
            // Dragging opens right away, since every pad is placed during Init.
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
            Transform child = arg0.target;
            Vector3 endPosition = child.position;
            int index = child.GetComponent<PicBookGame_fs_8_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            Vector3 aimPos = GetAimPos(index);
            if (Vector3.Distance(endPosition, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                child.position = aimPos;
                // Once matched, the pad's collider is turned off, then it pulses to 1.1 scale and
                // settles at 0.9.
                child.GetComponent<Collider>().enabled = false;
                child.GetComponent<SpriteRenderer>().sortingOrder = 2;
                child.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .7f).onComplete = () =>
                {
                    child.DOScale(new Vector3(.9f, .9f, .9f), .3f);
                };
                _rightNum++;
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2f,  ()=>
                    {
                        gamePhase.ChangeScene();
                    }));
                }

                // Each match adds to the shared score; a miss below resets it to zero.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_8");
                child.position = _landPosList[index];
                gamePhase.score = 0;
                
            }
        }
        
        /// <summary>
        /// Pad i's target is the position of paiziBjList[i].
        /// </summary>
        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }
        
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }
}
