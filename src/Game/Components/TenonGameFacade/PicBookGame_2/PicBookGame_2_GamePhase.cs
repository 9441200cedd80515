/*
 * Runs a bubble-popping round: pictures loaded by the resource phase rise in bubbles, and the
 * player clicks those showing the current target picture. NOTICE_VIDEO_GAME_NEXT notices drive
 * progress: the first starts a countdown that then starts spawning, each later one moves the
 * target to the next picture, and the one after the last picture stops spawning and clicks and
 * shows the results. Update polls the MouseInputer every frame, and bubbles cycle through the
 * object pool under key 2342.
 */
using Jalnera.Game;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System;
using DG.Tweening;

namespace Game.Components.TenonGameFacade.PicBookGame_2
{
    public class PicBookGame_2_GamePhase : GamePhase
    {
        public LayerMask layerMask;

        private MouseInputer _mouseInputer;

        public PicBookGame_2_ResPhase resPhase;

        public Transform paoPaoListParent;
        public Transform pointListParent;
        public GameObject pao;
        public TextMesh scoreText;

        public List<Sprite> timePicList;
        public SpriteRenderer timePic;

        public Material bubbleMaterial;
        public Material sahuaMaterial;
        public SkeletonAnimation resultAni;
        public SkeletonAnimation huaAni;

        private List<Transform> _pointList;
        private List<Sprite> _picList;
        private int _score = 0;
        private bool _canClick = true;
        private Vector3 _paopaoPicScale;
        /// <summary>
        /// Index in _picList of the target picture; a click scores only when the bubble's
        /// bubbleIndex equals it.
        /// </summary>
        private int _picIndex = 0;
        /// <summary>
        /// Keeps CreatPaoWaitTime looping; FirstStep sets it and it is cleared once the last
        /// picture is passed.
        /// </summary>
        private bool _startCreat = false;

        private int _index = -1;
        private int _stepIndex = 0;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("绘本游戏 2 开始啦！");
            _mouseInputer = Singletons<MouseInputer>.Instance;
            _mouseInputer.Init(true, 5, layerMask);
            _mouseInputer.IsNullStart = true;
            _mouseInputer.onClickObjDown += OnClicked;

            // Shares the list the resource reader fills before it calls resPhase.Next(); pictures
            // are matched by their index in it.
            _picList = resPhase.picList;
            SetPaoPaoPicScale();
            InitPointList();
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
        }

        private void SetPaoPaoPicScale()
        {
            string mName = "picbook_conf_paopao";
            string extraface = resPhase.picBookId.ToString();
            float scale = Foundation.GetConfValueByName(mName, extraface, "scale").AsFloat;
            // A scale within 0.01 of zero, such as 0, falls back to 0.5.
            if (Math.Abs(scale) < 0.01f)
            {
                Debug.Log("读取快速游戏图片缩放字段失败，默认值 0.5");
                scale = 0.5f;
            }
            _paopaoPicScale = new Vector3(scale, scale, 1);
        }

        private void InitPointList()
        {
            _pointList = new List<Transform>();
            for (int i = 0; i < pointListParent.childCount; i++)
            {
                _pointList.Add(pointListParent.GetChild(i));
            }
        }

