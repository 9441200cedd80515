/*
 * Runs a name-matching round: each picture in picList gets a name pad, the pads are shuffled among
 * their own starting positions, and the player drags each pad onto the paiziBjList slot with the
 * same index. Init fills the sprites, tags each pad with its index and deals out the shuffled
 * positions. DragEnd snaps a pad that lands within 0.8 units of its slot and sends any other drop
 * back to its shuffled spot. When five pads are placed, the scene changes after a delay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_10_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag = false;
        private int _rightNum = 0;

        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        /// <summary>
        /// Drop slots; pad i belongs at paiziBjList[i], read in GetAimPos.
        /// </summary>
        public List<SpriteRenderer> paiziBjList;

        private string _curreSoundName;

        private List<Vector3> _aimPosList = new List<Vector3>();
        /// <summary>
        /// _landPosList[i] is the shuffled start of pad i, where a missed drop sends it back.
        /// </summary>
        private List<Vector3> _landPosList = new List<Vector3>();
        /// <summary>
        /// Pool of start positions not yet dealt; the shuffle in Init empties it.
        /// </summary>
        private List<Vector3> _tempPosList = new List<Vector3>();


        public void Init()
        {
            Debug.Log("game 10 scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                // Indexes paiziList with picList's count, so paiziList needs at least as many
                // entries, and resList at least that many too.
                picList[i].sprite = resPhase.resList[i].normalPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                var vector = paiziList[i].transform.position;
                _aimPosList.Add(vector);
                _tempPosList.Add(vector);

                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            // Deals each pad a random position from the pool without repeats; e.g. with pads at A,
            // B, C, rolls 1, 1, 0 place them at B, C, A.
            for (int i = 0; i < paiziList.Count; i++)
            {
                var index = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[index];
                _landPosList.Add(_tempPosList[index]);
                _tempPosList.RemoveAt(index);
            }

            // Dragging stays on for the whole scene; a placed pad is kept out by its disabled
            // collider instead.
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
            // The index set in Init picks the sound, the target slot and the return spot.
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;

            _curreSoundName = resPhase.resList[index].sound.name;


            var aimPos = GetAimPos(index);

            if (Vector3.Distance(aimVector, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // Disabling the collider stops a placed pad from being dragged again.
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;

                // Pulse to 1.1 over 0.7 s, then settle at 0.9.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                _rightNum++;

                // The finish threshold is a fixed five, whatever the number of pads.
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2f, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }

                // The streak score rises by one per hit and resets to 0 on a miss.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                return;
            }

            PlaySound("wrong_10");
            curre.position = _landPosList[index];
            gamePhase.score = 0;
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            // Indexes paiziBjList directly, so it needs an entry for every pad index.
            var fea = paiziBjList[curreIndex];
            return fea.transform.position;
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }
    }
}
