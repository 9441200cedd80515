/*
 * Click round of the fs_3 game, played five times: each time a car clone drives in empty, the
 * sound of a randomly drawn item plays, and a click on the matching picture in normalPicList
 * counts as right. A right click fades the picture, loads it onto the car, raises the score and
 * sends the car out. It then starts the next round, or after five right answers asks gamePhase for
 * the next scene. A wrong click resets the score and plays an error animation on the clicked
 * picture, while _canClick holds clicks back until the word's sound callback runs.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_Scene_1 : PicBookGame_fs_3_Base, IPicBookGame_fs_3_Scene
    {
        #region  UnityEditor选项
        public PicBookGame_fs_3_GamePhase gamePhase;
        //全局可否点击
        private bool _canClick;
        /// <summary>
        /// Right answers so far; five ends the scene, matching the five ids in idList.
        /// </summary>
        private int _rightNum;
        private string _curreSoundName;
        //当前正确Car的ID
        private int _curreRightId;

        public SkeletonAnimation labaAni;

        public List<SkeletonAnimation> normalPicList;
        /// <summary>
        /// Pool of answer ids drawn without repeats. RefreshId runs five times (once from Init,
        /// then after each of the first four right answers), so each id is asked once and the pool
        /// is never drawn from empty.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        public SkeletonAnimation carAni;
        //图片最初位置
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;

        #endregion

        #region 入口
        public void Init()
        {
            Debug.Log("scene 1");
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                // Picture i shows resList[i] and carries index i, which Click compares with
                // _curreRightId; resList needs at least as many entries as normalPicList.
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_3_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }
            RefreshId();
        }

        private bool _firstTime = true;

        private void RefreshId()
        {
            // Random.Range with ints excludes the upper bound. For example, idList {0,1,2,3,4}
            // with index 2 gives id 2 and leaves {0,1,3,4}.
            int index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // Each round clones the carAni template at its position; the clone starts with no
            // picture and is destroyed once it has driven out.
            _curreCar = GameObject.Instantiate(carAni, this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            PlaySound("car_3", null, false);
            _curreCar.state.SetAnimation(0, "yidong", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "tingzhi", false).Complete += (entry) =>
                {
                    _curreCar.state.SetAnimation(0, "daiji", true);
                };
            };
            // The first round waits 2 s before speaking; in every round, clicks unlock only when
            // PlaySound's callback runs.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    PlaySound(_curreSoundName, () => { _canClick = true; }, true);
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () => { _canClick = true; }, true);
            }
        }

        /// <summary>
        /// Re-enables all colliders and reshuffles the pictures over their starting positions,
        /// redrawing a slot until it is unused so that each slot is taken once.
        /// </summary>
        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            List<int> selectInts = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int randInt = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (selectInts.Contains(randInt))
                {
                    randInt = UnityEngine.Random.Range(0, _oriPosList.Count);
                }
                selectInts.Add(randInt);
                normalPicList[i].transform.position = _oriPosList[randInt];
            }
        }

        private void InitSound()
        {
            List<AudioClip> list = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                list.Add(resPhase.resList[i].sound);
            }

            gamePhase.Foundation.AddAudioClipToList(list);
        }

        public void Click(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }
            var curreCilckInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_3_ClickInfo>();
            if (curreCilckInfo.isLaba)
            {
                PlaySound(_curreSoundName,null,true);
                return;
            }
            var curreIndex = curreCilckInfo.index;
            //点击为正确
            if (curreIndex == _curreRightId)
            {
                PlaySound("right_3",null,false);
                // Locked at once so further clicks are ignored during the sequence; it stays
                // locked until the next round's sound callback runs.
                _canClick = false;
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                // Both waits start now. At 0.5 s the car gets the picture and the picture's
                // collider goes off; at 3 s the car drives out over 2 s, and only then is it
                // destroyed and the next round or scene begun.
                StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                {
                    // The pre-increment shows the new streak, so a score of 2 becomes and shows 3;
                    // a wrong answer resets it to 0.
                    gamePhase.perfectEffect.ShowPerfectEffect( ++gamePhase.score);
                    _curreCar.state.SetAnimation(0, "diaoluo", false).Complete += (entry) =>
                    {
                        _curreCar.state.SetAnimation(0, "daiji", true);
                    };
                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                    _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                }));
                StartCoroutine(DoSthWaitSomeTime(3f, () =>
                {
                    PlaySound("car_3",null,false);
                    _curreCar.state.SetAnimation(0, "yidong", true);
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        Destroy(_curreCar.gameObject);
                        _rightNum++;
                        if (_rightNum < 5)
                        {
                            RefreshId();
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
                }));
            }

            //点击为错误
            else
            {
                PlaySound("wrong_3",null,false);
                gamePhase.score = 0;
                curreCilckInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                curreCilckInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
            }
        }

        /// <summary>
        /// ani plays the speaker animation; the target word passes true, and effect sounds pass
        /// false.
        /// </summary>
        public void PlaySound(string s, Action callBack = null,bool ani = true)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }

        public void Drag(InputData arg0)
        {
        }

        public void DragEnd(InputData arg0)
        {
        }
        #endregion
    }
}
