/*
 * Runs a one-shot matching board in which each name pad must be dragged onto its backing spot in
 * paiziBjList, with the pads first shuffled among their own positions. Init assigns sprites and
 * indices, shuffles the pads and enables dragging; Drag moves the held pad, and DragEnd either
 * locks it at its target or sends it back to its shuffled start. Once the last pad is placed the
 * scene changes through gamePhase.ChangeScene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_12_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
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
            // One pad per picture, so placing picList.Count pads ends the scene; paiziList and
            // resPhase.resList need at least that many entries.
            allRightNum = picList.Count;
            Debug.Log("game 12 scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].otherPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }
            for (int i = 0; i < paiziList.Count; i++)
            {
                var p = paiziList[i].transform.position;
                _aimPosList.Add(p);
                _tempPosList.Add(p);
                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            // Shuffle without repeats: each pad takes a random remaining position, which is then
            // removed. With positions A, B, C and draws 2, 0, 0, pads 0, 1 and 2 land on C, A and
            // B, and _landPosList records [C, A, B].
            for (int i = 0; i < paiziList.Count; i++)
            {
                var z = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[z];
                _landPosList.Add(_tempPosList[z]);
                _tempPosList.RemoveAt(z);
            }

            _canDrag = true;

        }

        public void Click(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }

        public void Drag(Jalnera.Framework.Cores.Interacters.InputData arg0)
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

        public void DragEnd(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            var curre = arg0.target;
            var v = curre.position;
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            // Pad i targets paiziBjList[i], and the drop counts when it ends within 0.8 units of
            // that spot.
            var aimPos = GetAimPos(index);
            if (Vector3.Distance(v, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                // After snapping, the pad grows to 1.1 over 0.7 seconds and then settles at 0.7
                // scale; its disabled collider keeps it from being dragged again.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f);
                };
                _rightNum++;
                if(_rightNum >= allRightNum)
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
                // A miss returns the pad to the shuffled spot it started from rather than to its
                // target, and resets the streak score.
                curre.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }
        
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, volume: 1f, callback: callBack);
        }
    }
}
