/*
 * Name-board matching: each picture in picList shows a resList picture, and the board at the same
 * index in paiziList shows its namePad. Init shuffles the boards among their own starting spots.
 * DragEnd accepts a board dropped within 0.8 units of the paiziBjList slot with the same index,
 * then pins it and turns off its collider. Once every picture has its board, gamePhase moves to
 * the next scene two seconds later. A miss returns the board to its shuffled spot and zeroes the
 * shared score.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_16_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag;
        private int _rightNum;
        
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();

        private int allRightNum;
        private string _curreSoundName;

        public void Init()
        {
            // paiziList and paiziBjList are indexed by the same i, so each must be at least as
            // long as picList.
            allRightNum = picList.Count;
            Debug.Log("game 16 scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                Vector3 curre = paiziList[i].transform.position;
                _aimPosList.Add(curre);
                _tempPosList.Add(curre);
                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }
            
            // Deals each board a random unused spot from the pool: with spots A, B, C, rolls of 2,
            // 0, 0 place the boards at C, A, B, and _landPosList records [C, A, B] by board index.
            for (int i = 0; i < paiziList.Count; i++)
            {
                int randomId = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[randomId];
                _landPosList.Add(_tempPosList[randomId]);
                _tempPosList.RemoveAt(randomId);
            }

            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag) return;
            if (arg0.target == null) { return; }

            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null) { return; }

            Transform curre = arg0.target;
            Vector3 curreVector3 = curre.position;
            int index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            Vector3 aim = GetAimPos(index);
            if (Vector3.Distance(curreVector3, aim) < .8f)
            {
                PlaySound(_curreSoundName);

                curre.position = aim;
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(.8f, .8f, .8f), .3f);
                };
                _rightNum++;
                // The collider is off after placement, so each board counts once toward
                // allRightNum.
                if (_rightNum >= allRightNum)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_10");

                // Back to the board's shuffled spot, not its original one.
                curre.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            // The slot is chosen by index alone, so paiziBjList order must match resList order.
            return paiziBjList[curreIndex].transform.position;
        }
        
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1f, false);
        }
    }
}
