/*
 * Runs a five-round drag-to-match game. Each round a car clone brings one randomly drawn picture,
 * and the child drags it onto its matching outline in xuXianPicList. Init labels the outlines and
 * must run before any input. RefreshAns draws ids from idList without repetition and opens
 * _canDrag once the car has arrived. DragEnd snaps the picture into place or returns it, starts
 * the matching tuziList animation on success, and keeps gamePhase.score as a streak. After five
 * matches, gamePhase.ChangeScene is reached through DoSthWaitSomeTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_14_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        public SkeletonAnimation carAni;
        /// <summary>
        /// Indexed by picture id; entry _curreRightId is switched on once its picture is matched.
        /// </summary>
        public List<SkeletonAnimation> tuziList;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        private Vector3 _oriPos;

        private int allRightNum;

        public void Init()
        {
            // Read before RefreshAns removes an id, so it stays 5 and the end check fires after
            // the fifth match.
            allRightNum = idList.Count;
            Debug.Log("game 14 scene 2");
            for (int a = 0; a < xuXianPicList.Count; a++)
            {
                xuXianPicList[a].sprite = resPhase.resList[a].linePic;
                xuXianPicList[a].GetComponent<PicBookGame_fs_9_ClickInfo>().index = a;
            }
            RefreshAns();
        }

        private void RefreshAns()
        {
            // Range excludes its upper bound, so id is always a valid slot, and the drawn value is
            // removed so it is never asked twice.
            var id = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[id];
            idList.RemoveAt(id);

            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;

            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            // The index stamped on the car's picture is what DragEnd uses to pick the outline.
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;

            PlaySound("14-2");
            _curreCar.state.SetAnimation(0, "in", true);
            // The fallback position _oriPos is recorded only after the 0.5 s entry move, when the
            // picture has stopped, and dragging opens at the same moment.
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                _oriPos = _curreCar.transform.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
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
            // While held, the picture draws at sortingOrder 7, above the outlines.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
                return;
            var targetTran = arg0.target;
            var inPos = targetTran.position;
            var index = targetTran.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            var aimSprite = GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;

            // A release under 0.8 world units from the outline counts as correct: a drop 0.6 away
            // snaps into place, while one 0.9 away is returned.
            if (Vector3.Distance(inPos, aimSprite.transform.position) < .8f)
            {
                PlaySound(_curreSoundName);

                var aimSpriteTran = aimSprite.transform;
                targetTran.position = aimSpriteTran.position;
                // The outline sprite is cleared and the picture switches to otherPic instead of
                // the normalPic it showed on the car.
                aimSpriteTran.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;

                targetTran.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].otherPic;

                // Animation by id: 0 plays pashan, 1 rudong, 2 chi, 3 pao, 4 tiao, and any other
                // id plays pao.
                string aniName = "pao";
                if (_curreRightId == 0)
                {
                    aniName = "pashan";
                }
                else if (_curreRightId == 1)
                {
                    aniName = "rudong";
                }
                else if (_curreRightId == 2)
                {
                    aniName = "chi";
                }
                else if (_curreRightId == 3)
                {
                    aniName = "pao";
                }
                else if (_curreRightId == 4)
                {
                    aniName = "tiao";
                }

                tuziList[_curreRightId].gameObject.SetActive(true);
                tuziList[_curreRightId].state.SetAnimation(0, aniName, true);

                targetTran.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    targetTran.DOScale(new Vector3(1, 1, 1), 0.3f);
                };
                // Parenting the picture to the outline leaves it behind when the car moves off,
                // and the disabled collider stops it from being dragged again.
                targetTran.transform.SetParent(aimSpriteTran);
                targetTran.GetComponent<Collider>().enabled = false;

                _rightNum++;
                _canDrag = false;
                PlaySound("14-2");
                _curreCar.state.SetAnimation(0, "in", true);
                // The round ends only when the 2 s exit move finishes: fewer than five matches
                // spawns a new car, otherwise the scene change is scheduled.
                _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                {
                    if (_rightNum >= allRightNum)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2, () =>
                        {
                            gamePhase.ChangeScene();
                        }));
                    }
                    else
                    {
                        RefreshAns();
                    }
                };

                // The pre-increment passes the streak after this match, for example 2 for the
                // second correct drop in a row.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_10");
                // A miss returns the picture to the car, resets the streak, and leaves the picture
                // at sortingOrder 5.
                targetTran.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 5;
            }
        }

        /// <summary>
        /// Finds the outline by its ClickInfo index rather than its list position, and returns null
        /// if none matches.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer targetSprite = null;

            for (int a = 0; a < xuXianPicList.Count; a++)
            {
                if (xuXianPicList[a].GetComponent<PicBookGame_fs_9_ClickInfo>().index == inde)
                {
                    targetSprite = xuXianPicList[a];
                    break;
                }
            }

            return targetSprite;
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack, 1f, false);
        }
    }
}
