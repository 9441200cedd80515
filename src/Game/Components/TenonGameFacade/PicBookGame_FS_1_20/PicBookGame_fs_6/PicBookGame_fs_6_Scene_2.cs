/*
 * Drag-and-drop matching scene: each round a car drives in carrying one entry's picture, and the
 * player drags that picture onto the outline with the same index. Init fills the outlines with
 * resList line pictures and starts the first round through RefreshAns. DragEnd snaps a close drop
 * into place and sends the car out, then starts the next round or, after six matches, asks
 * gamePhase to change scene. A far drop sends the picture back and zeroes the shared streak score.
 * Dragging is enabled once a car has parked and turned off again on a match.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_Scene_2 : PicBookGame_fs_6_Base, IPicBookGame_fs_6_Scene
    {
        public PicBookGame_fs_6_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        private List<int> idList = new List<int>()
        {
            0,
            1,
            2,
            3,
            4,
            5,
        };
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        /// <summary>
        /// The cargo picture's position once the car has parked; a missed drop returns the picture
        /// here.
        /// </summary>
        private Vector3 _oriPos;
        
        public void Init()
        {
            Debug.Log("scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_6_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        /// <summary>
        /// Picks an id from idList without repeats and loads its picture onto a new car cloned from
        /// the carAni template. The cargo's ClickInfo index is set to the id, so DragEnd can find
        /// the matching outline.
        /// </summary>
        private void RefreshAns()
        {
            int index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            
            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.GetComponentInChildren<SpriteRenderer>().GetComponent<PicBookGame_fs_6_ClickInfo>().index =
                _curreRightId;
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                PlaySound("car_stop");
                _curreCar.state.SetAnimation(0, "stand", true);
                // _oriPos is recorded before dragging is enabled, so a missed drop always has a
                // place to return to.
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
            // Sorting order 4 draws the dragged picture above the outlines. It drops to 3 on a
            // match and to 2 on a miss.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            Transform curreTrans = arg0.target;

            Vector3 curreEndPosition = curreTrans.position;
            // The index on the dragged picture selects both the target outline and the sound.
            int index = curreTrans.GetComponent<PicBookGame_fs_6_ClickInfo>().index;
            
            
            SpriteRenderer aimSprite = GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;
            
            // A drop within 0.8 world units of the outline's centre counts as a match. Example:
            // dropped at (1.5, 0, 0) with the outline at (1, 0.5, 0), the distance is about 0.71,
            // so the picture snaps in.
            if (Vector3.Distance(curreEndPosition,aimSprite.transform.position)<0.8f)
            {
                PlaySound(_curreSoundName);
                Transform trans = aimSprite.transform;
                
                curreTrans.position = trans.position;
                // The outline's own sprite is cleared so only the placed picture shows.
                trans.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 3;
                
                curreTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curreTrans.DOScale(new Vector3(1, 1, 1), 0.3f);
                };
            
                // Reparenting under the outline keeps the picture in place while the car it came
                // on drives away. Turning off its collider stops it being dragged again.
                curreTrans.transform.SetParent(trans);
                curreTrans.GetComponent<Collider>().enabled = false;
                _rightNum++;
                _canDrag = false;

                PlaySound("car_move_6");
                _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                {
                    // _rightNum was raised before the car left, so the sixth match ends the scene
                    // once the car reaches outPos.
                    if (_rightNum >= 6)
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
            
                // The streak score rises on each match and is reset to zero on a miss.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_6");
            
                curreTrans.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
        }

        /// <summary>
        /// Linear search for the outline whose ClickInfo index equals inde; returns null when none
        /// matches.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer temp=null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_6_ClickInfo>().index==inde)
                {
                    temp = xuXianPicList[i];
                    break;

                }
            }

            return temp;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1);
        }
    }
}
