/*
 * Runs a drag-to-match round loop over six ids: each round draws an unused id at random and brings
 * in a new copy of the car carrying that id's picture, which the player drags onto the outline
 * with the same index. Init fills the outlines with line art and starts the first round;
 * RefreshAns sets up each round and allows dragging once the car has parked. DragEnd judges the
 * drop, finding the target through GetAimSprite. A close enough drop leaves the picture on the
 * outline, sends the car off and either starts the next round or, after the sixth, changes scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_12_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        /// <summary>
        /// True only between the car parking and a correct drop, so nothing can be dragged while a
        /// car is moving.
        /// </summary>
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;

        public List<SpriteRenderer> xuXianPicList;

        private List<int> idList = new List<int>{0,1,2,3,4,5};
        public Spine.Unity.SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;
        private Spine.Unity.SkeletonAnimation _curreCar;
        private int _curreRightId;
        /// <summary>
        /// World position of the carried picture once the car has parked; a missed drop snaps the
        /// picture back here.
        /// </summary>
        private Vector3 _oriPos;
        private int allRightNum;
        public void Init()
        {
            allRightNum = idList.Count;
            Debug.Log("game 12 scene 2");
            // Outline i gets resList[i]'s linePic and ClickInfo index i, which GetAimSprite
            // matches against the carried picture's index.
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }
            RefreshAns();
        }

        private void RefreshAns()
        {
            var z = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[z];
            idList.RemoveAt(z);

            _curreCar = Instantiate(carAni, this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            PlaySound("car_3");
            _curreCar.state.SetAnimation(0, "in", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                // Read only after the 0.5-second move to inPos ends, so it records the parked
                // position rather than the spawn point.
                _oriPos = _curreCar.transform.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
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
            // The held picture follows the pointer, and sortingOrder 7 draws it above the other
            // sprites.
            arg0.target.position = arg0.position;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        public void DragEnd(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if (arg0.target == null)
            {
                return;
            }

            var curre = arg0.target;
            var v = curre.position;
            var index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            var aimSprite = GetAimSprite(index);

            _curreSoundName = resPhase.resList[index].sound.name;
            // A release within 1.5 world units of the outline counts: 1.2 units off snaps into
            // place, 1.6 units off is sent back to _oriPos.
            if (Vector3.Distance(v, aimSprite.transform.position) < 1.5f)
            {
                PlaySound(_curreSoundName);
                var aim = aimSprite.transform;
                curre.position = aim.position;
                aim.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].otherPic;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(1, 1, 1), 0.3f);
                };
                // Reparenting to the outline keeps the placed picture behind when the car, its
                // former parent, drives away; the disabled collider stops it being dragged again.
                curre.transform.SetParent(aim);
                curre.GetComponent<Collider>().enabled = false;
                _canDrag = false;
                _rightNum++;
                PlaySound("car_3");
                _curreCar.state.SetAnimation(0, "out", true);
                _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                {
                    // _rightNum reaches allRightNum after the sixth correct drop; only then does
                    // the scene change, otherwise RefreshAns brings the next car.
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

                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_10");
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 5;
            }
        }

        private SpriteRenderer GetAimSprite(int inde)
        {
            // Linear search for the first outline whose ClickInfo index equals inde; because Init
            // gave outline i index i, id i finds outline i.
            SpriteRenderer aimSprite = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index == inde)
                {
                    aimSprite = xuXianPicList[i];
                    break;
                }
            }
            return aimSprite;
        }
        
        public void PlaySound(string s,Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, volume: 1f, callback: callBack);
        }
    }
}
