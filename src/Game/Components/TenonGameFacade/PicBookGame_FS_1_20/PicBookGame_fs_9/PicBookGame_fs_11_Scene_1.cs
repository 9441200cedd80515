/*
 * Runs a listening round: the sound for a random, not yet used id is played, and the player clicks
 * the matching picture among normalPicList. Init registers every resList sound with the audio
 * system, sets up the pictures and starts the first round through RefreshId, which picks the id,
 * drives an empty car in and plays the prompt. Clicks stay off until the prompt's callback sets
 * _canClick. A correct click fades the picture, loads it onto the car and drives the car away;
 * then the next round starts, or after allRightNum rounds the scene changes. Clicking the object
 * marked isLaba replays the current prompt.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_11_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canClick = false;
        private int _rightNum = 0;

        private string _curreSoundName;
        private int _curreRightId;
        public SkeletonAnimation labaAni;
        /// <summary>
        /// Clickable pictures; entry i shows resList[i].normalPic inside a Spine object and carries
        /// ClickInfo index i.
        /// </summary>
        public List<SkeletonAnimation> normalPicList;

        /// <summary>
        /// Ids not yet asked; each round removes one, so there are four rounds in random order.
        /// </summary>
        private List<int> idList = new List<int>() {0, 1, 2, 3};

        public SkeletonAnimation carAni;
        /// <summary>
        /// Starting positions of the pictures, recorded in InitShow and read by RefreshAns.
        /// </summary>
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        /// <summary>
        /// Only the first round waits an extra second before the prompt plays.
        /// </summary>
        private bool _firstTime = true;
        
        private int allRightNum;


        public void Init()
        {
            // Read before any id is removed, so it equals the starting number of ids, 4.
            allRightNum = idList.Count;
            Debug.Log("game 11 scene 1");
            // Sounds are registered before InitShow, because its RefreshId call plays the first
            // prompt.
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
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
            var index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);

            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            _curreCar = GameObject.Instantiate<SkeletonAnimation>(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            // The car arrives empty; it gets the picture only after a correct click.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;

            PlaySound("car_3", null);
            _curreCar.state.SetAnimation(0, "run", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };

            if (_firstTime)
            {
                _firstTime = false;
                // The callback passed to PlaySound is what re-enables clicking, so input stays off
                // until that callback runs.
                StartCoroutine(DoSthWaitSomeTime(1f, () => { PlaySound(_curreSoundName, () => { _canClick = true; }, true); }));
            }
            else
            {
                PlaySound(_curreSoundName, () => { _canClick = true; }, true);
            }
        }

        private void RefreshAns()
        {
            // Re-enables every picture's collider, then moves each picture to a distinct recorded
            // position.
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }

            var xiabiaoxinxi = new List<int>();

            for (int i = 0; i < normalPicList.Count; i++)
            {
                var index = UnityEngine.Random.Range(0, _oriPosList.Count);

                // Rolls again until it hits an unused slot; _oriPosList must hold at least as many
                // positions as there are pictures, or this loop never ends. E.g. with 4 slots and
                // 0 and 2 taken, rolls of 0 or 2 repeat until 1 or 3 comes up.
                while (xiabiaoxinxi.Contains(index))
                {
                    index = UnityEngine.Random.Range(0, _oriPosList.Count);
                }

                xiabiaoxinxi.Add(index);

                normalPicList[i].transform.position = _oriPosList[index];
            }
        }

        private void InitSound()
        {
            var audioclits = new List<AudioClip>();

            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                audioclits.Add(resPhase.resList[i].sound);
            }

            gamePhase.Foundation.AddAudioClipToList(audioclits);
        }


        public void Click(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            if (_canClick == false)
            {
                return;
            }

            // isLaba marks the object that replays the prompt rather than an answer.
            var com = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();


            if (com.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
                return;
            }


            // The right answer is the picture whose index matches the id chosen in RefreshId.
            if (com.index == _curreRightId)
            {
                PlaySound("right_10");
                // Clicking is locked at once so the same round cannot be answered twice.
                _canClick = false;

                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.5f);

                // Both delays start together: at 0.5 s, after the fade, the streak effect shows,
                // the picture's collider turns off and the car shows the picture; at 2 s the car
                // drives to outPos.
                StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                {
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;

                    _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                }));

                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    PlaySound("car_3", null);
                    _curreCar.state.SetAnimation(0, "run", true);
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete += () =>
                    {
                        // Each car is destroyed when it reaches outPos, and the next RefreshId
                        // spawns a new one.
                        Destroy(_curreCar.gameObject);
                        _rightNum++;

                        // With allRightNum at 4, the fourth arrival ends the scene instead of
                        // asking the empty list for another id.
                        if (_rightNum < allRightNum)
                        {
                            RefreshId();
                        }
                        else
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2f, () => { gamePhase.ChangeScene(); }));
                        }
                    };
                }));

                return;
            }


            PlaySound("wrong_10");
            // A wrong click resets the streak score to 0; nothing moves and clicking stays
            // enabled.
            gamePhase.score = 0;

            com.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
            // The wrong picture's own Spine object plays cuowu once.
            com.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
        }

        /// <summary>
        /// When ani is set, the labaAni object also plays bofang once; prompt sounds use this,
        /// feedback sounds do not.
        /// </summary>
        public void PlaySound(string s, Action callBack = null, bool ani = false)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }

            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }


        public void Drag(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }

        public void DragEnd(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
        }
    }
}
