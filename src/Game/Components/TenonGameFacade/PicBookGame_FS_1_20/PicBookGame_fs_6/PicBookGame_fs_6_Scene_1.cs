/*
 * Round-based listening scene: each round a car drives in, a prompt sound names one of the
 * pictures, and the player clicks the matching picture to load it onto the car. Init registers
 * every entry's sound with Foundation, fills the pictures and saves their positions, and RefreshId
 * then starts the first round. Click replays the prompt for isLaba objects, accepts the right
 * picture or marks a wrong one. A right answer drives the car out and starts the next round until
 * six are answered, then asks gamePhase to change scene. The shared gamePhase.score counts
 * consecutive correct answers.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_Scene_1 : PicBookGame_fs_6_Base, IPicBookGame_fs_6_Scene
    {
        public PicBookGame_fs_6_GamePhase gamePhase;
        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;
        private int _curreRightId;
        public SkeletonAnimation labaAni;
        public List<SkeletonAnimation> normalPicList;
        /// <summary>
        /// Ids not yet asked. RefreshId removes one per round, so each of the six ids is asked
        /// once.
        /// </summary>
        private List<int> idList = new List<int>()
        {
            0,
            1,
            2,
            3,
            4,
            5,

        };
        public SkeletonAnimation carAni;
        /// <summary>
        /// World positions the pictures held when InitShow ran; RefreshAns reshuffles the pictures
        /// among them.
        /// </summary>
        private List<Vector3> _oriPosList;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
        /// <summary>
        /// Only the first round delays its prompt by two seconds.
        /// </summary>
        private bool _firstTime = true;

        public void Init()
        {
            Debug.Log("scene 1");
            InitSound();
            InitShow();
            
        }

        /// <summary>
        /// Picture i gets sprite resList[i].normalPic and ClickInfo index i, so a clicked index
        /// equals its resList entry. This needs resList to have at least as many entries as
        /// normalPicList.
        /// </summary>
        private void InitShow()
        {
            
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_6_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }

            RefreshId();
        }

        private void RefreshId()
        {
            // Draws a random remaining id and removes it. Example: with ids 0 to 5 left and
            // Random.Range returning 2, id 2 becomes the answer and the list shrinks to 0, 1, 3,
            // 4, 5.
            int index = Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            
            // Each round spawns a fresh car, cloned from the carAni template and parented under
            // it, with an empty cargo sprite. The car is destroyed once it has driven out.
            _curreCar = Instantiate(carAni, carAni.transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete = () =>
            {
                PlaySound("car_stop", null, false);
                _curreCar.state.SetAnimation(0, "stand", true);
            };
            
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2, () =>
                {
                    // _canClick turns true only when the prompt finishes, so clicks made during
                    // the prompt are ignored.
                    PlaySound(_curreSoundName, () => { _canClick = true; });
                }));
            
            }
            else
            {
                PlaySound(_curreSoundName, () => { _canClick = true; });
            }
        }

        /// <summary>
        /// Re-enables every picture's collider and moves the pictures onto distinct saved positions
        /// in random order. The retry loop keeps drawing until it finds an unused index, so it ends
        /// only when _oriPosList has at least as many entries as normalPicList, which InitShow
        /// ensures.
        /// </summary>
        private void RefreshAns()
        {
            
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            
            List<int> tempList = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int index=Random.Range(0,_oriPosList.Count);
                while (tempList.Contains(index))
                {
                    index=Random.Range(0,_oriPosList.Count);
                }

                tempList.Add(index);
                normalPicList[i].transform.position = _oriPosList[index];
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

        public void Click(InputData arg0)
        {
            // Clicks are ignored until the prompt has finished, and again after a correct answer
            // until the next prompt ends.
            if (!_canClick)
            {
                return;
            }
            
            PicBookGame_fs_6_ClickInfo clickInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_6_ClickInfo>();
            // isLaba objects only replay the current prompt.
            if (clickInfo.isLaba)
            {
                PlaySound(_curreSoundName);
                return;
            }
            

            if (clickInfo.index == _curreRightId)
            {
                PlaySound("right_6", null, false);
                // Clicks stay blocked from here until the next round's prompt finishes.
                _canClick = false;
                
                
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);

                // After the half-second fade, the streak score goes up and the car plays zhuangzai
                // before returning to stand. The picture's collider is then disabled and the car
                // shows the picture.
                StartCoroutine(DoSthWaitSomeTime(0.5f,
                        () =>
                        {

                            gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                            PlaySound("catch_6", null, false);
                            _curreCar.state.SetAnimation(0, "zhuangzai", false).Complete += (entry) =>
                            {
                                _curreCar.state.SetAnimation(0, "stand", true);
                            };
                            
                            normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite =
                                resPhase.resList[_curreRightId].normalPic;
                        }));
                // This three-second timer starts at the click, in parallel with the half-second
                // one, so the car leaves 2.5 seconds after the loading step begins.
                StartCoroutine(DoSthWaitSomeTime(3, () =>
                {
                    PlaySound("car_move_6", null, false);
                    _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                    {
                        Destroy(_curreCar.gameObject);
                        _rightNum++;
                        // After the sixth correct answer idList is empty, so the scene hands over
                        // to gamePhase.ChangeScene instead of starting another round.
                        if (_rightNum < 6)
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
                PlaySound("wrong_6", null, false);
                // A miss resets the streak score and replays the clicked picture's cuowu animation
                // on a cleared track.
                gamePhase.score = 0;
                clickInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                clickInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
            }
            
            
           
        }

        /// <summary>
        /// Plays a game clip by name through Foundation.PlayGameAudio and passes callBack on to it.
        /// When ani is true, labaAni also plays bofang.
        /// </summary>
        public void PlaySound(string s, System.Action callBack = null, bool ani = true)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);
            }
            
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1);
        }

        /// <summary>
        /// Drag input is not used in this scene.
        /// </summary>
        public void Drag(InputData arg0)
        {
            
        }

        public void DragEnd(InputData arg0)
        {
        }
    }
}
