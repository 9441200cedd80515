/*
 * A drag game run as five rounds. Each round a car arrives carrying one picture chosen at random
 * without repeats. The player drags that picture onto the dashed outline with the same index. A
 * drop within 1.2 units snaps the piece into the outline, raises the shared score and sends the
 * car away, and the car's departure starts the next round or, after the fifth, the scene change. A
 * drop outside that range sends the piece back to where it sat on the car and sets the score to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_Scene_2 : PicBookGame_fs_5_Base, IPicBookGame_fs_5_Scene
    {
        public PicBookGame_fs_5_GamePhase gamePhase;
        //是否可以拖动
        private bool _canDrag;
        //完成数量
        private int _rightNum;
        //当前音效名字
        private string _curreSoundName;
        //虚线图片集合
        public List<SkeletonAnimation> xuXianPicList;
        //id集合   用于随机几张图片作为正确答案 （车子图片中）
        private List<int> idList = new List<int>() {0,1,2,3,4};
        //车子动效
        public SkeletonAnimation carAni;
        //车子入场坐标
        public Transform inPos;
        //车子出场坐标
        public Transform outPos;
        //当前车子
        private SkeletonAnimation _curreCar;
        //当前需要下车的图片id
        private int _curreRightId;
        //初始拖动坐标
        private Vector3 _oriPos;

        public void Init()
        {
            OLDLog.Log("scene 2");
            //虚线图片id
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // Outline i gets index i, which GetAimSprite later matches against the dragged
                // piece's index.
                xuXianPicList[i].GetComponent<PicBookGame_fs_5_ClickInfo>().index = i;
            }

            RefreshAns();
        }
        //刷新正确答案
        private void RefreshAns()
        {
            // Draws from {0,1,2,3,4} without replacement, so across five rounds every id is used
            // once.
            int index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            // The car's picture and the ClickInfo on that sprite object share the drawn id.
            // DragEnd reads the id back from that ClickInfo.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.GetComponentInChildren<SpriteRenderer>().GetComponent<PicBookGame_fs_5_ClickInfo>().index = _curreRightId;
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete =
                () =>
                {
                    PlaySound("car_5");
                    // The return point for a missed drop is captured only after the car has
                    // arrived. Dragging stays disabled until this moment.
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
            // Raises the piece's sorting order while it is dragged so it draws above the other
            // sprites.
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
            // The dragged piece's index picks both its outline and its sound.
            int index = curre.GetComponent<PicBookGame_fs_5_ClickInfo>().index;
            SkeletonAnimation currePic = GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;
            // A hit is a drop within 1.2 world units of the outline's position.
            if (Vector3.Distance(pos, currePic.transform.position) < 1.2f)
            {
                PlaySound(_curreSoundName);
                Transform aim = currePic.transform;
                curre.position = aim.position;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 1;
                currePic.state.SetAnimation(0, "stand", true);
                // The outline switches to its "stand" animation. The dragged piece's own sprite is
                // cleared and it then pulses in scale.
                arg0.target.GetComponent<SpriteRenderer>().sprite = null;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(1, 1, 1), 0.3f);
                };

                // Parenting the piece to the outline keeps it in place when the car drives off.
                // Turning off its collider stops it being dragged again.
                curre.transform.SetParent(aim);
                curre.GetComponent<Collider>().enabled = false;
                _rightNum++;
                // Dragging stays off until the next car finishes arriving in RefreshAns.
                _canDrag = false;
                PlaySound("car_move_5");
                // The next round or the scene change only happens once the car has fully left, 2
                // seconds later.
                _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                {
                    if (_rightNum >= 5)
                    {
                        OLDLog.Log("结束");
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
                // The score is raised as soon as the drop lands, without waiting for the car.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_5");
                // A miss puts the piece back at _oriPos and sets the shared score to 0.
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
        }

        private SkeletonAnimation GetAimSprite(int inde)
        {
            SkeletonAnimation result = null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_5_ClickInfo>().index == inde)
                {
                    result = xuXianPicList[i];
                    break;
                }
            }
            return result;
        }


        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false,callBack);
        }

        
    }
}
