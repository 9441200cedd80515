/*
 * A drag-into-outline round: Init gives each outline slot its resList linePic and tags it with its
 * index, then RefreshAns starts the first turn. Each turn draws an unused id and spawns a car copy
 * whose first child shows that id's normalPic and carries the same index, then slides it to inPos.
 * On arrival the item's position is saved and Drag lets it follow the pointer. DragEnd finds the
 * outline with the matching index and, within 0.8 units, snaps the item there, clears the outline
 * sprite and sends the car to outPos. After the car leaves the next turn starts, until all five
 * ids are placed and gamePhase changes scene after 2 seconds; a miss returns the item and resets
 * the score.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Interacters;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_15_Scene_2 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        

        #region 变量
        /// <summary>
        /// Opened when a car finishes arriving and closed on a correct drop, so one item can be
        /// placed per car.
        /// </summary>
        private bool _canDrag;

        private int _rightNum = 0;

        private string _curreSoundName;
        public List<SpriteRenderer> xuXianPicList;
        
        /// <summary>
        /// Ids not yet used; RefreshAns draws one per turn without replacement.
        /// </summary>
        private List<int> idList = new List<int> { 0,1,2,3,4 };

        public GameObject carAni;
        public Transform inPos;

        public Transform outPos;

        private GameObject _curreCar;

        private int _curreRightId;
        public SkeletonAnimation BabyAni;


        /// <summary>
        /// Item position once the car has stopped at inPos; a wrong drop sends the item back here.
        /// </summary>
        private Vector3 _oriPos;

        private int allRightNum;
        #endregion

        #region 初始化


        public void Init()
        {
            allRightNum = idList.Count;
            Debug.Log("game 15 scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                // List position i doubles as the slot's index, so xuXianPicList[i] pairs with
                // resList[i].
                xuXianPicList[i].sprite = resPhase.resList[i].linePic;
                xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            RefreshAns();
        }
        private void RefreshAns()
        {
            int randomIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[randomIndex];
            idList.RemoveAt(randomIndex);

         
            _curreCar = Instantiate(carAni,transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
            _curreCar.transform.GetChild(0).GetComponent<PicBookGame_fs_9_ClickInfo>().index = _curreRightId;
            PlaySound("15-4");
            // Read only after the tween ends; reading earlier would capture a point on the way in.
            _curreCar.transform.DOMove(inPos.position, 0.3f).onComplete=()=> {
                _oriPos = _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.position;
                _canDrag = true;

            };
        }

        #endregion

        #region 业务

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if(arg0.target==null)
            {
                return;
            }
            arg0.target.position = arg0.position;
            // Lifts the dragged item above the scene while it moves; DragEnd sets 2 on success and
            // 6 on a miss.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 9;
        }
        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            Transform curre = arg0.target;
            Vector3 curPos=curre.position;
            int index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            // Each drawn id needs an outline stamped with that index; GetAimSprite returns null
            // when none matches.
            SpriteRenderer xuxian= GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;
            if(Vector3.Distance(curPos,xuxian.transform.position)<0.8f)
            {
                //正确
                PlaySound(_curreSoundName);
                Transform aim = xuxian.transform;
                curre.position = aim.position;
                // Clearing the outline sprite leaves only the placed item visible at that spot.
                aim.GetComponent<SpriteRenderer>().sprite = null;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                // Id 0 swaps its sprite for the BabyAni animation and stays on the car. Other ids
                // keep normalPic, pop to 1.1 and back to 1, and are reparented to the outline so
                // they stay put when the car drives off.
                if(index==0)
                {
                    //宝宝
                    curre.GetComponent<SpriteRenderer>().sprite = null;
                    BabyAni.gameObject.SetActive(true);
                    BabyAni.state.SetAnimation(0, "stand", true);
                }
                else
                {
                    curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].normalPic;
                    curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                    {
                        curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                    };
                    curre.transform.SetParent(aim);
                }
                curre.GetComponent<Collider>().enabled = false;
                _rightNum++;
                // Blocks further drags until the next car has arrived.
                _canDrag = false;
                //过车
                PlaySound("15-4");
                _curreCar.transform.DOMove(outPos.position, 1f).onComplete = () =>
                {
                    // The end check runs after the exit tween, so the last car finishes leaving
                    // before the 2 s wait.
                    if(_rightNum>=allRightNum)
                    {
                        Debug.Log("结束");
                        StartCoroutine(
  DoSthWaitSomeTime(
      2,
      () => {
          gamePhase.ChangeScene();
      })
);
                    }
                    else
                    {
                        RefreshAns();
                    }
                
                };
            // Pre-increment shows the new streak value; a miss zeroes it below.
            gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                //错误   回去
                PlaySound("wrong_10");
                curre.position = _oriPos;
                gamePhase.score = 0;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 6;
            }
        }

        /// <summary>
        /// Searches by stamped index rather than list position; the first match is returned.
        /// </summary>
        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer aim = null;
            for(int i=0;i<xuXianPicList.Count;i++)
            {
                if(xuXianPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index== inde)
                {
                    aim= xuXianPicList[i];
                    break;
                }
            }
            return aim;
        }

        #endregion

        #region 声音
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
        #endregion
    }
}
