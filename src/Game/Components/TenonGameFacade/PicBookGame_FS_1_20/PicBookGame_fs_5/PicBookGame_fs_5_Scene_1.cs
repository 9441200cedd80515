/*
 * A click game run as five rounds. Each round takes an unused picture id at random, sends an empty
 * car in and plays that picture's sound. Clicks only count once the prompt audio has finished. A
 * correct click fades the picture, puts it on the car, raises the shared score and drives the car
 * out. The next round starts when the car has gone. A wrong click sets the score to 0 and plays an
 * error animation on the clicked picture. After the fifth car leaves, control goes back to
 * gamePhase.ChangeScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_Scene_1 : PicBookGame_fs_5_Base, IPicBookGame_fs_5_Scene
    {
        public PicBookGame_fs_5_GamePhase gamePhase;
        
        //是否可以点击
        private bool _canClick;
        //完成数量
        private int _rightNum;
        //当前音效名字
        private string _curreSoundName;
        //当前需要上车的图片id
        private int _curreRightId;
        //喇叭动效
        public SkeletonAnimation labaAni;
        //副图集合
        public List<SkeletonAnimation> normalPicList;
        //id集合   用于随机几张图片作为正确答案 （背景图中）
        private List<int> idList = new List<int>() {0,1,2,3,4};
        //车子动效
        public SkeletonAnimation carAni;
        //初始位置坐标
        private List<Vector3> _oriPosList;
        //车子入场坐标
        public Transform inPos;
        //车子出场坐标
        public Transform outPos;
        //当前车子
        private SkeletonAnimation _curreCar;
        //是不是第一次进入场景
        private bool _firstTime = true;

        public void Init()
        {
            OLDLog.Log("scene 1");
            InitSound();

            InitShow();//副图设置sprite  并顺序打乱
        }

        private void InitShow()
        {
            _oriPosList = new List<Vector3>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                // resList must have at least as many entries as normalPicList. The index stored
                // here is the value Click compares against the answer id.
                normalPicList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[i].normalPic;
                normalPicList[i].GetComponent<PicBookGame_fs_5_ClickInfo>().index = i;
                _oriPosList.Add(normalPicList[i].transform.position);
            }
            RefreshId();
        }

        //换图片
        private void RefreshId()
        {
            // The int Random.Range excludes its upper bound. With {0,1,2,3,4} it returns 0 to 4;
            // drawing 2 makes the answer id 2 and leaves {0,1,3,4}.
            int index = UnityEngine.Random.Range(0, idList.Count);
            _curreRightId = idList[index];
            idList.RemoveAt(index);
            _curreSoundName = resPhase.resList[_curreRightId].sound.name;
            // Each round clones the template car, so the template is never moved. Its sprite is
            // cleared so the car arrives empty.
            _curreCar = Instantiate(carAni, transform);
            _curreCar.transform.position = carAni.transform.position;
            _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = null;
            // The car takes 0.5 seconds to arrive, then plays its engine sound without the speaker
            // animation.
            _curreCar.transform.DOMove(inPos.position, 0.5f).onComplete =
                () => { PlaySound("car_5", null, false); };
            // Only the first round waits 2 seconds before the prompt. In both cases clicking is
            // enabled by the callback that fires when the prompt audio ends.
            if (_firstTime)
            {
                _firstTime = false;
                //一开始做个特殊处理
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    PlaySound(_curreSoundName, () => _canClick = true, true);
                }));
            }
            else
            {
                PlaySound(_curreSoundName, () => _canClick = true);
            }
        }
        //换正确答案
        private void RefreshAns()
        {
            for (int i = 0; i < normalPicList.Count; i++)
            {
                normalPicList[i].GetComponent<Collider>().enabled = true;
            }
            List<int> tempList = new List<int>();
            for (int i = 0; i < normalPicList.Count; i++)
            {
                int index = UnityEngine.Random.Range(0, _oriPosList.Count);
                while (tempList.Contains(index))
                {
                    index = UnityEngine.Random.Range(0, _oriPosList.Count);
                }
                tempList.Add(index);
                normalPicList[i].transform.position = _oriPosList[index];
                
            }
        }

        private void InitSound()
        {
            // Registers every resource clip with Foundation. Prompts are later played by clip name
            // through PlayGameAudio.
            List<AudioClip> soundList = new List<AudioClip>();
            for (int i = 0; i < resPhase.resList.Count; i++)
            {
                soundList.Add(resPhase.resList[i].sound);
            }
            
            gamePhase.Foundation.AddAudioClipToList(soundList);
        }

        public void Click(InputData arg0)
        {
            // Ignores clicks while the prompt is still playing and for the whole time a correct
            // answer's car is running.
            if (!_canClick)
            {
                return;
            }
            
            PicBookGame_fs_5_ClickInfo curre = arg0.target.gameObject.GetComponent<PicBookGame_fs_5_ClickInfo>();
            
            // A target flagged isLaba only replays the current prompt and is never judged.
            if (curre.isLaba)
            {
                PlaySound(_curreSoundName, null, true);
                return;
            }

            if (curre.index == _curreRightId)
            {
                PlaySound("right_5", null, false);
                _canClick = false;
                normalPicList[_curreRightId].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                
                // After the 0.5 second fade, the score is incremented before it is shown. The
                // collider is turned off so the faded picture can't be clicked again, and the car
                // gets the picture's sprite.
                StartCoroutine(DoSthWaitSomeTime(0.5f,()=>
                {
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                    normalPicList[_curreRightId].GetComponent<Collider>().enabled = false;
                    _curreCar.GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[_curreRightId].normalPic;
                    
                }));
                // At 3 seconds the car loops "yidong" and drives out over 2 seconds. On arrival it
                // is destroyed and counted. Fewer than five completions starts a new round, and
                // the fifth waits 2 seconds and then changes scene.
                StartCoroutine(DoSthWaitSomeTime(3f, () =>
                {
                    
                    PlaySound("car_move_5", null, false);
                    _curreCar.state.SetAnimation(0, "yidong", true);
                    _curreCar.transform.DOMove(outPos.position, 2).onComplete = () =>
                    {
                        Destroy(_curreCar.gameObject);
                        _rightNum++;
                        if (_rightNum < 5)
                        {
                            RefreshId();
                        }
                        else
                        {
                            OLDLog.Log("结束");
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
                PlaySound("wrong_5", null,false);
                // Any wrong click sets the shared score streak to 0.
                gamePhase.score = 0;
                // The track is cleared first so that "cuowu" restarts even if it is already
                // playing.
                curre.GetComponent<SkeletonAnimation>().state
                    .ClearTrack(0);
                curre.GetComponent<SkeletonAnimation>().state
                    .SetAnimation(0, "cuowu", false);
            }
 
        }

        /// <summary>
        /// When ani is true, the speaker "bofang" animation plays alongside the audio. callBack is
        /// passed through to PlayGameAudio.
        /// </summary>
        public void PlaySound(string s, Action callBack = null, bool ani = true)
        {
            if (ani)
            {
                labaAni.state.SetAnimation(0, "bofang", false);    
            }
            gamePhase.Foundation.PlayGameAudio(s, 1,false,callBack);
        }

        public void Drag(InputData arg0)
        {
            
        }

        public void DragEnd(InputData arg0)
        {
            
        }
    }
}
