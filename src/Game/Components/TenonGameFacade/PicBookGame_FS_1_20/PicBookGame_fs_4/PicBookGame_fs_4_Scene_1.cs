/*
 * Holds three scenes that each fill their sprites from resPhase.resList by item index. Each scene
 * ends after five correct answers by calling gamePhase.ChangeScene two seconds later. Scene 1 is
 * click-driven: it plays the sound of a randomly drawn item, and the player clicks the matching
 * chuanShang picture, which starts a cameraAni and zhaoPian sequence before the next draw. Scenes
 * 2 and 3 are drag-driven: a piece dropped within 0.8 units of its target snaps there, otherwise
 * it goes back to its shuffled start. Each correct answer increments gamePhase.score and shows
 * perfectEffect; each wrong one resets the score to zero.
 */
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Game;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4
{
    public class PicBookGame_fs_4_Scene_1 : PicBookGame_fs_4_Base, IPicBookGame_fs_4_Scene
    { 
        public PicBookGame_fs_4_GamePhase gamePhase;
        public SkeletonAnimation labaAni;
        public SkeletonAnimation cameraAni;
        public List<SkeletonAnimation> chuanShangPicList;
        public List<SkeletonAnimation> zhaoPianPicList;
        private bool _canClick;
        /// <summary>
        /// Pool of item indexes not yet asked. RefreshId draws from it without replacement, so the
        /// five prompts match the five-answer limit.
        /// </summary>
        private List<int> idList = new List<int>() { 0, 1, 2, 3, 4 };
        /// <summary>
        /// Correct answers so far; reaching 5 ends the scene.
        /// </summary>
        private int _rightNum;
        /// <summary>
        /// Only the first prompt waits two seconds before playing.
        /// </summary>
        private bool _firstTime = true;
        private string _curreSoundName;
        private int _curreRightId;
        /// <summary>
        /// Starting world positions of the chuanShang pictures, used as the slot set that
        /// RefreshAns shuffles among.
        /// </summary>
        private List<Vector3> _oriPosList;

        public void Init()
        {
            Debug.Log("scene 1");
            InitSound();
            InitShow();
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < chuanShangPicList.Count; i++)
            {
               
                // resList needs at least as many entries as chuanShangPicList and zhaoPianPicList,
                // or the list indexer throws ArgumentOutOfRangeException.
                chuanShangPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].banshen;
                // Picture i is tied to item i; Click compares this index with _curreRightId.
                chuanShangPicList[i].GetComponent<PicBookGame_fs_4_ClickInfo>().index = i;
                _oriPosList.Add(chuanShangPicList[i].transform.position);
            }

            for (int i = 0; i < zhaoPianPicList.Count; i++)
            {              
                zhaoPianPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].zhaopian;
            }         
            // Init ran InitSound first, so the clips are registered before the first prompt plays.
            RefreshId();
        }

        private void RefreshId()
        {
            // Example: with idList {0,1,3,4} and randomValue 2, item 3 is asked and idList becomes
            // {0,1,4}. RefreshId runs once from InitShow and once after each of the first four
            // correct answers, so five draws empty the pool.
            int randomValue = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[randomValue];
            idList.RemoveAt(randomValue);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // Clicks stay blocked until the callback handed to PlaySound sets _canClick.
            if (_firstTime)
            {
                _firstTime = false;
                StartCoroutine(DoSthWaitSomeTime(2, () =>
                {
                    PlaySound(_curreSoundName, () => { _canClick = true; });
                }));
            }
            else PlaySound(_curreSoundName, () => { _canClick = true; });
        }

        private void RefreshAns()
        {
            List<int> temp = new List<int>();
            for (int i = 0; i < chuanShangPicList.Count; i++)
            {
                // Rejection sampling builds a permutation: each picture redraws until it gets a
                // slot no earlier picture took. _oriPosList has exactly one slot per picture, so
                // every picture, including those moved down after an answer, lands on a distinct
                // original slot.
                int pos = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (temp.Contains(pos))
                    pos = UnityEngine.Random.Range(0, _oriPosList.Count);
                temp.Add(pos);
                chuanShangPicList[i].transform.position = _oriPosList[pos];
            }
        }

        private void InitSound()
        {
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                clips.Add(resPhase.resList[i].sound);
            }
            // _curreSoundName is taken from these same clips' names.
            gamePhase.Foundation.AddAudioClipToList(clips);
        }

        public void Click(InputData arg0)
        {
            // Ignores every click while a prompt is pending or a correct answer is animating.
            if (!_canClick) return;
            // Every clickable object must carry PicBookGame_fs_4_ClickInfo; if it doesn't, the
            // next line throws NullReferenceException.
            var temp = arg0.target.gameObject.GetComponent<PicBookGame_fs_4_ClickInfo>();
            // Replays the current prompt and leaves the round state unchanged.
            if (temp.isLaba)
            {
                PlaySound(_curreSoundName);
                return;
            }
          
            if (temp.index == _curreRightId)
            {
                PlaySound("right_4", null, false);
                // Blocks clicks for the whole answer sequence; the next RefreshId prompt
                // re-enables them.
                _canClick = false;
                // Timeline from the click: at 0 s the other pictures drop 2 units over 1 s and
                // cameraAni plays "pz". At 1 s the zhaoPian item rises to local y 1.5, and a fade
                // of the picture is queued for 3 s. At 3.5 s the score shows, the picture's
                // collider is turned off, and the zhaoPian item plays "zuo" and fades over 1 s.
                for (int i = 0; i < chuanShangPicList.Count; i++)
                {
                    if (i != _curreRightId)
                        chuanShangPicList[i].transform.DOLocalMoveY(-2, 1);
                }
                PlaySound("paizhao", null, false);
                cameraAni.state.ClearTrack(0);
                cameraAni.state.SetAnimation(0, "pz", false);
                
                StartCoroutine(DoSthWaitSomeTime(1, () => {
                    chuanShangPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 1).SetDelay(2);
                    zhaoPianPicList[_curreRightId].transform.DOLocalMoveY(1.5f, 1f);
                }));
                StartCoroutine(DoSthWaitSomeTime(3.5f, () =>
                {
                    // Pre-increment, so the first correct answer in a streak shows 1.
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score, false);
                    chuanShangPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 1);
                    chuanShangPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                    zhaoPianPicList[_curreRightId].state.SetAnimation(0, "zuo", false);
                    zhaoPianPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 1).onComplete += () =>
                    {
                        // Runs when the zhaoPian fade completes, about 4.5 s after the click.
                        _rightNum++;
                        if (_rightNum < 5)
                        {
                            // The reshuffle puts the moved-down pictures back on original slots
                            // before the next prompt. Answered pictures keep alpha 0 and no
                            // collider.
                            RefreshAns();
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
                PlaySound("wrong_4", null, false);
                // A wrong click breaks the streak, so the next correct answer shows 1 again.
                gamePhase.score = 0;
                // The clicked object also needs its own SkeletonAnimation.
                temp.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                temp.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
            }
        }

        public void PlaySound(string s, Action callBack = null,bool ani = true)
        {
            // The labaAni animation plays only for prompt sounds; feedback sounds pass false.
            if(ani)
            labaAni.state.SetAnimation(0, "bofang", false);
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }

        public void Drag(InputData arg0)
        {
           
        }

        public void DragEnd(InputData arg0)
        {
           
        }
    }

    /// <summary>
    /// Drag scene: each photoList item goes onto the xuXianPicList sprite with the same item index,
    /// where it takes the banshen sprite.
    /// </summary>
    public class PicBookGame_fs_4_Scene_2 : PicBookGame_fs_4_Base, IPicBookGame_fs_4_Scene
    {
        public PicBookGame_fs_4_GamePhase gamePhase;
        public List<SpriteRenderer> xuXianPicList;
        public List<SpriteRenderer> photoList;
        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;
        private List<Vector3> _oriPosList;
        /// <summary>
        /// Each photo's shuffled start, indexed by photo index, used to send a missed drop back.
        /// </summary>
        private List<Vector3> _newPosList;

        public void Init()
        {
            Debug.Log("scene 2");
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                xuXianPicList[i].sprite = resPhase.resList[i].xuxian;
                // xuXian sprite i gets item index i, which GetAimSprite matches against a dragged
                // photo's index.
                xuXianPicList[i].GetComponent<PicBookGame_fs_4_ClickInfo>().index = i;
            }
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < photoList.Count; i++)
            {
               
                photoList[i].sprite = resPhase.resList[i].xiao;
                photoList[i].GetComponent<PicBookGame_fs_4_ClickInfo>().index = i;
                _oriPosList.Add(photoList[i].transform.position);
            }
            List<int> temp = new List<int>();
            _newPosList = new List<Vector3>();
            for (int i = 0; i < photoList.Count; i++)
            {
                // Same rejection shuffle as scene 1, so the photos no longer sit in index order.
                int pos = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (temp.Contains(pos))
                    pos = UnityEngine.Random.Range(0, _oriPosList.Count);
              
                temp.Add(pos);
                photoList[i].transform.position = _oriPosList[pos];
                _newPosList.Add(photoList[i].transform.position);
            }
            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag) return;
            // Drags that start on empty space have no target and move nothing.
            if (arg0.target == null) return;
            // The piece follows the pointer position directly, with no offset from where it was
            // grabbed.
            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null) return;
            var curre = arg0.target;
            var curtP = curre.position;
            int index = curre.GetComponent<PicBookGame_fs_4_ClickInfo>().index;
            // Needs a xuXian sprite carrying the same index. Init gives sprite i index i, so this
            // is normally xuXianPicList[index].
            var aim = GetAimSprite(index);
            _curreSoundName = resPhase.resList[index].sound.name;
            // Snap threshold in world units: a photo dropped 0.5 away from its target snaps; one
            // dropped 1.0 away goes back to _newPosList[index].
            if (Vector3.Distance(curtP, aim.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                var target = aim.transform;
                curre.position = target.position;
                // The xuXian sprite is cleared and the photo shows the banshen sprite in its
                // place.
                target.GetComponent<SpriteRenderer>().sprite = null;
                curre.GetComponent<SpriteRenderer>().sprite = resPhase.resList[index].banshen;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 1;
                // Pulses to 1.1 over 0.7 s, then back to 1 over 0.3 s.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1, 1, 1), 0.3f);
                };
                curre.transform.SetParent(target);

                curre.GetComponent<Collider>().enabled = false;
                _rightNum++;
                // Five correct drops end the scene. The score below still updates for the fifth
                // drop during the two-second wait.
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        gamePhase.ChangeScene();

                    }));
                }
                var v = ++gamePhase.score;
                gamePhase.perfectEffect.ShowPerfectEffect(v, false);
            }
            else
            {
                // A miss returns the photo to its shuffled start, not its authored position, and
                // resets the streak.
                PlaySound("wrong_4");
                var oriP = _newPosList[index];
                curre.position = oriP;
                gamePhase.score = 0;
            }
        }

        private SpriteRenderer GetAimSprite(int inde)
        {
            SpriteRenderer s =null;
            for (int i = 0; i < xuXianPicList.Count; i++)
            {
                if (xuXianPicList[i].GetComponent<PicBookGame_fs_4_ClickInfo>().index == inde)
                {
                    s = xuXianPicList[i];
                    break;
                }
            }

            return s;
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }

    /// <summary>
    /// Drag scene: each paizi item starts 5 units below its authored spot, in shuffled order, and
    /// must be dragged back to that spot.
    /// </summary>
    public class PicBookGame_fs_4_Scene_3 : PicBookGame_fs_4_Base, IPicBookGame_fs_4_Scene
    {
        public PicBookGame_fs_4_GamePhase gamePhase;

        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;


        /// <summary>
        /// Authored paizi positions, used as drop targets.
        /// </summary>
        List<Vector3> _aimPosList = new List<Vector3>();
        /// <summary>
        /// Each paizi item's shuffled start, used to send a missed drop back.
        /// </summary>
        List<Vector3> _landPosList = new List<Vector3>();
        /// <summary>
        /// Lowered positions, used as a draw pool and emptied by the shuffle.
        /// </summary>
        List<Vector3> _tempPosList = new List<Vector3>();

        private bool _canDrag;
        private int _rightNum;
        private string _curreSoundName;

        public void Init()
        {
            Debug.Log("scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].banshen;
                // paiziList needs at least as many entries as picList, since item i is set in this
                // same loop.
                paiziList[i].sprite = resPhase.resList[i].mingzi;
            }
            for (int i = 0; i < paiziList.Count; i++)
            {
                var tempP = paiziList[i].transform.position;
                _aimPosList.Add(tempP);
                // Example: a spot at (2, 1, 0) becomes target (2, 1, 0) and lowered spot (2, -4,
                // 0).
                var temp = new Vector3(tempP.x, tempP.y - 5,tempP.z);
                _tempPosList.Add(temp);
                paiziList[i].transform.position = temp;
                paiziList[i].GetComponent<PicBookGame_fs_4_ClickInfo>().index = i;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                // Draws without replacement: with five items the draws come from 5, 4, 3, 2, then
                // 1 spots. Each item gets a distinct lowered spot, possibly another item's.
                int randomValue = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[randomValue];
                _landPosList.Add(_tempPosList[randomValue]);
                _tempPosList.RemoveAt(randomValue);
            }

            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
           
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag) return;
            if (arg0.target == null) return;
            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null) return;
            var curre = arg0.target;
            var curtP = curre.position;
            int index = curre.GetComponent<PicBookGame_fs_4_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            // An item must be dropped within 0.8 of its own authored spot; a drop near another
            // item's spot counts as a miss.
            if (Vector3.Distance(curtP, _aimPosList[index]) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = _aimPosList[index];
                // Sorting order 2 draws the placed item above sprites with lower orders.
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1, 1, 1), 0.3f);
                };

                curre.GetComponent<Collider>().enabled = false;

                _rightNum++;
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        gamePhase.ChangeScene();

                    }));
                }
                var v = ++gamePhase.score;
                gamePhase.perfectEffect.ShowPerfectEffect(v, false);
            }
            else
            {
                PlaySound("wrong_4");
                // A miss sends the item back to its shuffled lowered spot and resets the streak.
                curre.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }

        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
    }
}
