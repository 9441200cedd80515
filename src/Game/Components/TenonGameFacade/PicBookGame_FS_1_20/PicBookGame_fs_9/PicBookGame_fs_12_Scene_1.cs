/*
 * Runs a listen-and-pick round loop over six ids: each round draws an unused id at random, drives
 * a fresh copy of the car animation onto the scene and plays that id's sound, and the player
 * clicks the picture whose ClickInfo index matches. Init registers the sounds and lays out the
 * pictures, RefreshId starts each round, and Click judges input, with _canClick keeping clicks out
 * until the prompt sound finishes. A correct pick fades the picture, loads it onto the car and
 * drives the car off, then starts the next round or, once every id has been asked, calls
 * gamePhase.ChangeScene. A wrong pick resets gamePhase.score to zero.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_12_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        /// <summary>
        /// Set true only from the prompt sound's completion callback and set false as soon as a
        /// correct pick is made, so clicks during the car's arrival and exit are ignored.
        /// </summary>
        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;
        /// <summary>
        /// Index into both resPhase.resList and normalPicList of the picture the current round asks
        /// for.
        /// </summary>
        private int _curreRightId;
        public Spine.Unity.SkeletonAnimation labaAni;
        public List<Spine.Unity.SkeletonAnimation> normalPicList;
        /// <summary>
        /// Pool of ids still to be asked; RefreshId removes one per round, so each is asked once,
        /// and its values are used as indices into resPhase.resList and normalPicList, which
        /// therefore need at least six entries.
        /// </summary>
        private List<int> idList = new List<int> { 0, 1, 2, 3, 4, 5 };
        public Spine.Unity.SkeletonAnimation carAni;
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        private Spine.Unity.SkeletonAnimation _curreCar;
        private bool _firstTime = true;
        /// <summary>
        /// Captured from idList.Count before any removal, so it stays 6 while idList shrinks;
        /// _rightNum is compared against it to end the scene.
        /// </summary>
        private int allRightNum;
        public void Init()
        {
            allRightNum = idList.Count;
            Debug.Log("game 12 scene 1");
            // InitSound runs first, so the clips are handed to Foundation before RefreshId,
            // reached through InitShow, asks it to play the first prompt.
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            // Picture i gets resList[i]'s normalPic and ClickInfo index i, so a clicked picture's
            // index names its resource entry.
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
            // Random.Range with int arguments excludes the maximum, so with four ids left z is 0
            // to 3; removing that slot keeps any id from being drawn twice.
            var z = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[z];
            idList.RemoveAt(z);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            // Each round clones carAni as a child of this object at the template's position; the
            // clone starts with an empty sprite that Click fills after a correct pick, and it is
            // destroyed once it has driven out.
            _curreCar = Instantiate(carAni, this.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;

            PlaySound("car_3");
            _curreCar.state.SetAnimation(0, "in", true);
            // The 0.5-second DOMove brings the car to inPos while in loops; when the tween
            // completes the car switches to stand.
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };
            
            // Only the first round waits, with a delay of 1 through DoSthWaitSomeTime, before the
            // prompt; passing true also plays bofang on labaAni.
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

        /// <summary>
        /// Collects every resList sound clip, in resList order, and passes them to Foundation in
        /// one call.
        /// </summary>
        private void InitSound()
        {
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
            // A ClickInfo with isLaba set replays the current prompt with the bofang animation and
            // does not count as an answer.
            if (hitInfo.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
            }
            else
            {
                // InitShow set each picture's index equal to its resList index, so comparing with
                // _curreRightId checks the answer directly.
                if (hitInfo.index == _curreRightId)
                {
                    PlaySound("right_10");
                    _canClick = false;
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                    // Both coroutines start at the click: after 0.5 the score rises, the faded
                    // picture's collider is disabled so it can't be picked again and its sprite
                    // goes onto the car; after 2 the car drives out.
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    }));
                    
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        PlaySound("car_3");
                        _curreCar.state.SetAnimation(0, "out", true);
                        // The 2-second move to outPos ends by destroying this round's car and
                        // counting the round; after the sixth correct pick _rightNum is 6, not
                        // below allRightNum, so the scene changes instead of a new round starting.
                        _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                        {
                            Destroy(_curreCar.gameObject);
                            _rightNum++;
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
                    PlaySound("wrong_10");
                    // A wrong pick leaves _canClick true so the player can try again at once,
                    // while the streak score drops to zero.
                    gamePhase.score = 0;
                    hitInfo.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                    hitInfo.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                }
            }
        }

        public void PlaySound(string s,Action callBack = null,bool ani = false)
        {
            // Callers pass ani as true only for the prompt sound, so labaAni plays bofang once
            // alongside it; the callback goes to PlayGameAudio unchanged.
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
