/*
 * Runs five drag-and-match rounds. Each round draws an unused id, spawns a copy of carAni carrying
 * that item's picture, moves it to inPos, and then allows dragging. A picture dropped within 0.8
 * units of the outline with its own index snaps there and shows its other picture. The car then
 * plays "zhuangzai" and drives to outPos before the next round starts; after the fifth match the
 * phase changes scene. Any other drop plays a wrong sound, returns the picture to its recorded
 * start and resets the shared score.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canDrag = false;
        private int _rightNum;
        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        /// <summary>
        /// Unused ids; RefreshAns removes one per round, so the five rounds use each of 0 to 4
        /// exactly once.
        /// </summary>
        private List<int> idList = new List<int> {0, 1, 2, 3, 4};

        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private Vector3 _oriPos;
        

        public void Init()
        {
            Debug.Log("game 9 scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // Outline i shows item i's line picture and gets index i, which GetAimSprite
                // matches against later.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        private int _curreRightId;

        private void RefreshAns()
        {
            _canDrag = false;
            var ranIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[ranIndex];
            idList.RemoveAt(ranIndex);
            // carAni serves as a template: each round spawns a copy under this transform at the
            // template's position.
            _curreCar = Instantiate(carAni,this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite =
                resPhase.resList[_curreRightId].normalPic;
            // The draggable picture inside the car carries the round's id, which DragEnd uses to
            // find its outline.
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index =
                _curreRightId;
            PlaySound("9-2");
            _curreCar.state.SetAnimation(0, "in", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                // The start position is recorded only after the car arrives, and dragging opens at
                // the same moment, so a wrong drop always has a valid place to return to.
                _oriPos = _curreCar.transform.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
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
            
            // A higher sorting order keeps the dragged picture on top; DragEnd sets it to 2 on a
            // match or 4 on a miss.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

       

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            var curre = arg0.target;
            var curreMousePos = curre.position;
            var num = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            // GetAimSprite returns null when no outline holds this index; Init only assigns
            // indices 0 to xuXianPicList.Count - 1.
            var tempLandSprite = GetAimSprite(num);
            
            _curreSoundName = resPhase.resList[num].sound.name;
            // Example: a drop 0.5 units from its outline snaps into place; a drop 0.8 units or
            // more away goes back.
            if (Vector3.Distance(curreMousePos,tempLandSprite.transform.position)<0.8f)
            {
                PlaySound(_curreSoundName);
                var loc = tempLandSprite.transform;
                curre.position = loc.position;
                // The outline's sprite is cleared, so only the placed picture shows at that spot.
                loc.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.GetComponent<SpriteRenderer>().sprite =
                    resPhase.resList[num].otherPic;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };
                // Parenting to the outline and turning off the collider keep the placed picture in
                // place and out of later raycast hits.
                curre.transform.SetParent(loc);
                curre.GetComponent<Collider>().enabled = false;
                _rightNum += 1;
                // The next round waits for "zhuangzai" to complete and then for the two-second
                // move to outPos.
                _curreCar.state.SetAnimation(0, "zhuangzai", false).Complete += entry =>
                {
                    PlaySound("9-2");
                    _curreCar.state.SetAnimation(0, "out", true);
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        if (_rightNum >= 5)
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2.0f, () => { gamePhase.ChangeScene(); }));
                            return;
                        }

                        RefreshAns();
                    };
                };
                gamePhase.score += 1;
                gamePhase.perfectEffect.ShowPerfectEffect(gamePhase.score);
            }
            else
            {
                PlaySound("wrong_9");
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
        }

        /// <summary>
        /// Linear search for the first outline whose ClickInfo index equals inde; null if there is
        /// none.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer aimSprite = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index==inde)
                {
                    aimSprite = xuXianPicList[i];
                    break;
                }
            }

            return aimSprite;
        }
        

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1.0f, false, callBack);
        }
    }
}
