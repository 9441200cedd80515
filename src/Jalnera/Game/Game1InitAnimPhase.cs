/*
 * Runs the opening of game one. On start it turns on water ripples for clicks that hit nothing,
 * and copies the letter sprites and the slow and quick pronunciation clips from the config phase's
 * resource reader. BubbleInit then raises the split bubble into view and places the left and right
 * bubbles on their mounts. When the rise tween ends, the split animation plays and its Complete
 * handler switches to a looping idle. Meanwhile PlayHintAudio plays the slow pronunciation and
 * then calls InitEnd, which disables the right mount's collider, may show the newbie hand on the
 * left mount and advances the phase. Game1PickPhase later calls PlayCorrectAudio and SetWaitTime,
 * both of which read the quick clip.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏一的开场白
    /// </summary>
    public class Game1InitAnimPhase : GamePhase
    {
        /// <summary>
        /// Public so Game1PickPhase can change its Spine animation and hide it; here it is moved to
        /// bubble_initPos, raised into view and split.
        /// </summary>
        [SerializeField]
        public SkeletonAnimation bubble_Split;
        [SerializeField]
        private Transform bubble_initPos;
        /// <summary>
        /// Left and right bubbles; BubbleInit reparents each to its mount, zeroes its local
        /// position and applies the same fixed rotation.
        /// </summary>
        [SerializeField]
        private SkeletonAnimation bubble_State_1;
        [SerializeField]
        private SkeletonAnimation bubble_State_2;

        /// <summary>
        /// 左侧bubble动画挂点
        /// </summary>
        [SerializeField]
        private Transform init_1;
        /// <summary>
        /// 右侧bubble动画挂点
        /// </summary>
        [SerializeField]
        private Transform init_2;
        /// <summary>
        /// 左侧泡泡目标点
        /// </summary>
        [SerializeField]
        private Transform anchor_1;
        /// <summary>
        /// 右侧侧泡泡目标点
        /// </summary>
        [SerializeField]
        private Transform anchor_2;
        /// <summary>
        /// 移动泡泡接受的动画曲线
        /// </summary>
        [SerializeField]
        private AnimationCurve animationCurve;
        /// <summary>
        /// 经常显示的大写字母
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_Capital;
        /// <summary>
        /// 慢速显示的小写字母
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_Lowercase;

        /// <summary>
        /// 慢速发音
        /// </summary>
        private AudioClip m_PronunciationSlow;

        /// <summary>
        /// 快速发音
        /// </summary>
        private AudioClip m_PronunciationQuick;

        /// <summary>
        /// 选择泡泡流程的配置阶段
        /// </summary>
        private PickBubbleConfigPhase pickBubbleConfigPhase;

        /// <summary>
        /// 游戏一的资源
        /// </summary>
        private GameSourceReader_1 game_1_Sources;

        /// <summary>
        /// 新人手势
        /// </summary>
        public SkeletonAnimation newbieHand;

        /// <summary>
        /// Character driven by the SmallOEnter chain: it swims to smallOAnchor, plays two hint
        /// animations, each followed by the slow pronunciation, and then leaves.
        /// </summary>
        [SerializeField]
        SkeletonAnimation smallO;
        [SerializeField]
        Transform smallOAnchor;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);

            // Turns the ripple effect on for this phase; the click handler below starts the
            // individual ripples.
            WaterWaveEffect.Instance.isWaterWave = true;

            Jalnera.Framework.Cores.Interacters.MouseInputer inputer = Singletons<Jalnera.Framework.Cores.Interacters.MouseInputer>.Instance;
            // Each click that hits nothing starts a ripple at that click's screen position.
            inputer.onClickNoneDown += (arg0) =>
            {
                WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition);
            };


            // BubbleInit switches the hand off again within this same call; it next appears
            // through InitHand.
            this.newbieHand.gameObject.SetActive(true);

            // The config phase has already called SetRes, so its reader was initialised with the
            // current word before these fields are copied.
            pickBubbleConfigPhase = Foundation.GetGamePhase<PickBubbleConfigPhase>();
            game_1_Sources = pickBubbleConfigPhase.Game1Res;
            // Clips are queued only when the slow clip exists; PlayCorrectAudio
            // reads the quick clip's name without a null check.
            if(game_1_Sources != null)
            {
                m_Capital.sprite = game_1_Sources.Capital;
                m_Lowercase.sprite = game_1_Sources.Lowercase;
                m_PronunciationSlow = game_1_Sources.AudioClipSlow;
                m_PronunciationQuick = game_1_Sources.AudioClipQuick;
                if(m_PronunciationSlow != null)
                {
                    Foundation.AddAudioClipToList(m_PronunciationSlow);
                    Foundation.AddAudioClipToList(m_PronunciationQuick);
                }
            }

            BubbleInit();
        }

        /// <summary>
        /// 泡泡的消失、出现、开场引导
        /// </summary>
        void BubbleInit()
        {
            this.newbieHand.gameObject.SetActive(false);
            Foundation.PlayGameAudio("game_04_ball_show2");
            this.bubble_Split.transform.position = bubble_initPos.position;
            // From() makes the tween start at local Y -8 and rise over one second to the position
            // just set; when it ends, SplitStart begins the split animation.
            bubble_Split.transform.DOLocalMoveY(-8, 1).From().OnComplete(SplitStart);
            bubble_Split.gameObject.SetActive(true);

            //左边泡泡的初始化
            this.bubble_State_1.transform.parent = init_1;
            this.bubble_State_1.transform.localPosition = Vector3.zero;
            // 为了解决泡泡的高粗程度（在3：41以及3：81的情况）会出现旋转差异，目前同意的修改为旋转后接受
            this.bubble_State_1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -50));

            //右边泡泡的初始化
            this.bubble_State_2.transform.parent = init_2;
            this.bubble_State_2.transform.localPosition = Vector3.zero;
            this.bubble_State_2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -50));

            // Runs alongside the rise tween rather than after it, so the hint audio and InitEnd do
            // not wait for the split to finish.
            StartCoroutine(PlayHintAudio());
        }

        /// <summary>
        /// 开始泡泡 分离动画
        /// </summary>
        void SplitStart()
        {
            StartCoroutine(Split());
        }

        /// <summary>
        /// 泡泡分离 的展示
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator Split()
        {

            Foundation.PlayGameAudio("game_04_ball_separate2");
            bubble_Split.state.SetAnimation(0, "paopao-fenlie", false);
            // Spine raises Complete every time a track entry finishes, including each pass of a
            // loop; SplitEnd removes itself on the first call, so the idle loop is applied only
            // once.
            bubble_Split.state.Complete += SplitEnd;
            // Nothing follows the 0.6 second wait, so it only delays the end of the coroutine.
            yield return new WaitForSeconds(0.6f);
        }
        /// <summary>
        /// 泡泡分离结束
        /// </summary>
        /// <param name="trackEntry"></param>
        void SplitEnd(Spine.TrackEntry trackEntry)
        {
            bubble_Split.state.Complete -= SplitEnd;
            bubble_Split.state.SetAnimation(0, "paopao-fenliehoudaiji", true);
        }

        /// <summary>
        /// 成功的正确音效
        /// </summary>
        public void PlayCorrectAudio(System.Action action = null)
        {
            // The quick clip's name is the key passed to PlayGameAudio, and action is passed
            // through as the completion callback; Game1PickPhase uses that callback to reopen
            // input.
            Foundation.PlayGameAudio(m_PronunciationQuick.name, 0, false, action);
        }

        public void SetWaitTime()
        {
            PickShapePassPhase passPhase = Foundation.GetGamePhase<PickShapePassPhase>();
            if (passPhase != null)
            {
                // AudioClip.length is measured in seconds, so the pass phase waits exactly as long
                // as the quick pronunciation lasts.
                passPhase.waitNextTime = m_PronunciationQuick.length;
            }
        }
        
        /// <summary>
        /// 开始播放引导音
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator PlayHintAudio()
        {
            // A zero-second wait still yields, so the checks below run on a later frame, after
            // BubbleInit has returned.
            yield return new WaitForSeconds(0);
            if (this.m_PronunciationSlow == null)
            {
                // Without a slow clip, the intro ends at once instead of waiting for audio.
                InitEnd();
                yield break;
            }
            // InitEnd is the completion callback, so the pick step starts only after the slow
            // pronunciation has finished.
            Foundation.PlayGameAudio(this.m_PronunciationSlow.name, 0, false, InitEnd);
        }
        
        /// <summary>
        /// 传送进入地图
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator SmallOEnter()
        {
            yield return new WaitForSeconds(0.2f);
                smallO.state.SetAnimation(0, "1_danduyou", true);
            // Moves smallO over two seconds to the anchor's world position, then SmallOHint starts
            // the first hint.
            smallO.transform.DOMove(smallOAnchor.position, 2).OnComplete(SmallOHint);
        }
        /// <summary>
        /// 小o引导一次声音
        /// </summary>
        void SmallOHint()
        {
            smallO.state.SetAnimation(0, "2_youdaotingxiashoupai2", false);
            // HintOneAnimComplete switches to a looping idle once this one-shot animation
            // finishes. Separately, the slow pronunciation plays after one second and its end
            // leads to the second hint.
            smallO.state.Complete += HintOneAnimComplete;
        StartCoroutine(DelayPlayAudio(1, m_PronunciationSlow.name,SmallOHintTwo));
        }
        /// <summary>
        /// 小o引导第二次
        /// </summary>
        void SmallOHintTwo()
        {
            StartCoroutine(WaitPlayTwo());
        }
        /// <summary>
        /// 播放第二次时候要等待
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator WaitPlayTwo()
        {
            yield return new WaitForSeconds(1);
            smallO.state.SetAnimation(0, "4_mopaopao", false);
            smallO.state.Complete += HintOneAnimComplete_2;
            // Follows the same pattern as the first hint: the one-shot animation settles into its
            // own idle loop, and SmallOExit runs once the audio ends.
            StartCoroutine(DelayPlayAudio(1, m_PronunciationSlow.name,SmallOExit));
        }
        /// <summary>
        /// 小O离开
        /// </summary>
        void SmallOExit()
        {
            smallO.state.SetAnimation(0, "1_danduyou", true);
            // DOLocalMove targets (2, 5, 0) in the parent's space; InitEnd follows, so this chain
            // also ends by starting the pick step.
            smallO.transform.DOLocalMove(new Vector3(2, 5, 0), 2).OnComplete(InitEnd);
        }
        /// <summary>
        /// Each Complete handler removes itself before switching to a looping idle, so the repeated
        /// Complete events of that loop do not apply it again.
        /// </summary>
        void HintOneAnimComplete(Spine.TrackEntry trackEntry)
        {
            smallO.state.Complete -= HintOneAnimComplete;
        smallO.state.SetAnimation(0, "3_youdaotingxiadaiji", true);
        }
        void HintOneAnimComplete_2(Spine.TrackEntry trackEntry)
        {
            smallO.state.Complete -= HintOneAnimComplete_2;
        smallO.state.SetAnimation(0, "5_youdaotingxiadaiji2", true);
            
        }

        /// <summary>
        /// 延迟播放音效
        /// </summary>
        /// <param name="delayTime"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        System.Collections.IEnumerator DelayPlayAudio(float delayTime,string audioName, System.Action action)
        {
            yield return new WaitForSeconds(delayTime);
            Foundation.PlayGameAudio(audioName, 0, false, action);
        }
        
        /// <summary>
        /// 开场引导结束，开始选择题目正确答案
        /// </summary>
        void InitEnd()
        {
            // The right mount's collider is turned off, then the hand is pointed at the left mount
            // and Next moves to the following phase.
            init_2.GetComponent<Collider>().enabled = false;
            InitHand(1);
            Next(null, null);
        }

        /// <summary>
        /// 展示新人手，展示出来
        /// </summary>
        public void InitHand(int index)
        {
            // If the missions proxy exists, a GroupID that parses to more than 1, or that fails to
            // parse, returns early and leaves the hand as it is. For example, "1" shows the hand,
            // while "2" or "abc" do not. With no proxy, the hand is always shown.
            ProxyEnMissions proxyMission = Foundation.GetProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            if(proxyMission != null)
            {
                int gid = 0;
                if (int.TryParse(proxyMission.GroupID, out gid))
                {
                    if(gid > 1)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // An index of 1 or 2 selects the left or right mount; any other index keeps the hand's
            // current position but still activates it.
            if (index == 1)
            {
                this.newbieHand.transform.position = init_1.position;
            }
            else if (index == 2)
            {
                this.newbieHand.transform.position = init_2.position;
            }
            this.newbieHand.gameObject.SetActive(true);
        }

        /// <summary>
        /// Drops the serialized and cached references held by this phase when it is destroyed.
        /// </summary>
        void OnDestroy()
        {
            this.bubble_Split = null;
            this.bubble_initPos = null;
            this.bubble_State_1 = null;
            this.bubble_State_2 = null;
            this.init_1 = null;
            this.init_2 = null;
            this.anchor_1 = null;
            this.anchor_2 = null;
            this.animationCurve = null;

            this.m_Capital = null;
            this.m_Lowercase = null;
            this.m_PronunciationSlow = null;
            this.m_PronunciationQuick = null;

            pickBubbleConfigPhase = null;
            game_1_Sources = null;
            this.newbieHand = null;
        }
    }
}
