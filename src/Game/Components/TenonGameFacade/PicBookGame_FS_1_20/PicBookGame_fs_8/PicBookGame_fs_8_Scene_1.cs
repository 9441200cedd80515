/*
 * Listening round: a car drives in, the word for a randomly chosen item plays, and the player
 * clicks the matching picture. Each of the five rounds draws an unused id from idList, so every
 * item is asked once. A right click puts the picture in the car, raises the shared score and
 * drives the car out; a wrong click resets the score to zero. After the fifth right answer the
 * scene asks the game phase to change scene.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;
using BoxCollider = UnityEngine.BoxCollider;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_Scene_1 : PicBookGame_fs_8_Base,IPicBookGame_fs_8_Scene
    {
        public PicBookGame_fs_8_GamePhase gamePhase;
        private bool _canClick = false;
        private int _rightNum = 0;
        private string _curreSoundName;
        private int _curreRightId;
        public SkeletonAnimation labaAni;
        public List<SkeletonAnimation> normalPicList;
        /// <summary>
        /// Ids still to be asked; each round removes one, and the five entries match the five
        /// rounds counted by _rightNum.
        /// </summary>
        private List<int> idList = new List<int> {0, 1, 2, 3, 4};
        public SkeletonAnimation carAni;
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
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
            for (int j = 0; j < normalPicList.Count; j++)
            {
                normalPicList[j].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[j].otherPic;
                normalPicList[j].GetComponent<PicBookGame_fs_8_ClickInfo>().index = j;
                _oriPosList.Add(normalPicList[j].transform.position);
            }

            RefreshId();
        }
        
        private void RefreshId()
        {
            // Random.Range with ints excludes the maximum, so any remaining id can be picked, and
            // once removed it cannot come up again.
            int index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // Each round clones the car template at the template's position and clears its cargo
            // sprite, so the picture only appears after a right click.
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = null;
            // Order of events: "heshang" finishes, then the car moves to inPos in half a second
            // and plays "fanshu"; the word plays meanwhile, and clicking opens only in its
            // completion callback, so no answer counts before the word is heard.
            _curreCar.state.SetAnimation(0, "heshang", false).Complete+=(entry)=>
            {
                _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
                {
                    PlaySound("open_8");
                    _curreCar.state.SetAnimation(0, "fanshu", false);
                };
                // Only the first round waits an extra second before the word plays.
                if (_firstTime)
                {
                    _firstTime = false;
                    StartCoroutine(DoSthWaitSomeTime(1 , ()=>
                    {
                        PlaySound(_curreSoundName, () =>
                        {
                            _canClick = true;
                        } , true);
                    }));
                }
                else
                {
                    PlaySound(_curreSoundName, () =>
                    {
                        _canClick = true;
                    } , true);
                }
            };
        }

        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }

            List<int> tempIndexList = new List<int>();
            // Gives each picture a distinct saved position by redrawing until an unused index
            // comes up; the loop only ends if there are at least as many saved positions as
            // pictures.
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int index = Random.Range(0, _oriPosList.Count);
                while (tempIndexList.Contains(index))
                {
                    index = Random.Range(0, _oriPosList.Count);
                }
                tempIndexList.Add(index);
                normalPicList[i].transform.position = _oriPosList[index];
            }
        }

        private void InitSound()
        {
            List<AudioClip> clipList = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                clipList.Add(resPhase.resList[i].sound);
            }
            gamePhase.Foundation.AddAudioClipToList(clipList);
        }

        public void Click(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }
            PicBookGame_fs_8_ClickInfo info = arg0.target.gameObject.GetComponent<PicBookGame_fs_8_ClickInfo>();
            // The speaker object replays the current word without touching the score or the click
            // lock.
            if (info.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
                return;
            }
            if (info.index == _curreRightId)
            {
                PlaySound("right_8", null, false);
                // Clicking is turned off at once, so repeated clicks during the animations are
                // ignored.
                _canClick = false;
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);  
                // Timeline after a right click: at 0.5 s the score and effect update and the
                // picture lands in the car, at 2 s the car closes, at 3 s it starts a two-second
                // drive out, so the next round begins about 5 s later.
                StartCoroutine(DoSthWaitSomeTime(.5f, () =>
                {
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                    _curreCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite =
                        resPhase.resList[_curreRightId].otherPic;
                }));
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    
                    PlaySound("close_8",null,false);
                    _curreCar.state.SetAnimation(0, "heshang", false);
                }));
                StartCoroutine(DoSthWaitSomeTime(3f, () =>
                {
                    _curreCar.transform.DOMove(outPos.position, 2f).onComplete = () =>
                    {
                        Destroy(_curreCar.gameObject);
                        _rightNum++;
                        if (_rightNum >= 5)
                        {
                            Debug.Log("结束");
                            StartCoroutine(DoSthWaitSomeTime(2f,  ()=>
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
                PlaySound("wrong_8");
                // A wrong answer breaks the streak: the shared score goes back to zero and the
                // clicked picture plays "cuowu".
                gamePhase.score = 0;
                info.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                info.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
            }
        }

        /// <summary>
        /// When ani is true the speaker plays "bofang" alongside the audio; callBack is handed to
        /// the audio call and runs when it reports completion.
        /// </summary>
        public void PlaySound(string s, Action callBack = null , bool ani = false)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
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
