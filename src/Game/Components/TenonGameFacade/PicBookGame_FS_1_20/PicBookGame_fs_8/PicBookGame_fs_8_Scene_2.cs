/*
 * Drag-to-outline round: each round a car brings one randomly chosen picture, and the player drags
 * it onto the dashed outline with the same index. A drop within 0.8 units snaps it in, swaps in
 * the full picture and sends the car away; any other drop returns it to where the car delivered
 * it. There are five rounds, one per id in idList, and then the scene calls ChangeScene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_Scene_2 : PicBookGame_fs_8_Base, IPicBookGame_fs_8_Scene
    {
        public PicBookGame_fs_8_GamePhase gamePhase;
        private bool _canDrag = false;
        private int _rightNum = 0;
        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        private List<int> idList = new List<int> {0, 1, 2, 3, 4};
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
                // Outline i gets item i's line picture and index i, which GetAimSprite matches
                // against the dragged picture's index.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_8_ClickInfo>().index = i;
            }

            RefreshAns();
        }

        private void RefreshAns()
        {
            int index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            // The car carries the target picture and its index, so DragEnd can find the matching
            // outline from the dragged object alone.
            _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite =
                resPhase.resList[_curreRightId].otherPic;
                
            _curreCar.transform.GetChild(0).GetComponent<PicBookGame_fs_8_ClickInfo>().index = _curreRightId;
            _curreCar.state.SetAnimation(0, "heshang", false).Complete+=(entry)=>
            {
                _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
                {
                    PlaySound("open_8");
                    _curreCar.state.SetAnimation(0, "fanshu", false);
                    // The drop-back position is taken only after the car reaches inPos, and
                    // dragging opens only then.
                    _oriPos = _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.position;
                    _canDrag = true;
                };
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
            // A high sorting order keeps the dragged picture drawn above the outlines; it is
            // lowered again on drop.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            Transform child = arg0.target;
            Vector3 endPosition = child.position;
            int index = child.GetComponent<PicBookGame_fs_8_ClickInfo>().index;
            // GetAimSprite returns null when no outline carries this index; sprite is used right
            // below, so every dragged index needs an outline.
            SpriteRenderer sprite = GetAimSprite(index);
            Sprite aimSprite = resPhase.resList[index].normalPic;
            _curreSoundName = resPhase.resList[index].sound.name;
            // Example: a drop 0.5 units from the outline is a hit, and one 1.0 unit away is a
            // miss.
            if (Vector3.Distance(endPosition, sprite.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                Transform tran = sprite.transform;
                child.position = tran.position;
                // The outline's sprite is cleared and the dragged object shows the full picture,
                // so the outline is replaced rather than covered.
                tran.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                child.GetComponent<SpriteRenderer>().sprite = aimSprite;
                child.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .7f).onComplete = () =>
                {
                    child.DOScale(new Vector3(1, 1, 1), .3f);
                };
                // Reparenting to the outline detaches the picture from the car, so it stays in
                // place when the car drives out.
                child.SetParent(tran);

                child.GetComponent<Collider>().enabled = false;
                _rightNum++;
                _canDrag = false;
                PlaySound("close_8");
                // The car closes, then drives to outPos over two seconds before the next round or
                // the scene change; the score updates right away, not after the drive.
                _curreCar.state.SetAnimation(0, "heshang", false).Complete+=(entry)=>
                {
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        if (_rightNum >= 5)
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2f,  ()=>
                            {
                                gamePhase.ChangeScene();
                            }));
                        }
                        else
                        {
                            RefreshAns();
                        }
                    };
                };
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_8");
                // A miss returns the picture to its spot in the car, resets the shared score and
                // sets sorting order 4.
                child.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
        }

        private SpriteRenderer GetAimSprite(int inde)
        {
            // Linear search; the first outline whose index matches wins.
            SpriteRenderer sprite = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_8_ClickInfo>().index == inde)
                {
                    sprite = xuXianPicList[i];
                    break;
                }
            }

            return sprite;
        }
        
        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }
}
