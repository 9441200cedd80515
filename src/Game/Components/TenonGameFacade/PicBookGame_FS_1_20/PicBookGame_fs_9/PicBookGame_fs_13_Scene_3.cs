/*
 * Runs a drag-to-match game in which each name sign in paiziList must be dropped onto its slot in
 * paiziBjList. Init fills the pictures and signs from resList by index. It then shuffles the signs
 * among their own starting positions and remembers each sign's shuffled spot in _landPosList.
 * DragEnd compares each drop with the slot for the sign's index: a correct drop locks the sign and
 * raises gamePhase.score, and a wrong one sends the sign back and zeroes the score. Once every
 * sign is placed, ChangeScene is reached through DoSthWaitSomeTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_13_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;

        List<Vector3> _aimPosList = new List<Vector3>();
        List<Vector3> _landPosList = new List<Vector3>();
        List<Vector3> _tempPosList = new List<Vector3>();

        private int allRightNum;
        private string _curreSoundName;

        public void Init()
        {
            // picList, paiziList and paiziBjList are indexed together, so they need the same
            // length, and resList needs at least that many entries.
            allRightNum = picList.Count;
            Debug.Log("game 13 scene 3");
            for (int a = 0; a < picList.Count; a++)
            {
                picList[a].sprite = resPhase.resList[a].normalPic;
                paiziList[a].sprite = resPhase.resList[a].namePad;
            }

            for (int a = 0; a < paiziList.Count; a++)
            {
                var tPos = paiziList[a].transform.position;
                _aimPosList.Add(tPos);
                _tempPosList.Add(tPos);
                // A sign keeps the index of its own content while its position is shuffled below,
                // so this index is what ties it to the right slot.
                paiziList[a].GetComponent<PicBookGame_fs_9_ClickInfo>().index = a;
            }

            for (int a = 0; a < paiziList.Count; a++)
            {
                // Draws positions without repetition. With three signs at P0, P1 and P2, drawing 2
                // first puts sign 0 at P2 and leaves P0 and P1 for the other signs.
                var tIndex = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[a].transform.position = _tempPosList[tIndex];
                _landPosList.Add(_tempPosList[tIndex]);
                _tempPosList.RemoveAt(tIndex);
            }

            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (_canDrag == false)
                return;
            if (arg0.target == null)
                return;
            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
                return;
            var targetTran = arg0.target;
            var inPos = targetTran.position;
            var index = targetTran.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            var aimPos = GetAimPos(index);

            // A release within 0.8 world units of the slot centre is accepted; anything farther
            // away counts as wrong.
            if (Vector3.Distance(inPos, aimPos) < .8f)
            {
                PlaySound(_curreSoundName);
                targetTran.position = aimPos;
                // Disabling the collider keeps a placed sign from being dragged again, so each
                // sign adds to _rightNum only once.
                targetTran.GetComponent<Collider>().enabled = false;
                targetTran.GetComponent<SpriteRenderer>().sortingOrder = 2;
                targetTran.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    // After the 1.1 pulse, the sign settles at 0.8 scale rather than its original
                    // size.
                    targetTran.DOScale(new Vector3(.8f, .8f, .8f), 0.3f);
                };

                _rightNum++;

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
                // A wrong drop sends the sign back to its shuffled start, not to its matching
                // slot.
                targetTran.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack, 1f, false);
        }
    }
}
