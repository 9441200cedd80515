/*
 * Runs a five-round listen-and-pick game. Each round draws one unused resource id at random, sends
 * an empty car copy to inPos and plays that item's sound. The player must then click the picture
 * whose ClickInfo index matches the drawn id. Init registers all item sounds with the shared
 * Foundation before showing anything, then InitShow fills the pictures and starts the first round
 * through RefreshId. Click drives the rest: a correct pick fades the picture, puts it on the car
 * and drives the car out, then either starts the next round or, after the fifth, asks gamePhase to
 * change scene. _canClick gates input between rounds, and gamePhase.score counts consecutive
 * correct picks.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;


namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_Scene_1 : PicBookGame_fs_2_Base, IPicBookGame_fs_2_Scene
    {
        public PicBookGame_fs_2_GamePhase gamePhase;
        private bool _canClick;
        /// <summary>
        /// Counts correct rounds finished so far; the check after each car leaves compares it with
        /// 5, the size of idList.
        /// </summary>
        private int _rightNum;
        private string _curreSoundName;

        public SkeletonAnimation labaAni;

        public List<SkeletonAnimation>
            normalPicList;

        /// <summary>
        /// Ids still to be asked; RefreshId removes the drawn one, so no id is asked twice and five
        /// rounds use up the list.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };

        public SkeletonAnimation carAni;
        /// <summary>
        /// World positions of the pictures captured in InitShow, one per entry of normalPicList and
        /// in the same order.
        /// </summary>
        private List<Vector3> _oriPosList;
        private int _curreRightId;
        public Transform inPos;
        public Transform outPos;

        private SkeletonAnimation _curreCar;
        /// <summary>
        /// Makes only the first round wait before its prompt sound plays.
        /// </summary>
        private bool _firstTime = true;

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
                // Picture i shows resource i and gets index i, so resPhase.resList needs at least
                // as many entries as normalPicList, and Click compares this index with the drawn
                // id.
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_2_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }

            RefreshId();
        }


        private void RefreshId()
        {
            // Random.Range with int arguments excludes the upper bound, so with four ids left
            // curreIndex is 0 to 3.
            int curreIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[curreIndex];
            idList.RemoveAt(curreIndex);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // The copy is a child of the template car and starts at its position, so the template
            // stays as the spawn point while each round's copy is tweened and later destroyed.
            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            // The car starts empty; the correct picture's sprite is put on it only after a right
            // click.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            _curreCar.transform.DOMove(inPos.position, 0.5f);
            
            // The first round waits 2 seconds before the prompt sound; later rounds play it at
            // once.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    // Clicks open only when the prompt sound reports completion, so the player
                    // cannot answer before hearing it.
                    PlaySound(_curreSoundName, () => { _canClick = true; });
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () => { _canClick = true; });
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

            PicBookGame_fs_2_ClickInfo info = arg0.target.gameObject.GetComponent<PicBookGame_fs_2_ClickInfo>();
            // Clicking the speaker only replays the current prompt and changes neither score nor
            // round state.
            if (info.isLaba)
            {
                PlaySound(_curreSoundName);
            }
            else
            {
                if (info.index == _curreRightId)
                {
                    // Passing false skips the speaker animation for feedback sounds.
                    PlaySound("right_2", null, false);
                    // Input stays closed through the whole reward sequence, so a second click
                    // cannot count the same round twice; RefreshId reopens it after the next
                    // prompt.
                    _canClick = false;
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        // The score is incremented before display, so three right picks in a row
                        // show 1, 2, 3.
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                        PlaySound("in_2", null, false);

                        // Plays luoxia once, then loops daiji when it completes.
                        _curreCar.state.SetAnimation(0, "luoxia", false).Complete += entry =>
                        {
                            _curreCar.state.SetAnimation(0, "daiji", true);
                        };
                        

                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    }));


                    // This coroutine starts at the same moment as the 0.5-second one, so the car
                    // leaves 2.5 seconds after the picture lands on it.
                    StartCoroutine(DoSthWaitSomeTime(3f, () =>
                    {
                        PlaySound("boat_move", null, false);
                   
                        
                        _curreCar.transform.DOMove(outPos.position, 2).onComplete += () =>
                        {
                            // The round's car copy is destroyed before the next one is made, so
                            // only one _curreCar exists at a time.
                            Destroy(_curreCar.gameObject);
                            _rightNum++;
                            // RefreshId runs only while fewer than five rounds are done, so it
                            // never draws from an empty idList.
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
                    PlaySound("wrong_2", null, false);
                    // A wrong pick resets the streak, so the next correct pick shows 1 again.
                    gamePhase.score = 0;
                    // Clearing track 0 first restarts cuowu from its start even when it is already
                    // playing.
                    info.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                    info.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                }
            }
        }

        public void PlaySound(string s, System.Action callBack = null, bool ani = true)
        {
            // ani defaults to true here, so a call that omits it also animates the speaker.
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
