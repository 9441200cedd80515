/*
 * Runs a five-round drag-and-match game. Each round draws one unused resource id and sends a car
 * copy carrying that item's picture to inPos. The player then drags the picture onto the outline
 * in xuXianPicList that has the same ClickInfo index. Init fills the outlines with each resource's
 * linePic and starts the first round, and Drag and DragEnd handle the rest. A drop within 0.8
 * units of the matching outline snaps the picture there, plays its sound and drives the car out,
 * after which the next round starts or, after the fifth, the scene changes. A miss returns the
 * picture to where it sat on the car and resets gamePhase.score.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_Scene_2 : PicBookGame_fs_2_Base, IPicBookGame_fs_2_Scene
    {
        public PicBookGame_fs_2_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;

        public List<SpriteRenderer> xuXianPicList;
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };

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
                // Outline i shows resource i's linePic and carries index i, which GetAimSprite
                // later searches for.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_2_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        private void RefreshAns()
        {
            int curreIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[curreIndex];
            idList.RemoveAt(curreIndex);

            

            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            // The draggable picture is the car's child sprite; its ClickInfo index is set to the
            // drawn id so DragEnd can find the matching outline.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.GetComponentInChildren<SpriteRenderer>().GetComponent<PicBookGame_fs_2_ClickInfo>().index =
                _curreRightId;
            // Dragging opens only once the car has arrived, so the position saved for a miss is
            // the picture's resting place on the car.
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                //获取原初位置 一会好回正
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
            // Raising the sorting order keeps the dragged picture drawn above the scene while it
            // moves; DragEnd sets it back to 3.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            Transform curre = arg0.target;
            Vector3 pos = curre.position;

            int curreIndex = curre.GetComponent<PicBookGame_fs_2_ClickInfo>().index;
            SpriteRenderer aimSprite = GetAimSprite(curreIndex);
            _curreSoundName = resPhase.resList[curreIndex].sound.name;
            // For example, a drop 0.5 units from the outline's centre snaps into place, while one
            // 1.0 unit away counts as a miss.
            if (Vector3.Distance(pos, aimSprite.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                Transform tempSp = aimSprite.transform;
                curre.position = tempSp.position;
                // Clearing the outline sprite leaves only the dropped picture visible in its
                // place.
                tempSp.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 3;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };
                // Reparenting to the outline keeps the picture behind when the car, its former
                // parent, moves out.
                curre.transform.SetParent(tempSp);
                // Disabling the collider stops the placed picture from being dragged again.
                curre.GetComponent<Collider>().enabled = false;

                _rightNum++;
                // Dragging stays closed until the next car arrives in RefreshAns.
                _canDrag = false;
                PlaySound("boat_move");
                _curreCar.transform.DOMove(outPos.position, 2).onComplete += () =>
                {
                    
                    // RefreshAns draws from idList, which is empty after five rounds, so it is
                    // only called while fewer than five are done.
                    if (_rightNum >= 5)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2f, () => { gamePhase.ChangeScene(); }));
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
                PlaySound("wrong_2");
                // _oriPos was saved when the car arrived, so the picture returns to its spot on
                // the car.
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
        }

        /// <summary>
        /// Returns the first outline whose ClickInfo index equals inde, or null when none matches.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer curreSprite = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_2_ClickInfo>().index == inde)
                {
                    curreSprite = xuXianPicList[i];
                    break;
                }
            }

            return curreSprite;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }
    }
}
