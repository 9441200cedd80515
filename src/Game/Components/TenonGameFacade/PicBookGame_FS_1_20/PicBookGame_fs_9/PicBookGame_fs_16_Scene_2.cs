/*
 * Drag-to-outline round: one car at a time drives in carrying a picture, and the child drags that
 * picture onto the outline in xuXianPicList that has the same resList index. Init fills and tags
 * the outlines. RefreshAns then draws an unused id, spawns a car showing that picture and enables
 * dragging once the car stops. DragEnd accepts a drop near the matching outline, pins the piece
 * there and drives the car out, then starts the next car or, after the last id, asks gamePhase for
 * the next scene. A miss sends the piece back and zeroes the shared score.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Jalnera.Framework.Cores.Interacters;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_16_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;

        public List<SpriteRenderer> xuXianPicList;
        /// <summary>
        /// Pool of ids still to ask; RefreshAns removes one per car, so its four entries give four
        /// cars.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3 };
        public SkeletonAnimation carAni;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
        private int _curreRightId;
        private Vector3 _oriPos;

        private int allRightNum;

        public void Init()
        {
            // Read before RefreshAns removes the first id, so it holds the full count of 4.
            allRightNum = idList.Count;
            Debug.Log("game 16 scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // Outline i shows resList[i].linePic and is tagged with i, which GetAimSprite
                // matches against the dragged piece's index.
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }
            RefreshAns();
        }

        private void RefreshAns()
        {
            // Draws without repeats: with idList {0,1,2,3}, Random.Range(0,4) never returns 4; a
            // roll of 2 makes id 2 correct and leaves {0,1,3}.
            int randomId = Random.Range(0, idList.Count);
            _curreRightId = idList[randomId];
            idList.RemoveAt(randomId);
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            // The piece on the car carries the correct id, which DragEnd reads to find its
            // outline.
            _curreCar.transform.GetComponentInChildren<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            _curreCar.state.SetAnimation(0, "walk", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                // Recorded only after the car stops, so a missed drop returns the piece to its
                // resting spot on the car; dragging stays off until this point.
                _oriPos = _curreCar.transform.GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
        }

        public void Click(InputData arg0)
        {

        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag) return;
            if (arg0.target == null) { return; }

            arg0.target.position = arg0.position;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }

        public void DragEnd(InputData arg0)
        {
            if (!_canDrag) return;
            if (arg0.target == null) { return; }

            Transform curre = arg0.target;
            Vector3 curreVector3 = curre.position;
            int index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            // GetAimSprite returns null when no outline carries this index, so every id a car can
            // carry must also be on an outline.
            SpriteRenderer aim = GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;
            // Example: a piece dropped 0.5 units from its outline counts as placed; at 0.9 units
            // it is sent back.
            if (Vector3.Distance(curreVector3, aim.transform.position) < .8f)
            {
                PlaySound(_curreSoundName);

                Transform parent = aim.transform;
                curre.position = parent.position;
                parent.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].normalPic;

                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), .7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), .3f);
                };

                curre.transform.SetParent(parent);

                curre.GetComponent<Collider>().enabled = false;
                _rightNum++;
                _canDrag = false;

                _curreCar.state.SetAnimation(0, "walk", true);
                _curreCar.transform.DOMove(outPos.position, 2f).onComplete += () =>
                {
                    // Runs when the car reaches outPos: after the fourth correct drop the scene
                    // ends two seconds later, otherwise the next car comes in.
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
                // Runs at the drop, not when the car leaves; the score rises by one per correct
                // drop and is zeroed by any miss.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_10");
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 7;
            }
        }

        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer aim = null;
            for (int j = 0; j < xuXianPicList.Count; j++)
            {
                if (xuXianPicList[j].GetComponent<PicBookGame_fs_9_ClickInfo>().index == inde)
                {
                    aim = xuXianPicList[j];
                    break;
                }
            }
            return aim;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1f, false);
        }
    }
}
