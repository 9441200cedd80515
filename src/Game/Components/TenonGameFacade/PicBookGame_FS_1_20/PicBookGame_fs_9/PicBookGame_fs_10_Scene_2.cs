/*
 * Runs a drag-to-match round: one car at a time drives in carrying a picture, and the player drags
 * that picture onto the outline in xuXianPicList that has the same index. Init gives each outline
 * its sprite and index, then RefreshAns spawns a car for a random id that has not been used yet.
 * DragEnd looks up the outline with the dropped picture's index. A drop within 0.8 units locks the
 * picture there and sends the car out; when the car's tween finishes, the next car is spawned, or
 * after the fifth hit the scene changes. _canDrag blocks dragging while a car is moving.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_10_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag = false;
        private int _rightNum = 0;

        private string _curreSoundName;

        /// <summary>
        /// Outline renderers; entry i shows resList[i].linePic and carries ClickInfo index i, which
        /// GetAimSprite matches against the dragged picture.
        /// </summary>
        public List<SpriteRenderer> xuXianPicList;
        /// <summary>
        /// Ids not yet asked; RefreshAns removes each id it picks, so the five rounds cover ids 0
        /// to 4 once each in random order.
        /// </summary>
        private List<int> idList = new List<int>() {0, 1, 2, 3, 4};
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        /// <summary>
        /// World position of the current car's picture once the car has stopped; a missed drop is
        /// sent back here.
        /// </summary>
        private Vector3 _oriPos;


        public void Init()
        {
            Debug.Log("game 10 scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // Assumes resList has at least as many entries as there are outlines.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;

                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        private void RefreshAns()
        {
            // Random.Range with ints excludes the upper bound; e.g. with {0,1,2,3,4} a roll of 2
            // picks id 2 and leaves {0,1,3,4}.
            var index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);

            // Each round clones the template car under this object at the template's position,
            // then tags the clone's picture with the round's id so DragEnd can match it.
            _curreCar = GameObject.Instantiate<SkeletonAnimation>(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            _curreCar.state.SetAnimation(0, "in", true);
            // Dragging opens only when the drive-in tween completes, and _oriPos is read at that
            // moment so it matches the parked car.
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
            // Sorting order 7 draws the dragged picture above the rest of the scene.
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
            // This index is the id set in RefreshAns, so it selects both the target outline and
            // the sound.
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;

            // GetAimSprite returns null when no outline carries this index.
            var aimSprite = GetAimSprite(index);

            _curreSoundName = resPhase.resList[index].sound.name;

            // A drop counts only when the picture lands within 0.8 world units of the outline's
            // position.
            if (Vector3.Distance(aimVector, aimSprite.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                var tran = aimSprite.transform;
                curre.position = tran.position;
                // The outline's own sprite is cleared, and the picture is reparented to it further
                // down so it stays in place when the car drives off.
                tran.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;

                curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].normalPic;
                // Pulse: scale to 1.1 over 0.7 s, then back to 1 over 0.3 s.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };

                curre.transform.SetParent(tran);

                // With its collider off, a placed picture cannot be picked up again.
                curre.GetComponent<Collider>().enabled = false;

                _rightNum++;
                // Dragging stays locked until the next car finishes driving in.
                _canDrag = false;

                _curreCar.state.SetAnimation(0, "out", true);
                _curreCar.transform.DOMove(outPos.position, 2f).onComplete += () =>
                {
                    // The fixed five matches the five ids in idList, so RefreshAns is not reached
                    // after the list is empty.
                    if (_rightNum >= 5)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2f, () =>
                        {
                            gamePhase.ChangeScene();
                        }));
                        return;
                    }

                    RefreshAns();
                };

                // Pre-increment shows the new streak; e.g. three hits in a row show 3, and a miss
                // resets the score to 0.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                return;
            }

            PlaySound("wrong_10");
            // A miss puts the picture back on the parked car and keeps it at sorting order 7.
            curre.position = _oriPos;
            gamePhase.score = 0;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        /// <summary>
        /// Linear search for the outline whose ClickInfo index equals inde; null if none does.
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
