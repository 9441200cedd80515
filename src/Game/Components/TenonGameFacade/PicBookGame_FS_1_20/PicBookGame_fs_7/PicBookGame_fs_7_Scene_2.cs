/*
 * Drag round. Each car arrives carrying one word's picture, and the player drags that picture onto
 * the dashed outline with the same index. A drop within 0.8 units snaps the picture into the
 * outline, plays the word and sends the car out, after which the next car arrives. Five placed
 * pictures end the scene. A miss returns the picture to its place on the car and resets the score.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_Scene_2 : PicBookGame_fs_7_Base, IPicBookGame_fs_7_Scene

    {
        public PicBookGame_fs_7_GamePhase gamePhase;

        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;
        
        /// <summary>
        /// Dashed outlines. Each gets resList[i].linePic and index i in Init, and GetAimSprite
        /// later matches against that index.
        /// </summary>
        public List<SpriteRenderer> xuXianPicList;

        private List<int> idList = new List<int>() {0, 1, 2, 3, 4};
        public SkeletonAnimation carAni;

        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        private Vector3 _oriPos;
        
        public void Init()
        {
            Debug.Log("scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_7_ClickInfo>().index = i;
            }
            
            RefreshAns();
        }

        private void RefreshAns()
        {
            // Random remaining id, removed so no word repeats across the five cars.
            var index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            
            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            // The draggable picture is the car's child sprite, and its ClickInfo index links it to
            // its outline.
            _curreCar.GetComponentInChildren<SpriteRenderer>().GetComponent<PicBookGame_fs_7_ClickInfo>().index = _curreRightId;
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                // The start position is read only after the car arrives, so a missed drop returns
                // the picture to its spot on the parked car.
                _oriPos = _curreCar.GetComponentInChildren<SpriteRenderer>().transform.position;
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
            // Raises the dragged sprite above the others while it moves; it drops to 3 when placed
            // or to 2 when sent back.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            var curre = arg0.target;
            var curreDragPos = curre.position;
            var id = curre.GetComponent<PicBookGame_fs_7_ClickInfo>().index;
            // For example, a picture with index 3 is checked against the outline whose index is 3.
            var aimSprite = GetAimSprite(id);
            _curreSoundName = resPhase.resList[id].sound.name;
            

            // Accept drops less than 0.8 world units from the outline: 0.5 away snaps, 0.9 away
            // returns.
            if (Vector3.Distance(curreDragPos, aimSprite.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                var daochu = aimSprite.transform;
                curre.position = daochu.position;
                // Clearing the outline leaves only the placed picture visible there.
                daochu.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 3;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };

                // Reparenting to the outline keeps the picture in place when the car drives off.
                curre.transform.SetParent(daochu);
                curre.GetComponent<Collider>().enabled = false;
                _rightNum++;
                // Dragging stays off until the next car finishes arriving.
                _canDrag = false;
                
                PlaySound("boat_move_7");
                // The next car spawns only after this one reaches outPos, 2 s later.
                _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                {
                    if (_rightNum >= 5)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2f, () =>
                        {
                            gamePhase.ChangeScene();
                        }));
                    }
                    else
                    {
                        RefreshAns();
                    }
                };

                //加分
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_7");
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }


        }

        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer sprite = null;
            // Linear search by index; returns null when no outline carries it.
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_7_ClickInfo>().index == inde)
                {
                    sprite = xuXianPicList[i];
                    break;
                }
            }

            return sprite;
        }
        
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }
}
