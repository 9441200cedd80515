/*
 * Runs the same five-round listen-and-pick pattern for the fs_9 set. Each round draws one unused
 * resource id, brings an empty car copy to inPos with the Spine animations in and stand, and plays
 * that item's sound while animating the speaker labaAni. Init registers every item sound with the
 * shared Foundation, then InitShow fills the pictures and starts the first round through
 * RefreshId. Click handles answers: a correct pick fades the picture, shows it on the car and
 * drives the car out. It then either starts the next round or, after the fifth, asks gamePhase to
 * change scene after 2 seconds. _canClick gates input between rounds.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_10_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;

        public SkeletonAnimation labaAni;

        public List<SkeletonAnimation>
            normalPicList;

        /// <summary>
        /// Ids not yet asked; each RefreshId call removes one, so five rounds use up the list
        /// without repeats.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };

        public SkeletonAnimation carAni;
        private List<Vector3> _oriPosList;
        private int _curreRightId;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        private bool _firstTime = true;

        public void Init()
        {
            Debug.Log("game 10 scene 1");
            InitSound();
            InitShow();
        }


        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                // Picture i gets resource i's sprite and index i, the value Click compares with
                // _curreRightId.
                normalPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }

            RefreshId();
        }


        private void RefreshId()
        {
            int curreIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[curreIndex];
            idList.RemoveAt(curreIndex);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // The copy is parented under this component's transform rather than the template car,
            // and only takes the template's starting position.
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;

            // The car loops in while moving and switches to a looping stand once the 0.5-second
            // move finishes.
            _curreCar.state.SetAnimation(0, "in", true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };
            // Only the first round waits 1 second before the prompt plays.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                {
                    // Clicks open only after the prompt sound finishes, and passing true also
                    // plays bofang on the speaker.
                    PlaySound(_curreSoundName, () => { _canClick = true; }, true);
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () => { _canClick = true; }, true);
            }
        }

        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }

            List<int> tempRecord = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int randomPosIndex = Random.Range(0, _oriPosList.Count);
                while (tempRecord.Contains(randomPosIndex))
                {
                    randomPosIndex = Random.Range(0, _oriPosList.Count);
                }

                tempRecord.Add(randomPosIndex);
                normalPicList[i].transform.position = _oriPosList[randomPosIndex];
            }
        }


        private void InitSound()
        {
            List<AudioClip> soundList = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                soundList.Add(resPhase.resList[i].sound);
            }

            gamePhase.Foundation.AddAudioClipToList(soundList);
        }


        public void Click(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }

            PicBookGame_fs_9_ClickInfo info = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();
            if (info.isLaba)
            {
                // The speaker replays the prompt with its animation; round state and score stay as
                // they are.
                PlaySound(_curreSoundName,null,true);
            }
            else
            {
                if (info.index == _curreRightId)
                {
                    // ani defaults to false here, so feedback sounds leave the speaker still.
                    PlaySound("right_10");
                    // Closing input for the whole sequence keeps one round from being counted
                    // twice; RefreshId reopens it after the next prompt.
                    _canClick = false;
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        // The score counts consecutive correct picks: right, right, wrong, right
                        // shows 1, 2, then 1.
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
              

                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;

                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite =
                            resPhase.resList[_curreRightId].normalPic;
                    }));


                    // This coroutine starts together with the 0.5-second one, so the car leaves
                    // 1.5 seconds after the picture appears on it.
                    StartCoroutine(DoSthWaitSomeTime(2f, () =>
                    {
                        PlaySound("10-1");
                        
                        _curreCar.state.SetAnimation(0, "out", true);
                        _curreCar.transform.DOMove(outPos.position, 2).onComplete += () =>
                        {
                            // Destroying the copy before RefreshId keeps only one _curreCar alive.
                            Destroy(_curreCar.gameObject);
                            _rightNum++;
                            // RefreshId is called only while fewer than five rounds are done, so
                            // it never draws from the emptied idList.
                            if (_rightNum < 5)
                            {
                                RefreshId();
                            }
                            else
                            {
                                Debug.Log("结束");
                                //延迟一段时间转到下个场景
                                StartCoroutine(DoSthWaitSomeTime(2f, () => { gamePhase.ChangeScene(); }));
                            }
                        };
                    }));
                }
                else
                {
                    PlaySound("wrong_10");
                    // A wrong pick resets the streak to 0, so the next correct pick shows 1.
                    gamePhase.score = 0;
                    // Clearing track 0 first makes cuowu restart even if it is mid-play.
                    info.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                    info.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                }
            }
        }

        public void PlaySound(string s, System.Action callBack = null,bool ani = false)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }

        public void Drag(InputData arg0)
        {
        }

        public void DragEnd(InputData arg0)
        {
        }
    }
}
