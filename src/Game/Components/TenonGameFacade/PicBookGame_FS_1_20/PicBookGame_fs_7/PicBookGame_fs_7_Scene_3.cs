/*
 * Matching round. Five name pads are shuffled among their own starting spots, and the player drags
 * each onto the picture background at the same index. A drop within 0.8 units locks the pad in
 * place. Otherwise it returns to its shuffled spot and the score resets. The scene ends once five
 * pads are placed.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_Scene_3 : PicBookGame_fs_7_Base, IPicBookGame_fs_7_Scene
    {
        public PicBookGame_fs_7_GamePhase gamePhase;

        private bool _canDrag;
        private int _rightNum;

        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();

        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        
        private string _curreSoundName;

        public void Init()
        {
            Debug.Log("scene 3");
            // Item i's picture and name pad share index i, so pad i belongs on paiziBjList[i].
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }
            
            for (int i = 0; i < paiziList.Count; i++)
            {
                var pos = paiziList[i].transform.position;
                _aimPosList.Add(pos);
                _tempPosList.Add(pos);
                paiziList[i].GetComponent<PicBookGame_fs_7_ClickInfo>().index = i;
            }

            // Shuffle without repeats: each pad takes a random spot from those left, then that
            // spot is removed. With five spots the draws come from 5, 4, 3, 2 and then 1, so every
            // spot is used once.
            for (int i = 0; i < paiziList.Count; i++)
            {
                var rand = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[rand];
                // _landPosList[i] holds pad i's shuffled start, where a missed drop sends it back.
                _landPosList.Add(_tempPosList[rand]);
                _tempPosList.RemoveAt(rand);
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

            var curre = arg0.target;
            var curreDragPos = curre.position;
            var id = curre.GetComponent<PicBookGame_fs_7_ClickInfo>().index;
            
            _curreSoundName = resPhase.resList[id].sound.name;
            
            var aimPos = GetAimPos(id);
            // The test is strictly less than 0.8, so a drop 0.79 away snaps and one exactly 0.8
            // away does not.
            if (Vector3.Distance(curreDragPos, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // Collider off so a placed pad cannot be dragged or counted again.
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                // Pulse up to 1.1, then settle at 0.9.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                
                _rightNum++;

                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2f, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }
                

                //加分
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_7");
                curre.position = _landPosList[id];
                gamePhase.score = 0;
            }
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            // The target is the background at the pad's index, not the pad's original spot.
            return paiziBjList[curreIndex].transform.position;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }
}
