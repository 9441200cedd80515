/*
 * Runs a five-round listen-and-click game. Each round spawns a car clone, plays the prompt sound
 * for one randomly drawn id, and waits for a click on the matching picture in normalPicList. Init
 * registers every resList sound with the audio foundation, sets the pictures and their indices,
 * then RefreshId starts the first round. Clicks count only after a prompt's callback sets
 * _canClick. Clicking the laba object replays the prompt. A right click plays a character
 * animation in the car and drives it off, while a wrong click plays an error animation and zeroes
 * gamePhase.score. After five rounds, ChangeScene is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_14_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;
        private int _curreRightId;

        public Spine.Unity.SkeletonAnimation labaAni;
        public List<Spine.Unity.SkeletonAnimation> normalPicList;
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        public Spine.Unity.SkeletonAnimation carAni;
        /// <summary>
        /// Starting positions of the pictures in list order, captured in InitShow.
        /// </summary>
        List<Vector3> _oriPosList;

        public Transform inPos;
        public Transform outPos;

        private Spine.Unity.SkeletonAnimation _curreCar;

        /// <summary>
        /// Makes only the first prompt go through an extra DoSthWaitSomeTime(1, ...) step before it
        /// plays.
        /// </summary>
        private bool _firstTime = true;
        private int allRightNum;

        public void Init()
        {
            // Taken before RefreshId removes an id, so it holds 5.
            allRightNum = idList.Count;
            Debug.Log("game 14 scene 1");

            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int a = 0; a < normalPicList.Count; a++)
            {
                // Picture a shows the otherPic of resList entry a and gets index a, which Click
                // compares with _curreRightId.
                normalPicList[a].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[a].otherPic;
                normalPicList[a].GetComponent<PicBookGame_fs_9_ClickInfo>().index = a;
                _oriPosList.Add(normalPicList[a].transform.position);
            }

            RefreshId();
        }

        private void RefreshId()
        {
            var id = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[id];
            idList.RemoveAt(id);

            // The prompt is the drawn entry's clip; InitSound has already added all of these clips
            // to the foundation.
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;

            // The car clone starts with an empty sprite; its inner character animation is switched
            // on only after a right click.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;

            PlaySound("14-2");
            _curreCar.state.SetAnimation(0, "in", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
                
            };

            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    // _canClick opens only in the callback handed to PlaySound, so clicks made
                    // before then are ignored; the true flag also plays bofang on labaAni.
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
            for (int a = 0; a < normalPicList.Count; a++)
            {
                normalPicList[a].GetComponent<Collider>().enabled = true;
            }

            // Gives each picture a distinct slot by redrawing until an unused index comes up.
            // Since _oriPosList was filled from normalPicList, the counts match and a free slot
            // always remains: with 5 slots, the last picture redraws until it hits the one slot
            // left.
            var curretempList = new List<int>();
            for (int a = 0; a < normalPicList.Count; a++)
            {
                var tempIndex = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (curretempList.Contains(tempIndex))
                {
                    tempIndex = UnityEngine.Random.Range(0, _oriPosList.Count);
                }
                curretempList.Add(tempIndex);

                normalPicList[a].transform.position = _oriPosList[tempIndex];
            }
        }

        private void InitSound()
        {
            List<AudioClip> aa = new List<AudioClip>();
            for (int a = 0; a < resPhase.resList.Count; a++)
            {
                aa.Add(resPhase.resList[a].sound);
            }
            gamePhase.Foundation.AddAudioClipToList(aa);
        }

        public void Click(InputData arg0)
        {
            if (_canClick == false)
                return;

            var clickInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();

            // The laba object replays the current prompt without counting as an answer.
            if (clickInfo.isLaba)
            {
                PlaySound(_curreSoundName, null,true);
                return;
            }

            if (clickInfo.index == _curreRightId)
            {
                PlaySound("right_10");
                // Clicks close at once so the same round can't be scored twice, and they reopen
                // only through the next prompt's callback.
                _canClick = false;
                normalPicList[_curreRightId].gameObject.SetActive(false);
                // Two callbacks are scheduled together: the one with 0.5 shows the streak and
                // starts the character animation, and the one with 2 sends the car out.
                StartCoroutine(DoSthWaitSomeTime(.5f, () =>
                {
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;

                    // The character animation is the first child of the car's first child
                    // SpriteRenderer, so the car prefab must keep that layout.
                    var tuziAni = _curreCar.GetComponentInChildren<SpriteRenderer>().transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
                    PlaySound("14-1");
                    tuziAni.gameObject.SetActive(true);

                    // Animation by id: 0 plays pashan, 1 rudong, 2 chi, 4 tiao, and 3 or any other
                    // id plays pao.
                    string animation = "pao";
                    if(_curreRightId == 0)
                    {
                        animation = "pashan";
                    }
                    else if(_curreRightId == 1)
                    {
                        animation = "rudong";
                    }
                    else if (_curreRightId == 2)
                    {
                        animation = "chi";
                    }
                    else if (_curreRightId == 3)
                    {
                        animation = "pao";
                    }
                    else if (_curreRightId == 4)
                    {
                        animation = "tiao";
                    }

                    tuziAni.state.SetAnimation(0, animation,true);

                }));
                StartCoroutine(DoSthWaitSomeTime(2, () =>
                {
                    PlaySound("14-2");
                    _curreCar.state.SetAnimation(0, "out", true);
                    _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                    {
                        // The car is destroyed and _rightNum is counted only when the 2 s exit
                        // move ends; with fewer than five matches, RefreshId starts the next
                        // round.
                        Destroy(_curreCar.gameObject);
                        _rightNum++;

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
                            RefreshId();
                        }
                    };
                }));

            }
            else
            {
                PlaySound("wrong_10");
                gamePhase.score = 0;
                // Clearing track 0 first restarts cuowu from its beginning even if a previous
                // wrong click is still playing it, and it plays once. _canClick stays true, so the
                // child can try again.
                arg0.target.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                arg0.target.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"cuowu",false);

            }
        }

        public void PlaySound(string s, Action callBack = null, bool ani = false)
        {
            // When ani is set, the laba animation plays bofang once alongside the sound.
            if(ani)
                labaAni.state.SetAnimation(0, "bofang", false);
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack, 1f, false);
        }

        public void Drag(InputData arg0)
        {
        }

        public void DragEnd(InputData arg0)
        {
        }
    }
}
