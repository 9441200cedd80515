/*
 * Runs a listen-and-pick round loop over five ids: each round draws an unused id, brings a fresh
 * copy of the car onto the scene and plays that id's sound, and the player clicks the matching
 * picture. Init registers the sounds and lays out the pictures, RefreshId starts each round, and
 * Click judges each click, with _canClick false except while an answer is awaited. A correct click
 * fades the picture, plays zhuangzai as the picture appears on the car, then drives the car to
 * outPos and starts the next round or, after the fifth, changes scene. A wrong click resets
 * gamePhase.score to zero.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_13_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        /// <summary>
        /// Set true only from the prompt sound's completion callback and false at a correct pick,
        /// so clicks while a car is arriving or leaving are ignored.
        /// </summary>
        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;
        private int _curreRightId;
        public Spine.Unity.SkeletonAnimation labaAni;
        public List<Spine.Unity.SkeletonAnimation> normalPicList;
        /// <summary>
        /// Five ids here, so resPhase.resList and normalPicList need at least five entries;
        /// allRightNum captures 5 before any are removed.
        /// </summary>
        private List<int> idList = new List<int> { 0, 1, 2, 3, 4};
        public Spine.Unity.SkeletonAnimation carAni;
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        private Spine.Unity.SkeletonAnimation _curreCar;
        private bool _firstTime = true;
        private int allRightNum;
        public void Init()
        {
            allRightNum = idList.Count;
            Debug.Log("game 13 scene 1");
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            // Picture i gets resList[i]'s normalPic and ClickInfo index i, tying a clicked index
            // to its resource entry; its position is stored in _oriPosList.
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }
            RefreshId();
        }

        private void RefreshId()
        {
            // With ids [0, 3, 4] left, Range(0, 3) yields 0 to 2; drawing 1 asks for id 3 and
            // leaves [0, 4], so no id repeats.
            var z = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[z];
            idList.RemoveAt(z);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            // Each round gets its own clone of carAni with an empty sprite, filled after a correct
            // click and destroyed once the car has left.
            _curreCar = Instantiate(carAni, this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            

            _curreCar.state.SetAnimation(0, "in", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };
            
            // Only the first prompt waits, with a delay of 1 through DoSthWaitSomeTime; passing
            // true to PlaySound also plays bofang on labaAni.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    PlaySound(_curreSoundName, () =>
                    {
                        _canClick = true;

                    },true);
                    
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () =>
                {
                    _canClick = true;
                    
                },true);

            }
        }

        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            List<int> chooseId = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int z = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (chooseId.Contains(z))
                {
                    z = UnityEngine.Random.Range(0, _oriPosList.Count);
                }
                chooseId.Add(z);
                normalPicList[i].transform.position = _oriPosList[z];
            }
        }

        private void InitSound()
        {
            // Hands Foundation every resList sound clip in one list before InitShow reaches the
            // first prompt.
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                clips.Add(resPhase.resList[i].sound);
            }
            gamePhase.Foundation.AddAudioClipToList(clips);
        }

        public void Click(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }

            var hitInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();
            // A ClickInfo with isLaba set replays the prompt with bofang and is not judged as an
            // answer.
            if (hitInfo.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
            }
            else
            {
                // Indices were set equal to resList indices in InitShow, so this compares the
                // click with the asked id directly.
                if (hitInfo.index == _curreRightId)
                {
                    PlaySound("right_10");
                    _canClick = false;
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                    // After 0.5 the score rises, 13-1 plays and zhuangzai runs once, its Complete
                    // handler returning the car to looping stand; the picture's collider is
                    // disabled and its sprite put on the car.
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                        PlaySound("13-1");
                        _curreCar.state.SetAnimation(0, "zhuangzai", false).Complete += (entry) =>
                        {
                            _curreCar.state.SetAnimation(0, "stand", true);
                        };
                        
                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    }));
                    
                    // Started together with the 0.5 coroutine, so the car sets off 2 after the
                    // click, 1.5 after loading, looping in during its 2-second move to outPos.
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        _curreCar.state.SetAnimation(0, "in", true);
                        _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                        {
                            Destroy(_curreCar.gameObject);
                            _rightNum++;
                            // After the fifth correct pick _rightNum equals allRightNum, 5, so the
                            // scene changes instead of a new round starting.
                            if (_rightNum < allRightNum)
                            {
                                RefreshId();
                            }
                            else
                            {
                                Debug.Log("结束");
                                StartCoroutine(DoSthWaitSomeTime(2, () =>
                                {
                                    gamePhase.ChangeScene();
                                }));
                            }
                        };
                    }));
                    
                }
                else
                {
                    // _canClick stays true for a retry, the streak score drops to zero and the
                    // clicked picture plays cuowu once.
                    PlaySound("wrong_10");
                    gamePhase.score = 0;
                    hitInfo.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                    hitInfo.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                }
            }
        }

        public void PlaySound(string s,Action callBack = null,bool ani = false)
        {
            // Callers pass ani as true only for the prompt sound, so labaAni plays bofang once
            // with it; the callback goes to PlayGameAudio unchanged.
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }

            gamePhase.Foundation.PlayGameAudio(s, volume: 1f, callback: callBack);
        }

        /// <summary>
        /// Required by IPicBookGame_fs_9_Scene; this scene reacts only to clicks.
        /// </summary>
        public void Drag(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }

        public void DragEnd(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }
    }
}
