/*
 * Runs a name-matching round: name pads are shuffled among their own starting positions, and the
 * player drags each pad onto the paiziBjList slot with the same index. Init fills the picture and
 * pad sprites, tags each pad with its index, deals the shuffled positions and enables dragging.
 * DragEnd snaps a pad that lands within 0.8 units of its slot and returns any other drop to its
 * shuffled start. Once allRightNum pads are placed, the scene changes after a delay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_11_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag = false;
        private int _rightNum = 0;

        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        /// <summary>
        /// Drop slots; pad i belongs at paiziBjList[i].
        /// </summary>
        public List<SpriteRenderer> paiziBjList;
        private int allRightNum;

        private string _curreSoundName;

        private List<Vector3> _aimPosList = new List<Vector3>();

        /// <summary>
        /// _landPosList[i] is pad i's shuffled start, used when a drop misses.
        /// </summary>
        private List<Vector3> _landPosList = new List<Vector3>();
        /// <summary>
        /// Pool of start positions not yet dealt; Init empties it.
        /// </summary>
        private List<Vector3> _tempPosList = new List<Vector3>();


        public void Init()
        {
            // One placement per picture ends the scene.
            allRightNum = picList.Count;
            Debug.Log("game 11 scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                // Indexes paiziList with picList's count, so paiziList needs at least as many
                // entries.
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                var vector = paiziList[i].transform.position;
                _aimPosList.Add(vector);
                _tempPosList.Add(vector);

                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            // Each pad takes a random pooled position without repeats; e.g. pads at A, B, C with
            // rolls 2, 0, 0 end at C, A, B.
            for (int i = 0; i < paiziList.Count; i++)
            {
                var index = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[index];
                _landPosList.Add(_tempPosList[index]);
                _tempPosList.RemoveAt(index);
            }

            // Dragging stays enabled for the whole scene; placed pads are excluded by their
            // disabled collider.
            _canDrag = true;
        }

        public void Click(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }

        public void Drag(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (_canDrag == false)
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
            var aimVector = curre.position;
            // The index set in Init selects the sound, the target slot and the return spot.
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;

            _curreSoundName = resPhase.resList[index].sound.name;


            var aimPos = GetAimPos(index);

            if (Vector3.Distance(aimVector, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // With its collider off, a placed pad cannot be dragged again.
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;

                // Pulse to 1.1 over 0.7 s, then settle at 0.9.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                _rightNum++;

                // Equals picList.Count, so the scene ends once every picture's pad is placed.
                if (_rightNum >= allRightNum)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2f, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }

                // The streak rises by one per hit and resets to 0 on a miss.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                return;
            }

            PlaySound("wrong_10");
            curre.position = _landPosList[index];
            gamePhase.score = 0;
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            // Indexes paiziBjList directly, so every pad index needs a slot.
            var fea = paiziBjList[curreIndex];
            return fea.transform.position;
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }
    }
}
