/*
 * Listening round: a car drives in empty, the word for one of five pictures plays with the speaker
 * animation, and the child taps the matching picture. Init registers every resList sound with
 * Foundation and fills the pictures in resList order; RefreshId then draws an unused id and starts
 * a round. A correct tap fades the picture, loads its image onto the car and drives the car out,
 * then starts the next round or, after five, moves to the next scene. A wrong tap plays that
 * picture's "cuowu" animation and zeroes the shared score.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Jalnera.Framework.Cores.Interacters;
using Spine;
using Spine.Unity;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_Scene_1 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;

        private bool _canClick;
        private int _rightNum;
        private string _curreSoundName;

        public SkeletonAnimation labaAni;
        public List<SkeletonAnimation> normalPicList;
        /// <summary>
        /// Five ids, matching the fixed count of five checked before the scene ends; each id is
        /// asked once.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        public SkeletonAnimation carAni;
        private List<Vector3> _oriPosList;
        private int _curreRightId;
        public Transform inPos;
        public Transform outPos;
        private SkeletonAnimation _curreCar;
        /// <summary>
        /// Only the first round waits one second before the word plays.
        /// </summary>
        private bool _firstTime = true;

        public void Init()
        {
            Debug.Log("game 9 scene 1");
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].transform.GetComponentInChildren<SpriteRenderer>().sprite =
                    resPhase.resList[i].normalPic;
                normalPicList[i].transform.GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
                // Starting positions are kept for RefreshAns, which reshuffles the pictures among
                // them.
                _oriPosList.Add(normalPicList[i].transform.position);
            }

            RefreshId();
        }

        private void RefreshId()
        {
            // Draws without repeats: from {0,1,2,3,4}, a roll of 1 makes id 1 correct and leaves
            // {0,2,3,4}.
            int randomId = Random.Range(0, idList.Count);
            _curreRightId = idList[randomId];
            idList.RemoveAt(randomId);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;

            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            // Cleared so the car arrives empty and gets the picture only after a correct tap.
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            _curreCar.state.SetAnimation(0, "in", true);
            PlaySound("9-2");
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete += () =>
            {
                _curreCar.state.SetAnimation(0, "stand", true);
            };
            // Taps stay disabled until the word has finished, when its callback sets _canClick.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(1f, () =>
                {
                    PlaySound(_curreSoundName, new System.Action(() =>
                    {
                        _canClick = true;
                    }), true);
                }));
            }
            else
            {
                PlaySound(_curreSoundName,
                    new System.Action(() =>
                    {
                        _canClick = true;
                    }), true);
            }
        }

        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }

            List<int> hasIdList = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {

                // Redraws until it hits a position not yet used, so every picture lands on a
                // distinct starting spot; for the last of five pictures, only one spot in five is
                // accepted.
                int id = Random.Range(0, _oriPosList.Count);
                while (hasIdList.Contains(id))
                {
                    id = Random.Range(0, _oriPosList.Count);
                }

                hasIdList.Add(id);
                normalPicList[i].transform.position = _oriPosList[id];
            }
        }

        private void InitSound()
        {
            List<AudioClip> pathList = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                pathList.Add(resPhase.resList[i].sound);
            }

            gamePhase.Foundation.AddAudioClipToList(pathList);
        }

        public void Click(InputData arg0)
        {
            if (!_canClick) return;
            PicBookGame_fs_9_ClickInfo clickInfo = arg0.target.gameObject.GetComponent<PicBookGame_fs_9_ClickInfo>();
            // Tapping the speaker replays the word and leaves _canClick unchanged.
            if (clickInfo.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
            }
            else
            {
                if (clickInfo.index == _curreRightId)
                {
                    PlaySound("right_9");
                    // Blocks further taps until the next round's word has played.
                    _canClick = false;
                    normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, .5f);

                    // Both delays start at the tap: the car loads the picture after 0.5 seconds
                    // and leaves after 2 seconds.
                    StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
                    {
                        gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);

                        PlaySound("9-1");

                        _curreCar.state.SetAnimation(0, "zhuangzai", false).Complete += (entry) =>
                        {
                            _curreCar.state.SetAnimation(0, "stand", true);
                        };

                        // Collider off so the faded picture can no longer be tapped.
                        normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                        _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    }));

                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        PlaySound("9-2");
                        _curreCar.state.SetAnimation(0, "out", true);
                        _curreCar.transform.DOMove(outPos.position, 2f).onComplete += () =>
                        {
                            // The car is destroyed before the next round creates a new one.
                            Destroy(_curreCar.gameObject);
                            _rightNum++;
                            // Five correct answers end the scene, one for each id in idList.
                            if (_rightNum < 5)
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
                    PlaySound("wrong_9");
                    gamePhase.score = 0;
                    // Clearing the track first restarts "cuowu" from its beginning even if it was
                    // already playing; _canClick stays true so the child can try again.
                    clickInfo.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                    clickInfo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                }
            }
        }

        public void PlaySound(string s, System.Action callBack = null, bool ani = false)
        {
            // With ani set, the speaker's "bofang" animation plays once alongside the audio.
            if (ani)
                labaAni.state.SetAnimation(0, "bofang", false);
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1f, false);
        }
        
        public void Drag(InputData arg0)
        {

        }

        public void DragEnd(InputData arg0)
        {

        }
    }
}
