/*
 * Listening round. A car drives in empty and a word's sound plays; the player then clicks the
 * matching picture, which fades out and reappears on the car before the car drives off. Words are
 * drawn at random without repeats from five ids, so after five correct answers the scene asks the
 * game phase to change scene. Clicks are accepted only after the prompt's callback fires. A wrong
 * click resets the score to zero and plays an animation on the clicked picture.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_Scene_1 : PicBookGame_fs_7_Base, IPicBookGame_fs_7_Scene
    {
        public PicBookGame_fs_7_GamePhase gamePhase;

        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;
        private int _curreRightId;

        public SkeletonAnimation labaAni;
        public List<SkeletonAnimation> normalPicList;
        /// <summary>
        /// Word ids still to be asked. One is removed each round, so the five rounds cover each id
        /// once, and resList needs at least five entries.
        /// </summary>
        private List<int> idList = new List<int>() {0, 1, 2, 3, 4};
        public SkeletonAnimation carAni;
        /// <summary>
        /// World positions of the pictures as placed in the scene, recorded in InitShow.
        /// </summary>
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        
        private SkeletonAnimation _curreCar;

        /// <summary>
        /// Makes only the first prompt wait two seconds before playing.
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
                // Picture i shows resList[i], and its ClickInfo index i is the value Click
                // compares with the current id.
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_7_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }

            RefreshId();
        }

        private void RefreshId()
        {
            // Pick and remove a random remaining id. For example, with idList {0,1,2,3,4} and
            // index 2, id 2 is asked and {0,1,3,4} remain.
            var index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            
            // A fresh car is cloned from the template each round, placed at the template's
            // position with no picture, and tweened to inPos over 0.5 s.
            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };

            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    PlaySound(_curreSoundName, () =>
                    {
                        _canClick = true;
                    });
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () =>
                {
                    _canClick = true;
                });
            }
            
        }
        
        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            
            var tempIdList = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int ran = Random.Range(0, _oriPosList.Count);
                while (tempIdList.Contains(ran))
                {
                    ran = Random.Range(0, _oriPosList.Count); 
                }
                tempIdList.Add(ran);
                normalPicList[i].transform.position = _oriPosList[ran];
            }
        }

        private void InitSound()
        {
            // Hands every word clip to Foundation; PlaySound later refers to them by clip name.
            var tempList = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                tempList.Add(resPhase.resList[i].sound);
            }
            gamePhase.Foundation.AddAudioClipToList(tempList);
        }
        
        public void Click(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }
            
            var clickInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_7_ClickInfo>();

            if (clickInfo.isLaba)
            {
                //重新多说几遍
                PlaySound(_curreSoundName);
                return;
            }
            
            // Correct pick. Both coroutines start at the click, so the timeline runs: fade from 0
            // to 0.5 s, picture loaded onto the car at 0.5 s, car drives out from 3 s, and the
            // next round begins at 5 s.
            if (clickInfo.index == _curreRightId)
            {
                PlaySound("right_7", null, false);
                // Clicks stay off until the next prompt's callback in RefreshId turns them back
                // on.
                _canClick = false;
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);

                StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                {
                    
                    // Pre-increment, so the effect shows the new score.
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                    PlaySound("in_7", null, false);
                    _curreCar.state.SetAnimation(0, "zhuangzai", false).Complete += entry =>
                    {
                        _curreCar.state.SetAnimation(0, "stand", true);
                    };
                    // Collider off so the faded picture cannot be clicked again in later rounds.
                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                    _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    
                }));
                
                StartCoroutine(DoSthWaitSomeTime(3f, () =>
                {
                    PlaySound("boat_move_7", null, false);
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        Destroy(_curreCar.gameObject);
                        _rightNum++;
                        // Five correct answers match the five ids, so idList is empty by the time
                        // the else branch runs.
                        if (_rightNum < 5)
                        {
                            RefreshId();
                        }
                        else
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2f, () =>
                            {
                                gamePhase.ChangeScene();
                            }));
                        }
                    };
                }));
                
            }
            else
            {
                //错误
                PlaySound("wrong_7", null, false);
                // Score goes back to zero, but clicks stay enabled so the player can try again.
                gamePhase.score = 0;
                clickInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                clickInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
            }
        }
        
        public void PlaySound(string s, System.Action callBack = null, bool ani = true)
        {
            // When ani is true the speaker animation plays; feedback sounds pass false to skip it.
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
            // RefreshId passes a callback here that enables clicking.
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }

        public void Drag(InputData arg0)
        {
        }

        public void DragEnd(InputData arg0)
        {
        }
    }
}
