/*
 * Runs a four-round picture pick. Each round puts the current word picture in one random slot and
 * distractors from other items in the rest, plays the word sound, and only then accepts clicks. A
 * right pick plays feedback and closes the box. Two seconds later both transfer objects slide 19
 * units left: the next round loads when the first one arrives, or, after the fourth right pick,
 * the phase changes scene. A wrong pick plays feedback and resets the shared score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_Scene_1 : PicBookGame_3_Base, IPicBookGame_3_Scene
    {
        public PicBookGame_3_GamePhase gamePhase;
        public List<GameObject> transferList;
        /// <summary>
        /// Starts at -1 and Refresh increments it first, so round one uses resList[0], round two
        /// resList[1], and so on.
        /// </summary>
        private int _picIndex = -1;
        public List<SpriteRenderer> quePicList;
        /// <summary>
        /// Indices already shown this round, with the right picture first, so a distractor never
        /// repeats it or another distractor.
        /// </summary>
        private List<int> _tempWrongList;
        private bool _canClick;
        private int _rightNum;
        /// <summary>
        /// The first round waits two seconds before the word sound; later rounds wait one second.
        /// </summary>
        private bool _firstTime = true;
        private string _curreSoundName;

        public Spine.Unity.SkeletonAnimation labaAni;

        public void Refresh()
        {
            transferList[0].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand_kai", true);
            transferList[1].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand_kai", true);
            _tempWrongList = new List<int>();
            _picIndex += 1;
            _tempWrongList.Add(_picIndex);
            var tempPic = resPhase.resList[_picIndex].wordSprite;
            // The integer overload of Random.Range excludes its upper bound, so the right picture
            // lands in slot 0, 1 or 2.
            var randIndex = Random.Range(0, 3);
            for (int i = 0; i < quePicList.Count; i++)
            {
                if (i == randIndex)
                {
                    quePicList[i].sprite = tempPic;
                    // The ClickInfo sits on a parent of the picture renderer; Click reads isRight
                    // from there.
                    quePicList[i].GetComponentInParent<PicBookGame_3_ClickInfo>().isRight = true;

                }
                else
                {
                    quePicList[i].sprite = GetWrongSprite();
                    quePicList[i].GetComponentInParent<PicBookGame_3_ClickInfo>().isRight = false;
                }
               // Fades each picture back in over one second; a right pick had faded its picture to
               // zero.
               quePicList[i].DOFade(1,1);
            }

            _curreSoundName = resPhase.resList[_picIndex].wordSound.name;
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2.0f, () =>
                {
                    // _canClick is set only in the callback handed to the audio call, so clicks
                    // stay blocked while the word sound plays.
                    PlaySound(_curreSoundName, () => { _canClick = true; });
                }));
            }
            else
            {
                StartCoroutine(DoSthWaitSomeTime(1.0f, () =>
                {
                    PlaySound(_curreSoundName, () => { _canClick = true; });
                }));
            }
        }

        /// <summary>
        /// Redraws random indices until it finds one not yet used this round. This needs more
        /// resList items than the number of pictures placed per round, or no free index remains to
        /// find.
        /// </summary>
        private Sprite GetWrongSprite()
        {
            var tempIndex = Random.Range(0, resPhase.resList.Count);
            while (_tempWrongList.Contains(tempIndex))
            {
                tempIndex = Random.Range(0, resPhase.resList.Count);
            }
            var tempPic = resPhase.resList[tempIndex].wordSprite;
            _tempWrongList.Add(tempIndex);
            return tempPic;
        }
      

        /// <summary>
        /// Slides both transfer objects 19 units left over one second. When the first one finishes,
        /// the next round loads, that object jumps to where the second one started, and the list is
        /// reversed, so the object that slid in becomes transferList[0].
        /// </summary>
        private void Transfer()
        {
            // Captured before the tweens start, so the leaving object can take the arriving
            // object's starting spot.
            var oriPos = transferList[1].transform.position;
            var loc = transferList[0].transform.position;
            transferList[0].transform.DOMove(new Vector3(loc.x - 19f, loc.y, loc.z), 1f).onComplete = () =>
            {
                
                Refresh();
                transferList[0].transform.position = oriPos;
                transferList.Reverse();
            };
            var loc1 = transferList[1].transform.position;
            transferList[1].transform.DOMove(new Vector3(loc1.x - 19f, loc1.y, loc1.z), 1f);
        }
        
        /// <summary>
        /// Same slide for the final round but with no Refresh: the arriving object's first child is
        /// hidden and the scene changes once it lands.
        /// </summary>
        private void Transfer2()
        {
            var oriPos = transferList[1].transform.position;
            var loc = transferList[0].transform.position;
            transferList[0].transform.DOMove(new Vector3(loc.x - 19f, loc.y, loc.z), 1f).onComplete = () =>
            {
                transferList[0].transform.position = oriPos;
                transferList.Reverse();
            };
            var loc1 = transferList[1].transform.position;
            transferList[1].transform.GetChild(0).gameObject.SetActive(false);
            transferList[1].transform.DOMove(new Vector3(loc1.x - 19f,loc1.y,loc1.z),1f).onComplete = () =>
            {
                gamePhase.ChangeScene();
            };
        }

        public void Init()
        {
            // Every item's word sound is registered with Foundation before Refresh plays the first
            // one.
            InitSound();

            Refresh();
        }

        private void InitSound()
        {
            List<AudioClip> list = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                list.Add(resPhase.resList[i].wordSound);
            }

            gamePhase.Foundation.AddAudioClipToList(list);
        }

        public void Click(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }

            // The hit object must carry a PicBookGame_3_ClickInfo, since its flags are read
            // without a null check.
            PicBookGame_3_ClickInfo tempClickInfo = arg0.target.gameObject.GetComponent<PicBookGame_3_ClickInfo>();
            if (tempClickInfo.isLaba)
            {
                // Objects marked isLaba replay the current word sound and never count as a pick.
                PlaySound(_curreSoundName,null);
                return;
            }
            
            if (tempClickInfo.isRight)
            {
                PlaySound("right_1", null, false);
                _rightNum++;
                // Clicks stay blocked until the next round's word sound finishes.
                _canClick = false;
                var curreSprite = tempClickInfo.GetComponentInChildren<SpriteRenderer>();
                tempClickInfo.ShowRight();
                // The timers run in this order: at 0.8 s the picture starts a 0.2 s fade and the
                // box plays "guanshang"; at 0.9 s the sprite is cleared and alpha forced to 0.
                // Refresh fades it back in later.
                StartCoroutine(DoSthWaitSomeTime(0.9f, () =>
                {
                    
                    curreSprite.sprite = null;
                    curreSprite.DOFade(0, 0);
                    
                }));
                StartCoroutine(DoSthWaitSomeTime(0.8f, () =>
                {
                    PlaySound("dropbox", null, false);
                    curreSprite.DOFade(0, 0.2f);
                    transferList[0].GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"guanshang",false);
                }));
                // Example: right picks one to three take Transfer and start another round; the
                // fourth takes Transfer2 and ends this scene.
                if (_rightNum < 4)
                {
                    StartCoroutine(DoSthWaitSomeTime(2f, Transfer));
                }
                else
                {
                    StartCoroutine(DoSthWaitSomeTime(2f, Transfer2));
                    
                }
                
                // Consecutive right picks raise the shared score; any wrong pick sets it back to
                // 0.
                gamePhase.score += 1;
                gamePhase.perfectEffect.ShowPerfectEffect(gamePhase.score);
            }
            else
            {
                PlaySound("wrong_1", null, false);
                Debug.Log("错误！");
                tempClickInfo.ShowWrong();
                gamePhase.score = 0;
            }
        }


        /// <summary>
        /// ani only controls the "bofang" animation on labaAni; the right and wrong sounds pass
        /// false.
        /// </summary>
        public void PlaySound(string s,System.Action callBack=null,bool ani=true)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0,"bofang",false);
            }
            gamePhase.Foundation.PlayGameAudio(s, 1.0f, false,callBack);
        }

        /// <summary>
        /// Drags do nothing in this scene.
        /// </summary>
        public void Drag(InputData arg0)
        {
            
        }

        public void DragEnd(InputData arg0)
        {
          
        }
    }
}
