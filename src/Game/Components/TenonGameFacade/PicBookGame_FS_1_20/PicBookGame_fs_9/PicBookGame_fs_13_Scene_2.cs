/*
 * Runs a five-round drag-to-match game. Each round spawns a clone of the car animation carrying
 * one randomly drawn picture, and the child drags that picture onto its matching outline in
 * xuXianPicList. Init must run first: it labels the outlines, then RefreshAns draws ids from
 * idList without repetition and opens _canDrag once the car has arrived. DragEnd either snaps the
 * picture into place or sends it back, keeps gamePhase.score as a streak of correct drops, and
 * after the fifth match reaches gamePhase.ChangeScene.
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
    public class PicBookGame_fs_13_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        /// <summary>
        /// Ids still to be asked; each round removes one, so the values 0 to 4 each come up once,
        /// in random order.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        private Vector3 _oriPos;

        private int allRightNum;

        public void Init()
        {
            // Read before RefreshAns removes the first id, so it holds 5 rather than 4; swapping
            // these steps would end the game a round early.
            allRightNum = idList.Count;
            Debug.Log("game 13 scene 2");
            for (int a = 0; a < xuXianPicList.Count; a++)
            {
                // Outline a gets the linePic of resList entry a and index a, so resList needs at
                // least as many entries as there are outlines.
                xuXianPicList[a].sprite = resPhase.resList[a].linePic;
                xuXianPicList[a].GetComponent<PicBookGame_fs_9_ClickInfo>().index = a;
            }
            RefreshAns();
        }

        private void RefreshAns()
        {
            // The int overload of Range excludes its upper bound, so a is always a valid slot;
            // with idList {0, 2, 4}, a is 0 to 2 and the chosen id is removed.
            int a = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[a];
            idList.RemoveAt(a);

            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;

            // The car's picture and its ClickInfo index both take the drawn id, and DragEnd later
            // reads that index to find the matching outline.
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            _curreCar.state.SetAnimation(0, "in", true);

            // Only when the 0.5 s move to inPos finishes does the car switch to its stand loop,
            // record the picture's resting spot for missed drops, and allow dragging.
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

            // Counts as correct only if released within 0.8 world units of the outline's centre: a
            // drop 0.5 away snaps into place, while one 1.0 away is sent back.
            if (Vector3.Distance(inPos, aimSprite.transform.position) < .8f)
            {
                PlaySound(_curreSoundName);

                var aimSpriteTran = aimSprite.transform;
                targetTran.position = aimSpriteTran.position;
                // The outline sprite is cleared and the picture switches to normalPic, so the
                // placed picture takes the outline's place.
                aimSpriteTran.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;

                targetTran.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].normalPic;

                targetTran.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    targetTran.DOScale(new Vector3(1, 1, 1), 0.3f);
                };
                // Parenting the picture to the outline leaves it behind when the car drives off,
                // and disabling its collider stops it from being dragged again.
                targetTran.transform.SetParent(aimSpriteTran);
                targetTran.GetComponent<Collider>().enabled = false;

                _rightNum++;
                _canDrag = false;

                _curreCar.state.SetAnimation(0, "in", true);
                // The round count is checked only after the 2 s exit move ends. Fewer than five
                // matches starts a new car, otherwise DoSthWaitSomeTime(2, ...) leads to
                // ChangeScene.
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

                // The pre-increment passes the new streak value, for example 3 after three correct
                // drops in a row.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_10");
                // A miss returns the picture to the spot recorded when the car stopped, and the
                // streak drops back to 0.
                targetTran.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
            }
        }

        /// <summary>
        /// Searches by ClickInfo index rather than list position, and returns null when no outline
        /// carries inde.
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
