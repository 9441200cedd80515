/*
 * A listen-and-pick round: each turn draws an unused id from idList, spawns a copy of carAni,
 * slides it to inPos and plays that id's sound. Clicks are unlocked when the sound finishes.
 * Clicking the speaker (isLaba) replays the sound. Clicking the choice whose index equals the
 * drawn id hides or fades it, raises the shared gamePhase.score, and half a second later dresses
 * the car with the matching item. Two seconds after a right answer the car drives to outPos and is
 * destroyed, and RefreshId begins the next turn. Once all ids are used, gamePhase changes scene
 * after 2 more seconds; a wrong pick plays "cuowu" on that choice and zeroes the score.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Interacters;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_15_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        #region 变量

        /// <summary>
        /// Open from the end of a prompt sound until a correct answer, so clicks while a car enters
        /// or leaves are ignored.
        /// </summary>
        private bool _canClick;

        private int _rightNum = 0;

        private string _curreSoundName;

        /// <summary>
        /// Id of the choice that matches the current car; also indexes resList for its sound and
        /// sprite.
        /// </summary>
        private int _curreRightId;

        public SkeletonAnimation labaAni;

        public List<SkeletonAnimation> normalPicList;

        public SkeletonAnimation BabyAni;

        /// <summary>
        /// Ids not yet asked; each turn removes one, so each of the five comes up once, in random
        /// order.
        /// </summary>
        private List<int> idList = new List<int> { 0,1,2,3,4};

        public GameObject carAni;

        private List<Vector3> _oriPosList;

        public Transform inPos;

        public Transform outPos;

        private GameObject _curreCar;

        /// <summary>
        /// Adds a 1 s pause before the first prompt only.
        /// </summary>
        private bool _firstTime = true;

        private int allRightNum;
        #endregion

        #region 初始化


        public void Init()
        {
            // Read before any id is removed, so the round lasts five turns.
            allRightNum = idList.Count;
            Debug.Log("game 15 scene 1");
            // Registers every resList sound with the audio foundation before the first prompt
            // plays one.
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            RefreshId();
        }
        private void RefreshId()
        {
            // Random draw without replacement, e.g. idList {0,2,4} and randomIndex 1 picks id 2
            // and leaves {0,4}.
            int randomIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[randomIndex];
            idList.RemoveAt(randomIndex);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            // Each turn works on a new copy parented under this object; only the template's
            // position is copied onto it.
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;

            PlaySound("15-4");
            _curreCar.transform.DOMove(inPos.position, 0.3f).onComplete=()=> {
               
            };
             if (_firstTime)
            {
                _firstTime = false;
                // The delay starts alongside the 0.3 s entry tween, not after it, so on later
                // turns the prompt plays while the car is still arriving.
                StartCoroutine(DoSthWaitSomeTime(1f, () => {
                    PlaySound(_curreSoundName, () => {
                        _canClick = true;
                    },true);
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () => {
                    _canClick = true;
                },true);
            }
           
        }

        private void RefreshAns()
        {
            for ( int i=0;i< normalPicList.Count;i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            List<int> tempPosId = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int randomIndex = Random.Range(0, _oriPosList.Count);
                while(tempPosId.Contains(randomIndex))
                {
                    randomIndex= Random.Range(0, _oriPosList.Count);
                }
                tempPosId.Add(randomIndex);
                normalPicList[i].transform.position = _oriPosList[randomIndex];
            }
        }

        private void InitSound()
        {
            List<AudioClip> temp = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                temp.Add(resPhase.resList[i].sound);
            }
            gamePhase.Foundation.AddAudioClipToList(temp);
        }
        #endregion

        #region 业务

        public void Click(InputData arg0)
        {
            if(!_canClick)
            {
                return;
            }
            PicBookGame_fs_9_ClickInfo clickInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();
            
            // The speaker replays the prompt and animates without scoring or consuming the turn.
            if(clickInfo.isLaba)
            {
                PlaySound(_curreSoundName, null,true);
                return;
            }
            if(clickInfo.index==_curreRightId)
            {
                //正确
                PlaySound("right_10");
                _canClick = false;
                // Choice 0 is hidden at once; other choices fade over 0.5 s, the same length as
                // the delay below.
                if(_curreRightId==0)
                {
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().gameObject.SetActive(false);
                }
                else
                {
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                }

                StartCoroutine(
                DoSthWaitSomeTime(
                    0.5f,
                    () => {
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);


                        // Disabling the collider takes the answered choice out of play for the
                        // rest of the round.
                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        if(_curreRightId==0)
                        {
                            // For id 0 the car's second child holds the baby animation, shown in
                            // place of a sprite; this also overwrites the public BabyAni field
                            // with that child. Other ids put their normalPic on the car's first
                            // child.
                            BabyAni = _curreCar.transform.GetChild(1).GetComponent<SkeletonAnimation>();
                            BabyAni.gameObject.SetActive(true);
                            PlaySound("15-3");
                            BabyAni.state.SetAnimation(0, "stand",true);
                        }
                        else
                        {
                            _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                        }
                       
                    })
                        );
                // Starts together with the 0.5 s coroutine above, so the car leaves 1.5 s after it
                // is dressed.
                StartCoroutine(DoSthWaitSomeTime(2, () => {
                    PlaySound("15-4");
                    _curreCar.transform.DOMove(outPos.position, 1f).onComplete=()=> {
                        Destroy(_curreCar.gameObject);
                        // Counted only after the exit tween completes, so the last turn ends with
                        // the car gone.
                        _rightNum++;
                        if (_rightNum< allRightNum)
                        {
                            
                            RefreshId();
                        }
                        else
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
                    };
                }));

            }
            else
            {
                //错误
                PlaySound("wrong_10");
                gamePhase.score = 0;
                // ClearTrack empties track 0 before the one-shot "cuowu" is set; the clicked
                // object needs its own SkeletonAnimation.
                clickInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                clickInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu",false);
            }
        }
        #endregion

        #region 声音
        /// <summary>
        /// With ani true the speaker plays its one-shot "bofang" animation alongside the sound;
        /// callBack goes to the audio foundation to run when playback ends.
        /// </summary>
        public void PlaySound(string s, System.Action callBack = null,bool ani=false)
        {

            if(ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
        #endregion

        public void Drag(InputData arg0)
        {

        }
        public void DragEnd(InputData arg0)
        {
        }
    }
}
