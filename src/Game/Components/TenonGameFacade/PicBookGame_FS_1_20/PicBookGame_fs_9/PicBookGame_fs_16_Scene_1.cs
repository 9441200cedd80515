/*
 * A listen-and-pick round over four ids: Init registers all resList sounds, labels each choice
 * with its index and normalPic, and RefreshId starts a turn. Each turn draws an unused id and
 * spawns a SkeletonAnimation copy of carAni with an empty sprite. The car walks to inPos while
 * that id's prompt plays, and clicks open when the sound ends. The speaker replays the prompt; the
 * matching choice fades out, half a second later its sprite appears on the car, and after 2 s the
 * car walks to outPos and is destroyed before the next turn. When all four are done gamePhase
 * changes scene after 2 seconds; a wrong choice plays "cuowu" on it and resets the shared score.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Interacters;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_16_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        #region 变量

        /// <summary>
        /// Open from the end of a prompt sound until a correct answer; entry and exit walks run
        /// with clicks closed.
        /// </summary>
        private bool _canClick;

        private int _rightNum = 0;

        private string _curreSoundName;

        private int _curreRightId;

        public SkeletonAnimation labaAni;

        public List<SkeletonAnimation> normalPicList;

        /// <summary>
        /// Four ids, so normalPicList and resList need at least four entries.
        /// </summary>
        private List<int> idList = new List<int> { 0, 1, 2,3};

        public SkeletonAnimation carAni;

        private List<Vector3> _oriPosList;

        public Transform inPos;

        public Transform outPos;

        private SkeletonAnimation _curreCar;

        /// <summary>
        /// Adds a 1 s pause before the first prompt only.
        /// </summary>
        private bool _firstTime = true;

        private int allRightNum;
        #endregion

        #region 初始化


        public void Init()
        {
            // Read before any id is removed, so the round lasts four turns.
            allRightNum = idList.Count;
            Debug.Log("game 16 scene 1");
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            // List position i becomes the choice's index, so normalPicList[i] matches resList[i]
            // and a click can be compared with _curreRightId directly.
            _oriPosList = new List<Vector3>();
            for(int i=0;i< normalPicList.Count;i++)
            {
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }
            RefreshId();
        }
        private void RefreshId()
        {
            // Random draw without replacement, e.g. idList {1,3} and randomIndex 0 picks id 1 and
            // leaves {3}.
            int randomIndex = Random.Range(0, idList.Count);
            _curreRightId = idList[randomIndex];
            idList.RemoveAt(randomIndex);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            // A new car copy per turn, parented under this object; only the template's position is
            // copied.
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            // Clears the copied sprite so the car arrives empty and is filled only after a correct
            // answer.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            // Walks during the 0.5 s move and switches to "stand" on arrival.
            _curreCar.state.SetAnimation(0, "walk",true);
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete=()=> {
                _curreCar.state.SetAnimation(0, "stand",true);
            };
             if (_firstTime)
            {
                _firstTime = false;
                // The delay runs alongside the entry walk; on later turns the prompt starts right
                // away.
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
                // Fades over 0.5 s, the same length as the delay before the sprite moves onto the
                // car.
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
              

                StartCoroutine(
                DoSthWaitSomeTime(
                    0.5f,
                    () => {
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);


                        // Disabling the collider takes the answered choice out of play for the
                        // rest of the round.
                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        // Sets the first SpriteRenderer found on the car or its children to the
                        // answered item's picture.
                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite= resPhase.resList[_curreRightId].normalPic;
                      
                    })
                        );
                // Starts together with the 0.5 s coroutine, so the car sets off 1.5 s after being
                // filled and takes 2 s to reach outPos.
                StartCoroutine(DoSthWaitSomeTime(2, () => {
                    _curreCar.state.SetAnimation(0, "walk",true);
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete=()=> {
                        Destroy(_curreCar.gameObject);
                        // Counted after the car has left, so the final turn ends with the exit
                        // walk finished.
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
                // ClearTrack empties track 0 before the one-shot "cuowu"; the clicked choice needs
                // its own SkeletonAnimation.
                clickInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                clickInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu",false);
            }
        }
        #endregion

        #region 声音
        public void PlaySound(string s, System.Action callBack = null,bool ani=false)
        {

            // With ani true the speaker plays its one-shot "bofang" animation; callBack goes to
            // the audio foundation to run when the sound ends.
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
