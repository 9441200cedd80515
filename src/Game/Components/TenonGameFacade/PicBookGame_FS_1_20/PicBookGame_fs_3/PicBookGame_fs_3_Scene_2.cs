/*
 * Drag round of the fs_3 game: the outlines in xuXianPicList show each item's linePic, and five
 * times a car clone drives in carrying a randomly drawn item's picture. Once the car has stopped,
 * the player drags the picture. A drop within 0.8 units of the outline with the same index snaps
 * it there, parents it to the outline, raises the score and sends the car out for the next round.
 * A miss returns the picture to where it sat on the car and resets the score, and after five
 * placed pictures the scene asks gamePhase for the next scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_Scene_2 : PicBookGame_fs_3_Base, IPicBookGame_fs_3_Scene
    {
        #region  UnityEditor选项
        public PicBookGame_fs_3_GamePhase gamePhase;
        /// <summary>
        /// Set once the car has stopped and cleared by a correct drop, so Drag moves nothing until
        /// the next car arrives.
        /// </summary>
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;

        public List<SpriteRenderer> xuXianPicList;
        private List<int> idList = new List<int>() { 0, 1, 2,3,4 };
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        #endregion

        #region 入口
        public void Init()
        {
            Debug.Log("scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_3_ClickInfo>().index = i;
            }
            RefreshAns();
        }

        private void RefreshAns()
        {
            int index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreCar = GameObject.Instantiate(carAni, this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            // The car's picture gets the drawn id, so DragEnd can look up its outline through
            // GetAimSprite.
            _curreCar.GetComponentInChildren<SpriteRenderer>().GetComponent<PicBookGame_fs_3_ClickInfo>().index = _curreRightId;
            PlaySound("car_3",null);
            _curreCar.state.SetAnimation(0, "yidong", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "tingzhi", false).Complete += (entry) =>
                {
                    _curreCar.state.SetAnimation(0, "daiji", true);
                };
                // Taken after the car arrives, this is where a missed drop returns the picture.
                _oriPos = _curreCar.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
        }

        public void Click(InputData arg0)
        {
        }

        private Vector3 _oriPos;
        public void Drag(InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if (arg0.target==null)
            {
                return;
            }
            // The picture follows the pointer and is lifted to sorting order 4 while dragged;
            // either drop outcome sets it back to 3.
            arg0.target.position = arg0.position;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }
            var tagetTrans = arg0.target;
            Vector3 dragPos = tagetTrans.position;
            int curreTargetIndex = tagetTrans.GetComponent<PicBookGame_fs_3_ClickInfo>().index;
            var aimSprite = GetAimSprite(curreTargetIndex);
            _curreSoundName = resPhase.resList[curreTargetIndex].sound.name;
            // For example, a drop 0.5 units from the outline snaps into place, while one 1.0 units
            // away goes back.
            if (Vector3.Distance(dragPos,aimSprite.transform.position)<0.8)
            {
                PlaySound(_curreSoundName);
                var aimTrans = aimSprite.transform;
                tagetTrans.position = aimTrans.position;
                aimTrans.GetComponent<SpriteRenderer>().sprite = null;
                tagetTrans.GetComponent<SpriteRenderer>().sortingOrder = 3;
                tagetTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    tagetTrans.DOScale(new Vector3(1f, 1f,1f), 0.3f);
                };
                // Parenting to the outline keeps the picture in its slot while the car drives away
                // without it; its collider is then turned off.
                tagetTrans.transform.SetParent(aimTrans);
                tagetTrans.GetComponent<Collider>().enabled = false;
                _rightNum++;
                _canDrag = false;
                    PlaySound("car_3",null);
                    _curreCar.state.SetAnimation(0, "yidong", true);
                    // After the 2 s drive out, the next car is set up, or after five right drops
                    // the next scene follows 2 s later.
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        if (_rightNum < 5)
                        {
                            RefreshAns();
                        }
                        else
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2.0f, () =>
                            {
                                gamePhase.ChangeScene();
                            }));
                        }
                    };
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_3");
                tagetTrans.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
        }

        /// <summary>
        /// Returns the first outline whose ClickInfo index matches, or null if none does.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer aimSprite = null ;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_3_ClickInfo>().index == inde)
                {
                    aimSprite = xuXianPicList[i];
                    break;
                }
            }

            return aimSprite;
        }
        /// <summary>
        /// Unlike the click round, no speaker animation plays here.
        /// </summary>
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }

        #endregion
    }
}