        private void OnClicked(InputData arg0)
        {
            if (!_canClick) return;
            GameObject go = arg0.target.gameObject;
            PicBookGame_2_ClickInfo info = go.GetComponent<PicBookGame_2_ClickInfo>();
            // Correct bubble: the score rises, the bubble plays its pop animation and its picture
            // fades out over 0.3 seconds.
            if (info.bubbleIndex == _picIndex)
            {
                PlaySound("ts2rihgt");
                _score++;
                scoreText.text = _score.ToString();
                go.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                go.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "baozha", false);
                var sr = go.transform.GetComponentInChildren<SpriteRenderer>();
                sr.DOFade(0, 0.3f);
                // Disabling the collider stops the same bubble from scoring twice; CreatPaoPao
                // turns it back on when the bubble is reused.
                go.GetComponent<Collider>().enabled = false;
            }
            else
            {
                // Wrong bubble: the score stays, the error animation plays once before the stand
                // loop resumes, and the collider is disabled too, so a bubble takes one click per
                // trip.
                PlaySound("ts2wrong");
                go.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete += (entry) =>
                  {
                      go.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
                  };
                go.GetComponent<Collider>().enabled = false;
            }
        }

        /// <summary>
        /// Reuses a pooled bubble, so state changed by clicks is reset here: stand animation, full
        /// opacity, picture scale and collider.
        /// </summary>
        private void CreatPaoPao()
        {
            GameObject paoPao = Singletons<GameObjectPoolManager>.Instance.FromPool(2342, ref pao, null, true);
            paoPao.transform.parent = paoPaoListParent;
            paoPao.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            var sr = paoPao.transform.GetComponentInChildren<SpriteRenderer>();
            sr.DOFade(1, 0);
            sr.transform.localScale = _paopaoPicScale;
            InitBubbleShow(paoPao);

            paoPao.GetComponent<Collider>().enabled = true;
            Vector3 startPos = GetStartPos();
            paoPao.transform.position = startPos;
            float time = UnityEngine.Random.Range(6.5f, 7.5f);
            // Rises to world y 10 at constant speed over 6.5 to 7.5 seconds, so bubbles drift
            // apart, then returns to the pool whether popped or not.
            Tweener tween = paoPao.transform.DOMoveY(10f, time).SetEase(Ease.Linear);
            tween.onComplete += () =>
            {
                Singletons<GameObjectPoolManager>.Instance.ToPool(2342, paoPao, null, false);
            };
        }

        /// <summary>
        /// A coin flip shows either the target or a neighbouring picture. Example with 5 pictures:
        /// at target 2 the distractor is picture 3; at target 4, the last, it is picture 3.
        /// </summary>
        private void InitBubbleShow(GameObject bubble)
        {
            var sr = bubble.transform.GetComponentInChildren<SpriteRenderer>();
            if (sr.material == null)
            {
                sr.material = bubbleMaterial;
            }
            var info = bubble.GetComponent<PicBookGame_2_ClickInfo>();
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                if (_picIndex <= _picList.Count - 1)
                {
                    sr.sprite = _picList[_picIndex];
                    info.bubbleIndex = _picIndex;
                    return;
                }
            }
            else
            {
                if (_picIndex <= _picList.Count - 2)
                {
                    sr.sprite = _picList[_picIndex + 1];
                    info.bubbleIndex = _picIndex + 1;
                    return;
                }
                sr.sprite = _picList[_picIndex - 1];
                info.bubbleIndex = _picIndex - 1;
            }
        }

        /// <summary>
        /// Spawns one bubble at once, then one per interval; clearing the flag stops it after the
        /// current wait.
        /// </summary>
        private IEnumerator CreatPaoWaitTime(float time)
        {
            while (_startCreat)
            {
                CreatPaoPao();
                yield return new WaitForSeconds(time);
            }
        }

        private Vector3 GetStartPos()
        {
            // Round robin from _index -1: with 3 points, bubbles start at points 0, 1, 2, 0 and so
            // on.
            _index++;
            if (_index > _pointList.Count - 1)
            {
                _index = 0;
            }
            return _pointList[_index].position;

        }

        private void NextStep(ref Jalnera.Framework.Interfaces.INotice param)
        {
            _stepIndex++;
            Debug.Log("step" + _stepIndex);
            switch (_stepIndex)
            {
                case 1:
                    StartCoroutine(ShowTime());
                    PlaySound("time3");
                    break;
                default:
                    ChangePic();
                    break;
            }
        }

        /// <summary>
        /// Advances the target until the last picture, and the notice after that ends the game.
        /// Example with 3 pictures: notices 2 and 3 move the target to 1 and 2, and notice 4 ends
        /// it.
        /// </summary>
        private void ChangePic()
        {
            Debug.Log("_____" + (_picList.Count - 1).ToString());
            if (_picIndex < _picList.Count - 1)
            {
                _picIndex++;
            }
            else
            {
                // Unregistering here makes later notices do nothing; spawning and clicks stop, and
                // the result appears 2 seconds later.
                Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
                _startCreat = false;
                Debug.Log("游戏结束！");
                Foundation.StopBGM();
                _canClick = false;
                StartCoroutine(DoSthWaitSomeTime(2f, ShowResultPage));
            }
        }

        private void ShowResultPage()
        {
            PlaySound("end2");
            resultAni.state.SetAnimation(0, "jiesuan", false);
            huaAni.state.SetAnimation(0, "animation", false);
        }

        private void Update()
        {
            _mouseInputer?.CheckInteracting();

            // The J key runs the same step as a notice; NextStep never reads its parameter, so a
            // default value is enough.
            if (Input.GetKeyDown(KeyCode.J))
            {
                INotice noticeSignal = default;
                NextStep(ref noticeSignal);
            }
        }

        /// <summary>
        /// Shows each countdown sprite in turn: it slides down to y -3 while fading out over 0.3
        /// seconds, the next sprite is swapped in, and the picture snaps back to y 0, opaque. The
        /// last sprite leaves the same way, and spawning begins 1 second later.
        /// </summary>
        private IEnumerator ShowTime()
        {
            timePic.sprite = timePicList[0];
            timePic.gameObject.SetActive(true);
            while (timePicList.Count > 1)
            {
                yield return new WaitForSeconds(0.5f);
                timePic.transform.DOMoveY(-3, 0.3f).SetEase(Ease.Linear);
                timePic.DOFade(0, 0.3f).SetEase(Ease.Linear).onComplete += () =>
                {
                    // This removal, 0.3 seconds in, finishes before the 0.5 second wait ends, so
                    // the loop check sees the shorter list; afterwards timePicList keeps only its
                    // last sprite.
                    timePicList.RemoveAt(0);
                    timePic.sprite = timePicList[0];
                };
                yield return new WaitForSeconds(0.5f);
                timePic.transform.DOMoveY(0, 0f);
                timePic.DOFade(1, 0);
            }
            yield return new WaitForSeconds(1f);
            timePic.transform.DOMoveY(-3, 0.3f).SetEase(Ease.Linear);
            timePic.DOFade(0, 0.3f).SetEase(Ease.Linear).onComplete += () =>
            {
                timePic.gameObject.SetActive(false);
            };
            yield return new WaitForSeconds(1f);
            FirstStep();
        }
        private void FirstStep()
        {
            _startCreat = true;
            StartCoroutine(CreatPaoWaitTime(0.5f));
        }
        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        public void PlaySound(string wordSoundName)
        {
            SoundNotice soundNotice = Pooling<SoundNotice>.From();
            soundNotice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(soundNotice);
        }

        private void OnDestroy()
        {
            // Clears the bubble pool key and drops the notice handler, which ChangePic may already
            // have removed.
            Singletons<GameObjectPoolManager>.Instance.CleanPool(2342);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            _mouseInputer = null;
            resPhase = default;
            paoPaoListParent = default;
            pointListParent = default;
            _pointList = default;
            _picList = default;
            pao = default;
            scoreText = default;
            _score = 0;
            timePicList = default;
            timePic = default;
            _canClick = true;
            _paopaoPicScale = Vector3.zero;
            huaAni = default;
            resultAni = default;
        }
    }
}
