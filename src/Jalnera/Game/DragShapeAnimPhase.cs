/*
 * Runs the opening animation of one letter-matching round and builds its answers. It reads the
 * stage config, loads capital and lowercase sprites and the word audio, and gives them at random
 * to two bubble objects. It then tweens the submarine in, opens one or both windows by openWindow,
 * and records in answerList which bubble belongs to which window. Last it moves the camera when a
 * next stage exists, fires the bubbles to their anchors and calls Next(readyParam). On the first
 * round (curCount 1, not simulating) it waits for the resources-loaded notice before starting. The
 * pass phase later reads mistake, light and OpenWindow from here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Jalnera.Game
{
    public class DragShapeAnimPhase : GamePhase
    {
        // 从ksbsp中获取配置
        private string word;
        /// <summary>
        /// Selects the window layout: 0 opens both windows, 1 only the left, 2 only the right. It
        /// also picks the Spine open and stand clip names; any other value plays no clip and
        /// registers no answers.
        /// </summary>
        private int openWindow;
        /// <summary>
        /// Used only when a single window opens: 1 shows the capital in that window and leaves the
        /// lowercase bubble unmatched, 2 does the reverse. Any other value registers nothing for
        /// that layout.
        /// </summary>
        private int capitalSmall;

        [SerializeField] private ShapePairAnswerList answerList;
        [SerializeField] private GameSourceReader_2 gameSourceReader;

        [SerializeField] private SkeletonAnimation submarine_Spine;
        [SerializeField] private Transform submarine_Tf;

        [SerializeField] private Transform submarineInit_anchor;
        [SerializeField] private Transform submarineEnter_anchor;

        [SerializeField] private SpriteRenderer window_L;
        [SerializeField] private SpriteRenderer window_R;

        [SerializeField] private SkeletonAnimation answer_L;
        [SerializeField] private SkeletonAnimation answer_R;

        [SerializeField] private SpriteRenderer window_SpriteL;
        [SerializeField] private SpriteRenderer window_SpriteR;

        [SerializeField] private SpriteRenderer answer_SpriteL;
        [SerializeField] private SpriteRenderer answer_SpriteR;

        [SerializeField] private Transform cam;
        [SerializeField] private Transform camPos;
        [SerializeField] private Transform anchor_L;
        [SerializeField] private Transform anchor_R;

        /// <summary>
        /// Holds the bubble that was registered without a window, or null when both windows open;
        /// the pass phase slides it down 3 units.
        /// </summary>
        public GameObject mistake { get; set; } // 给PassAnim使用的含混字母团

        private ReadyParam readyParam;


        /// <summary>
        /// Saved on the first round only, then restored on later rounds, because Fire tweens the
        /// bubbles away to the anchors.
        /// </summary>
        private Transform answerParent;
        private Vector3 answerPos_L;
        private Vector3 answerPos_R;

        private IReadyGamePhase readyGamePhase;
        public int OpenWindow => openWindow;

        /// <summary>
        /// Hidden by Init; the pass phase switches it on again one second into its sequence.
        /// </summary>
        public GameObject light;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            // param是ActState中enter传进来的参数，此处为ReadyParam
            base.OnPhaseStart(param);
            WaterWaveEffect.Instance.isWaterWave = true;
            // A click that hits nothing starts a point water wave at the screen position.
            Singletons<MouseInputer>.Instance.onClickNoneDown += arg0 =>
            {
                WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition, null, WaterWaveType.Point);
            };
            readyGamePhase = Foundation.GetReadyGamePhase();
            // Clears answers left from an earlier round before AppearAnswer adds new ones.
            answerList.DeleteAll();

            curSprite_C = null;
            curSprite_S = null;
            mistake = null; // 含混字母团

            pairList.Clear(false);
            readyParam = param as ReadyParam;

            // Only the first round waits for the load notice; the matching else-path at the
            // condition below starts later rounds at once.
            if (readyParam.curCount == 1 && !Foundation.curClientConfig.isSimulateWord)
            {
                // 其他环节的游戏在每次游戏开始添加监听，本环节只在初次游戏第一关的开始添加监听
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }


            // GetConfig also overwrites GameStageID with the next stage, so it must run with the
            // current ID before anything else reads it. Calling it twice would skip a stage.
            GetConfig(readyGamePhase.GameStageID);

            // Needs word, which GetConfig has just set.
            GetSprite();


            // Exact complement of the registration check above, so exactly one path runs Init and
            // SubmarineEnter.
            if (readyParam.curCount != 1 || Foundation.curClientConfig.isSimulateWord)
            {
                // 重玩游戏时，直接显示当前游戏的内容
                Init();
                submarine_Tf.position = submarineInit_anchor.position;
                SubmarineEnter();
            }
        }

        /// <summary>
        /// 从ksbsp中获取配置
        /// </summary>
        /// <remarks>
        /// GetconfValueByName(classify = 游戏类型，id = 游戏阶段，name = 数据名称)
        /// </remarks>
        /// <param name="_stageId"></param>
        private void GetConfig(string _stageId)
        {
            // The round's word is the first key of the played-word list.
            word = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            openWindow = Foundation.GetConfValueByName("en_game_2", _stageId, "open_window").AsInt;
            capitalSmall = Foundation.GetConfValueByName("en_game_2", _stageId, "capital_small").AsInt;
            // A value of -1 means there is no next stage; MoveCamera and the pass phase branch on
            // it.
            readyGamePhase.StageNext = Foundation.GetConfValueByName("en_game_2", _stageId, "next").AsInt;
            readyGamePhase.GameStageID = readyGamePhase.StageNext.ToString();
        }

        private void Init()
        {
            light.SetActive(false);
            answer_L.gameObject.SetActive(true);
            answer_R.gameObject.SetActive(true);
            // On the first round the bubbles are still in place, so their parent and local
            // positions are recorded. Later rounds put them back there.
            if (readyParam.curCount == 1)
            {
                answerParent = answer_L.transform.parent;
                answerPos_L = answer_L.transform.localPosition;
                answerPos_R = answer_R.transform.localPosition;
            }
            else
            {
                answer_L.transform.parent = this.answerParent;
                answer_R.transform.parent = this.answerParent;
                answer_L.transform.localPosition = this.answerPos_L;
                answer_R.transform.localPosition = this.answerPos_R;
            }

            // Random.Range(0, 10) returns 0 to 9, so this branch runs 5 times in 10. In both
            // branches key 1 gets the bubble showing the capital and key 2 the lowercase one.
            if (Random.Range(0, 10) < 5)
            {
                answer_SpriteL.sprite = curSprite_C;
                answer_SpriteR.sprite = curSprite_S;

                pairList.Put(1, answer_L.gameObject);
                pairList.Put(2, answer_R.gameObject);
            }
            else
            {
                answer_SpriteR.sprite = curSprite_C;
                answer_SpriteL.sprite = curSprite_S;

                pairList.Put(2, answer_L.gameObject);
                pairList.Put(1, answer_R.gameObject);
            }

            answer_SpriteL.gameObject.SetActive(true);
            answer_SpriteR.gameObject.SetActive(true);

            // The bubbles start invisible and grow to 0.5 scale while Fire moves them.
            answer_L.transform.localScale = Vector3.zero;
            answer_R.transform.localScale = Vector3.zero;
            answer_L.state.SetAnimation(0, "paopao22-daiji", true);
            answer_R.state.SetAnimation(0, "paopao22-daiji", true);

            // The window letters start at 0.2 alpha; the pass phase's WindowSprite fades them to
            // 1.
            window_SpriteL.DOFade(0.2f, 0.1f);
            window_SpriteR.DOFade(0.2f, 0.1f);
        }


        private void GetSprite()
        {
            // Without a reader, the sprites stay null and no audio is set.
            if (gameSourceReader != null)
            {
                // The reader is initialised with the word only on the first round. Later rounds
                // reuse its loaded capital, lowercase and clip.
                if (readyParam.curCount == 1)
                {
                    gameSourceReader.WordID = word;
                    gameSourceReader.Init();
                }

                curSprite_C = gameSourceReader.Capital;
                curSprite_S = gameSourceReader.Lowercase;

                curAudio = gameSourceReader.AudioClips; // 音频
                // Registers the word clip with Foundation so PlayCurAudio can play it by name.
                Foundation.AddAudioClipToList(curAudio);
            }
        }


        /// <summary>
        /// Unregisters itself first, so the load notice starts the round only once.
        /// </summary>
        private void GameStart(ref INotice param)
        {
            // 游戏开始
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);

            Init();
            submarine_Tf.position = submarineInit_anchor.position;
            SubmarineEnter();
        }

        private void SubmarineEnter()
        {
            submarine_Spine.state.SetAnimation(0, "stand", true);

            // Takes 3 seconds with OutExpo easing and then opens the windows. The engine loop
            // started below is stopped in SubmarineOpenWindow.
            submarine_Tf.DOMove(submarineEnter_anchor.position, 3)
                .OnComplete(SubmarineOpenWindow).SetEase(Ease.OutExpo);
            StartCoroutine(PlayEffectAudio());
            // 船开启声音
            Foundation.PlayGameAudio("game_01_boat_engine", 0, callback: null, loop: true);
        }

        IEnumerator PlayEffectAudio()
        {
            yield return new WaitForSeconds(0.5f);
            // 船内水流声音
            Foundation.PlayGameAudio("game_01_boat_engine_water");
        }

        private void SubmarineOpenWindow()
        {
            Foundation.StopGameAudio("game_01_boat_engine");
            switch (openWindow)
            {
                case 0:
                    submarine_Spine.state.SetAnimation(0, "kaichuang", false);
                    break;
                case 1:
                    submarine_Spine.state.SetAnimation(0, "kaichuang2", false);
                    break;
                case 2:
                    submarine_Spine.state.SetAnimation(0, "kaichuang3", false);
                    break;
            }

            // 开窗声音
            Foundation.PlayGameAudio("game_01_boat_engine_open_gate");

            // The open clip does not loop, so Complete fires when it ends. SubmarineStand removes
            // itself at once so later completions don't switch the stand clip again.
            submarine_Spine.state.Complete += SubmarineStand;
            // The answers appear alongside the open animation rather than after it.
            StartCoroutine(AppearAnswer());
        }

        private void SubmarineStand(TrackEntry trackEntry)
        {
            submarine_Spine.state.Complete -= SubmarineStand;
            switch (openWindow)
            {
                case 0:
                    submarine_Spine.state.SetAnimation(0, "stand2", true);
                    break;
                case 1:
                    submarine_Spine.state.SetAnimation(0, "stand4", true);
                    break;
                case 2:
                    submarine_Spine.state.SetAnimation(0, "stand3", true);
                    break;
            }
        }

        private IEnumerator AppearAnswer()
        {
            // Waits 2.4 s so the windows scale in after the submarine has opened.
            yield return new WaitForSeconds(2.4f);
            switch (openWindow)
            {
                case 0:
                    // This is a second coin flip, separate from Init. Each window is passed the
                    // bubble whose sprite it shows. For example, if the left window shows
                    // lowercase, it gets pairList[2] under code 1, and the right window gets the
                    // capital bubble pairList[1] under code 2.
                    if (Random.Range(0, 10) < 5)
                    {
                        window_SpriteL.sprite = curSprite_C;
                        window_SpriteR.sprite = curSprite_S;
                        answerList.AddAnswer("windows_L", pairList[1], window_L.gameObject, 1);
                        answerList.AddAnswer("windows_R", pairList[2], window_R.gameObject, 2);
                    }
                    else
                    {
                        window_SpriteR.sprite = curSprite_C;
                        window_SpriteL.sprite = curSprite_S;
                        answerList.AddAnswer("windows_L", pairList[2], window_L.gameObject, 1);
                        answerList.AddAnswer("windows_R", pairList[1], window_R.gameObject, 2);
                    }

                    window_L.transform.DOScale(1, 0.4f);
                    // Both tweens last 0.4 s; only the right one calls MoveCamera, so it runs
                    // once.
                    window_R.transform.DOScale(1, 0.4f).OnComplete(MoveCamera);
                    break;
                case 1:
                    if (capitalSmall == 1)
                    {
                        window_SpriteL.sprite = curSprite_C;
                        answerList.AddAnswer("windows_L", pairList[1], window_L.gameObject, 1);
                        // Registers the lowercase bubble as a draggable answer with no target. Its
                        // code 2 matches no window, so it can never be paired.
                        answerList.AddAnswer("windows_R", pairList[2], 2, false);
                        mistake = pairList[2];
                    }
                    else if (capitalSmall == 2)
                    {
                        window_SpriteL.sprite = curSprite_S;
                        answerList.AddAnswer("windows_L", pairList[2], window_L.gameObject, 1);
                        // Same as above with the roles swapped: the capital bubble is the one
                        // without a window.
                        answerList.AddAnswer("windows_R", pairList[1], 2, false);
                        mistake = pairList[1];
                    }

                    window_L.transform.DOScale(1, 0.4f).OnComplete(MoveCamera);
                    break;
                case 2:
                    if (capitalSmall == 1)
                    {
                        window_SpriteR.sprite = curSprite_C;
                        // Right-window layout: the same scheme as the left-window case, mirrored.
                        answerList.AddAnswer("windows_R", pairList[1], window_R.gameObject, 1);
                        answerList.AddAnswer("windows_L", pairList[2], 2, false);
                        mistake = pairList[2];
                    }
                    else if (capitalSmall == 2)
                    {
                        window_SpriteR.sprite = curSprite_S;
                        answerList.AddAnswer("windows_R", pairList[2], window_R.gameObject, 1);
                        answerList.AddAnswer("windows_L", pairList[1], 2, false);
                        mistake = pairList[1];
                    }

                    window_R.transform.DOScale(1, 0.4f).OnComplete(MoveCamera);
                    break;
            }

            // 点击声音
            Foundation.PlayGameAudio("game_01_click");
        }

        private void FireBubble()
        {
            StartCoroutine(Fire());
        }

        private IEnumerator Fire()
        {
            // 发射声音
            Foundation.PlayGameAudio("game_01_ball_up");
            // Both bubbles move for 1.5 s and scale to 0.5 in 1 s. Only the right bubble's move
            // ends the phase, via InitAnimEnd.
            answer_L.transform.DOMove(anchor_L.position, 1.5f);
            answer_L.transform.DOScale(0.5f, 1f);
            answer_R.transform.DOMove(anchor_R.position, 1.5f).OnComplete(InitAnimEnd);
            answer_R.transform.DOScale(0.5f, 1f);
            yield return new WaitForSeconds(0f);
        }

        private void MoveCamera()
        {
            // The camera moves only when another stage follows; otherwise the bubbles fire
            // straight away.
            if (readyGamePhase.StageNext != -1)
            {
                cam.DOMove(camPos.position, 1f).OnComplete(FireBubble);
            }
            else
            {
                FireBubble();
            }
        }

        private AudioClip curAudio;

        /// <summary>
        /// With no clip loaded, nothing plays and action is never invoked.
        /// </summary>
        public void PlayCurAudio(Action action)
        {
            if (curAudio != null)
            {
                Foundation.PlayGameAudio(curAudio.name, callback: action);
            }
        }

        public void PlayCurAudio()
        {
            PlayCurAudio(null);
        }

        /// <summary>
        /// Hands the same ReadyParam on to the next phase.
        /// </summary>
        private void InitAnimEnd()
        {
            Next(this.readyParam);
        }

        private Sprite curSprite_C;
        private Sprite curSprite_S;

        /// <summary>
        /// Key 1 is the capital bubble and key 2 the lowercase bubble, as set in Init; AppearAnswer
        /// reads them by these keys.
        /// </summary>
        private KeyValueList<int, GameObject> pairList = new KeyValueList<int, GameObject>();
    }
}
