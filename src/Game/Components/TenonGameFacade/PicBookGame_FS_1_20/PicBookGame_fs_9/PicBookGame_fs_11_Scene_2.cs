/*
 * Drives one car at a time into view carrying a picture, which the player drags onto the outline
 * in xuXianPicList with the same index. Init gives each outline its line sprite and index, then
 * RefreshAns picks an unused id, spawns a car for it and opens dragging once the car stops. In
 * DragEnd, a drop within 0.8 units of the matching outline locks the picture there and drives the
 * car away. When that tween completes, the next car is spawned, or once allRightNum pictures are
 * placed the scene changes after a delay. A miss sends the picture back to the car and resets the
 * score streak.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_11_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag = false;
        private int _rightNum = 0;

        private string _curreSoundName;

        public List<SpriteRenderer> xuXianPicList;
        /// <summary>
        /// Ids not yet asked; RefreshAns removes each one it picks, so the four rounds cover ids 0
        /// to 3 once each.
        /// </summary>
        private List<int> idList = new List<int>() {0, 1, 2, 3};
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        /// <summary>
        /// Where the current car's picture sits once parked; a missed drop returns here.
        /// </summary>
        private Vector3 _oriPos;
        private int allRightNum;

        public void Init()
        {
            // Read before any id is removed, so it equals 4 and matches the number of rounds.
            allRightNum = idList.Count;
            Debug.Log("game 11 scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // Assumes resList has an entry for every outline.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;

                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        private void RefreshAns()
        {
            // Random.Range with ints excludes the upper bound; e.g. with {0,1,2,3} a roll of 3
            // picks id 3 and leaves {0,1,2}.
            var index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);

            // The clone's picture is tagged with the round's id; DragEnd reads it back to find the
            // outline.
            _curreCar = GameObject.Instantiate<SkeletonAnimation>(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            PlaySound("car_3", null);
            _curreCar.state.SetAnimation(0, "run", true);
            // Dragging opens only after the car stops, and _oriPos is read then so it matches the
            // parked position.
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                _oriPos = _curreCar.transform.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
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
            // Sorting order 7 keeps the dragged picture above the scene.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        public void DragEnd(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            var curre = arg0.target;
            var aimVector = curre.position;
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;

            // Null when no outline carries this index.
            var aimSprite = GetAimSprite(index);

            _curreSoundName = resPhase.resList[index].sound.name;

            // Hits must land within 0.8 world units of the outline's position.
            if (Vector3.Distance(aimVector, aimSprite.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                var tran = aimSprite.transform;
                curre.position = tran.position;
                // The outline's sprite is cleared and the picture is reparented to it, so it stays
                // when the car leaves.
                tran.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;

                curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].normalPic;
                // Pulse to 1.1 over 0.7 s, then back to 1 over 0.3 s.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () => { curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f); };

                curre.transform.SetParent(tran);

                // A placed picture loses its collider and cannot be dragged again.
                curre.GetComponent<Collider>().enabled = false;

                _rightNum++;
                // Locked until the next car parks.
                _canDrag = false;

                PlaySound("car_3", null);
                _curreCar.state.SetAnimation(0, "run", true);
                _curreCar.transform.DOMove(outPos.position, 2f).onComplete += () =>
                {
                    // Ends after allRightNum hits, so RefreshAns never draws from an empty idList.
                    if (_rightNum >= allRightNum)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2f, () => { gamePhase.ChangeScene(); }));
                        return;
                    }

                    RefreshAns();
                };

                // The streak counts consecutive hits; a miss resets it to 0.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                return;
            }

            PlaySound("wrong_10");
            // Returns the picture to the parked car and keeps sorting order 7.
            curre.position = _oriPos;
            gamePhase.score = 0;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        /// <summary>
        /// Linear search for the outline whose ClickInfo index equals inde; null if none matches.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer spRe = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index == inde)
                {
                    spRe = xuXianPicList[i];
                    break;
                }
            }

            return spRe;
        }

        /// <summary>
        /// Forwards to Foundation.PlayGameAudio with the fixed arguments 1f and false, passing
        /// callBack through.
        /// </summary>
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }
    }
}
