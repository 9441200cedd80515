/*
 * Runs the end-of-game results screen. OnOpen reads a GameSettlementUIArg and hides the game UI.
 * SetAnim picks a celebration animation and its looping clip, and two coroutines then reveal the
 * rating label and the earned stars. The flags isStarEnd, isAudioPlayed and isGetNextStep are
 * shared, and whichever event completes the set calls NextButtonShow. Setting IsAudioPlayed to
 * true shows the button directly, as PlanB's timer does. A next click runs the caller's callback,
 * sends NOTICE_GAME_NORMAL_NEXT, then closes and resets the widget for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Applications.UI;
namespace Jalnera.Game
{
    public class GameSettlement : UIWidget
    {

        /// <summary>
        /// Root shown for lesson types 1 and 4, and for lesson type 2 when gameType is 1.
        /// </summary>
        public GameObject normal;
        /// <summary>
        /// Shown only for lesson type 3.
        /// </summary>
        public GameObject picturebook;
        /// <summary>
        /// Shown only for lesson type 2 with gameType -1.
        /// </summary>
        public GameObject childrensong;
        public CanvasGroup canvasGroup;
        /// <summary>
        /// Rating label: SetCool picks its animation from starNum and moves it to y 240, and Reset
        /// moves it back to y 1000.
        /// </summary>
        public SkeletonGraphic cool;
        public Button nextButton;
        /// <summary>
        /// StarAnim indexes this list by star, so it needs at least starNum entries.
        /// </summary>
        public List<SettlementStar> starList;
        /// <summary>
        /// Candidate animal animations. Lesson type 1 picks one at random and lesson type 2 with
        /// gameType 1 picks by progress; every entry's clip joins the active audio list.
        /// </summary>
        public List<SettlementAnim> animList;
        public SkeletonGraphic childrensongAnim;
        public SkeletonGraphic picbookAnim;
        public GameObject together;    //全知全能
        public AudioClip together_bgm;    //全知全能背景音
        /// <summary>
        /// SetAnim skips the unlock prompt when this clip is null.
        /// </summary>
        public AudioClip moreChildAudio;    //儿歌最多说0、2、3、4、5、6、7、8、9能解锁
        public AudioClip morePicAudio;    //绘本最多说0、2、3、4、5、6、7、8、9能解锁
        /// <summary>
        /// Played once on track 0 for lesson type 1 and for lesson type 2 with gameType 1.
        /// </summary>
        public SkeletonGraphic sahuaAnim;
        /// <summary>
        /// Rebuilt on every open: the three fixed clips followed by each animList clip.
        /// </summary>
        private List<AudioClip> sounds;
        /// <summary>
        /// The next button's CanvasGroup; its alpha is faded to show or hide the button, while
        /// interactable is set separately.
        /// </summary>
        private CanvasGroup nextImage;


        /// <summary>
        /// Caller's callback from the arg, invoked on a valid next click before the next-game
        /// notice is sent.
        /// </summary>
        private UnityAction animComplete;

        private int starNum;    //游戏获得的星星数量
        /// <summary>
        /// SetAnim also handles -1, which picks the children's song screen, and both coroutines
        /// skip the stars and rating for -1.
        /// </summary>
        private int gameType;    //1.对应 3.配对   
        private int curGameProgress;    //当前课程结算是第几个  需要播结算动画


        /// <summary>
        /// Copied from the missions proxy; SetAnim switches on 1 to 4 and shows nothing for other
        /// values.
        /// </summary>
        private int curLessonType;
        private int curLessonID;

        /// <summary>
        /// In experience mode the next button does not wait for the next-step notice, and progress
        /// comes from CurGameSort directly.
        /// </summary>
        private bool isExperience;
        //游戏UI
        private UIWidget gameCom;
        //儿歌绘本指数相关
        private ProxyEnMissions mProxyMissions;
        private ProfileProxy mProfileProxy;
        private PlayerLocalData mLocalData;
        /// <summary>
        /// Per-child counter key built from a lesson-specific prefix and the profile's ChildID, so
        /// each child keeps separate counts.
        /// </summary>
        private string localDataKey;

        //游戏获取下一步
        private bool isGetNextStep;
        /// <summary>
        /// Gate for the next button. SetAnim writes the field directly so the button is not shown
        /// yet, and it clears it through IsAudioPlayed while an unlock prompt plays.
        /// </summary>
        private bool isAudioPlayed;

        /// <summary>
        /// Name of the looping clip started by SetAnim and stopped on the next click.
        /// </summary>
        private string curAudio;
        /// <summary>
        /// Set when StarAnim finishes or PlanB fires; next clicks are ignored until then.
        /// </summary>
        private bool isStarEnd;

        protected override void Init()
        {
            base.Init();
            // Cached once; OnOpen and Reset fade it to 0 instantly and NextButtonShow fades it to
            // 1.
            nextImage = nextButton.GetComponent<CanvasGroup>();
            // The button payload of 0 is unused; the click handler ignores its argument. Added once: the widget is reused.
            new UIButtonEvents<int>(nextButton, 0).DataResponder = OnNextGameClick;
        }

        protected override void OnOpen(System.Object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Flags are reset on every open because the widget is reused between games.
            isGetNextStep = false;
            isAudioPlayed = false;
            //兜底

            PlanB();
            //结算下个按钮不可见或不可点击
            nextImage.DOFade(0, 0);
            // The zero-duration fade above is immediate, so the button is hidden and unclickable
            // before anything can show it.
            nextButton.interactable = false;

            //游戏操作界面不可见
            gameCom = UIService<UIManager>.Instance.GetView<UIWidget>("GameUIComponentWidget", false);
            // GetView may return null, so both this hide and the restore on the next click are
            // guarded.
            if (gameCom != null)
            {
                gameCom.IsVisable = false;
            }
            //声音播放
            sounds = new List<AudioClip>() { together_bgm, moreChildAudio, morePicAudio };
            // Each animal's clip is added so that every clip SetAnim can play is in the active
            // list.
            var perspectiveSpineAnimCount = animList.Count;
            for (var i = 0; i < perspectiveSpineAnimCount; i++)
            {
                sounds.Add(animList[i].animAudio);
            }

            mLocalData = Singletons<PlayerLocalData>.Instance;
            mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mProxyMissions =
            Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // Sends the clip list to SoundNotice under ActiveAudioList before any clip is played.
            MethodParmsExtensions.VarEnd<ISoundNotice>(
            MethodParmsExtensions.Var<List<AudioClip>>("ActiveAudioList", sounds),
            "SoundNotice", null, false);
            // Registered on every open. GetGameNextStep removes it on first delivery and OnClose
            // removes it too, so handlers do not pile up.
            mNoticeMgr.Register(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, GetGameNextStep);
            isStarEnd = false;

            // arg must be a GameSettlementUIArg: otherwise the cast yields null and the next line
            // throws.
            var guessUiArg = arg as GameSettlementUIArg;
            animComplete = guessUiArg.animComplete;
            starNum = guessUiArg.starNum;
            isExperience = guessUiArg.isExperience;

            gameType = guessUiArg.gameType;
            Debug.Log("本关获得星星: " + starNum);
            // Progress for SetAnim is 0 when the proxy's GameType is 3, CurGameSort in experience
            // mode, and otherwise GetCurGameSort() minus 1. For example, a sort of 5 gives 4,
            // which is the together screen for lesson type 1.
            if (mProxyMissions.GameType == 3) //配对
            {
                curGameProgress = 0;
            }
            else if (isExperience)
            {
                curGameProgress = mProxyMissions.CurGameSort;
            }
            else
            {
                curGameProgress = mProxyMissions.GetCurGameSort() - 1;    //当前课程结算是第几个
            }

            curLessonType = mProxyMissions.CurLessonType;
            // int.Parse throws if CurStudyWordId is not an integer string.
            curLessonID = int.Parse(mProxyMissions.CurStudyWordId);



            //背景图递进
            canvasGroup.DOFade(0, 0.8f).From();
            //动画处理，配音
            SetAnim();

            // SetAnim runs before the coroutines so the audio flag is settled first; both
            // coroutines wait one second before showing anything.
            StartCoroutine(SetCool());


            // For lesson type 3 or gameType -1, StarAnim has nothing to wait for and sets
            // isStarEnd during this call.
            StartCoroutine(StarAnim());

            // Every field needed is copied out above before the arg is cleaned.
            if (arg != null)
                arg.Clean();

        }

        private void GetGameNextStep(ref INotice param)
        {
            // One-shot: the handler removes itself on its first delivery.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, GetGameNextStep);
            isGetNextStep = true;
            // If stars or audio are still pending, StarAnim or the IsAudioPlayed setter shows the
            // button later.
            if (isStarEnd && isAudioPlayed)
            {
                NextButtonShow();
            }


        }

        private void PlayAudio(string audioName, bool isLoop = true, Action nextAction = null)
        {
            // Chains the clip name under PlayAudio, the loop flag, the follow-up action and the
            // value 1, then dispatches the call to SoundNotice.
            MethodParmsExtensions.VarEnd<ISoundNotice>(
            MethodParmsExtensions.Var<int>(
            MethodParmsExtensions.Var<Action>(
            MethodParmsExtensions.Var<bool>(
            MethodParmsExtensions.Var<string>("PlayAudio", audioName),
            isLoop),
            nextAction),
            1),
            "SoundNotice", null, false);
        }


        private void StopAudio(string audioName)
        {
            MethodParmsExtensions.VarEnd<ISoundNotice>(
            MethodParmsExtensions.Var<string>("StopAudio", audioName),
            "SoundNotice", null, false);
        }

        /// <summary>
        /// Unlike the field, setting this to true shows the next button at once, without checking
        /// isStarEnd or isGetNextStep.
        /// </summary>
        bool IsAudioPlayed
        {
            get
            {
                return isAudioPlayed;
            }
            set
            {
                isAudioPlayed = value;
                if (value)
                {
                    NextButtonShow();
                }
            }
        }
        //动画播放
        void SetAnim()
        {
            // Written to the field so the button is not shown here; an unlock prompt below clears
            // it.
            isAudioPlayed = true;
            SettlementAnim selectAnim = null;


            // Everything is hidden first so a reused widget never keeps the previous open's
            // screen.
            CloseAllAnim();
            switch (curLessonType)
            {
                case 1:
                    normal.SetActive(true);
                    // Progress 4 shows the together animation; any other value gets a random
                    // animal, and the integer Random.Range excludes animList.Count.
                    if (curGameProgress == 4)
                    {
                        together.gameObject.SetActive(true);
                        curAudio = together_bgm.name;

                    }
                    else
                    {

                        int index = UnityEngine.Random.Range(0, animList.Count);
                        selectAnim = animList[index];
                    }

                    // Clearing the track first restarts the one-shot animation from its beginning
                    // on every open.
                    sahuaAnim.AnimationState.ClearTrack(0);
                    sahuaAnim.AnimationState.SetAnimation(0, "animation", false);

                    break;
                case 2:
                    if (gameType == 1)
                    {
                        normal.SetActive(true);
                        // Progress equal to animList.Count + 1 shows together; otherwise progress
                        // n uses entry n - 1. For example, with 3 animals, progress 4 is together
                        // and progress 2 picks animList[1].
                        if (curGameProgress == animList.Count + 1)
                        {
                            together.gameObject.SetActive(true);
                            curAudio = together_bgm.name;

                        }
                        else
                        {
                            selectAnim = animList[curGameProgress - 1];
                        }
                        sahuaAnim.AnimationState.ClearTrack(0);
                        sahuaAnim.AnimationState.SetAnimation(0, "animation", false);
                    }
                    else if (gameType == -1)
                    {
                        int count = 0;
                        // Counts children's song completions per child in local data: a missing
                        // key starts at 1, otherwise the stored value is incremented and saved.
                        localDataKey = "CHILD_SONG_INDEX_" + mProfileProxy.ChildID;
                        if (mLocalData.HasKey(localDataKey))
                        {
                            count = mLocalData.GetLocalIntData(localDataKey);
                            count++;
                            mLocalData.UpdateLocalData(localDataKey, count);

                        }
                        else
                        {
                            count++;
                            mLocalData.UpdateLocalData(localDataKey, count);
                        }


                        // True for counts 1, 5, 9 and so on (count 5 gives 8 % 4 == 0), so the
                        // prompt plays on the first completion and every fourth after that, unless
                        // no clip is assigned.
                        if ((count + 3) % 4 == 0 && (moreChildAudio != null))
                        {
                            // Clearing through the setter holds back the button until the prompt's
                            // follow-up action calls NextButtonShow.
                            IsAudioPlayed = false;
                            PlayAudio(moreChildAudio.name, false, () =>
                            {
                                NextButtonShow();
                            });
                        }
                        childrensong.SetActive(true);
                        childrensongAnim.AnimationState.ClearTracks();
                        // The intro animation plays once, then its Complete handler switches to
                        // the looping stand animation.
                        childrensongAnim.AnimationState.SetAnimation(0, "chuxian", false).Complete += this.ChildrenSongAnimStand;
                        curAudio = together_bgm.name;

                    }
                    break;
                case 3:
                    int cout = 0;
                    // Same per-child counter and every-fourth prompt rule as the children's song,
                    // under its own key.
                    localDataKey = "PIC_BOOK_INDEX_" + mProfileProxy.ChildID;
                    if (mLocalData.HasKey(localDataKey))
                    {
                        cout = mLocalData.GetLocalIntData(localDataKey);
                        cout++;
                        mLocalData.UpdateLocalData(localDataKey, cout);
                    }
                    else
                    {
                        cout++;
                        mLocalData.UpdateLocalData(localDataKey, cout);
                    }

                    if ((cout + 3) % 4 == 0 && (morePicAudio != null))
                    {
                        IsAudioPlayed = false;
                        PlayAudio(morePicAudio.name, false, () => { NextButtonShow(); });
                    }

                    picturebook.SetActive(true);
                    picbookAnim.AnimationState.ClearTracks();
                    picbookAnim.AnimationState.SetAnimation(0, "chuxian", false).Complete += this.PicbookAnimStand;
                    curAudio = together_bgm.name;
                    break;
                case 4:
                    normal.SetActive(true);
                    together.gameObject.SetActive(true);

                    curAudio = together_bgm.name;
                    break;
                default:
                    break;

            }
            // A chosen animal loops its animation and replaces curAudio with its own clip. When no
            // branch sets curAudio, it keeps the value from the previous open.
            if (selectAnim != null)
            {
                selectAnim.anim.gameObject.SetActive(true);
                selectAnim.anim.AnimationState.SetAnimation(0, selectAnim.animName, true);
                curAudio = selectAnim.animAudio.name;
            }
            // Looping sounds left from the game are stopped before the settlement clip starts,
            // which loops by PlayAudio's default.
            DestroyAllSoundComponent();

            PlayAudio(curAudio);
        }

        private void PlanB()
        {
            // Fallback: when the timer built with 10 fires, stars are marked done and the
            // IsAudioPlayed setter shows the next button whether or not the next-step notice has
            // arrived.
            FramesTimer timer = new FramesTimer(10);
            timer.Start(() =>
                 {
                     isStarEnd = true;
                     IsAudioPlayed = true;
                 }, null);
        }

        //清除音乐
        public void DestroyAllSoundComponent()
        {
            // Only looping players on active objects are stopped; one-shot sounds are left to
            // finish.
            SoundPlayerComponent[] audios = FindObjectsOfType<SoundPlayerComponent>();
            if (audios != null && audios.Length > 0)
            {
                for (int i = 0; i < audios.Length; i++)
                {
                    if (audios[i].gameObject.activeSelf)
                    {
                        if (audios[i].IsLoop)
                            audios[i].StopSoundClip(false);
                    }
                }
            }
        }
        /// <summary>
        /// 绘本动画恢复初始状态
        /// </summary>
        void PicbookAnimStand(TrackEntry trackEntry)
        {
            // Unsubscribing first keeps the handler to one call per track entry.
            trackEntry.Complete -= this.PicbookAnimStand;
            picbookAnim.AnimationState.ClearTracks();
            picbookAnim.AnimationState.SetAnimation(0, "stand", true);
        }
        /// <summary>
        /// 儿歌动画恢复初始状态
        /// </summary>
        void ChildrenSongAnimStand(TrackEntry trackEntry)
        {
            trackEntry.Complete -= this.ChildrenSongAnimStand;
            childrensongAnim.AnimationState.ClearTracks();
            childrensongAnim.AnimationState.SetAnimation(0, "stand", true);
        }

        void CloseAllAnim()
        {
            normal.SetActive(false);
            picturebook.SetActive(false);
            childrensong.SetActive(false);
            together.SetActive(false);
            var perspectiveSpineAnimCount = animList.Count;
            for (int i = 0; i < perspectiveSpineAnimCount; i++)
            {
                animList[i].anim.gameObject.SetActive(false);
            }


        }

        IEnumerator SetCool()
        {
            // Skipped for picture books and gameType -1, which show no rating.
            if (curLessonType != 3 && gameType != -1)
            {
                yield return new WaitForSeconds(1f);
                // 1, 2 and 3 stars map to cool, great job and perfect; any other count leaves the
                // label without an animation.
                switch (starNum)
                {
                    case 1:
                        cool.AnimationState.SetAnimation(0, "cool", false);

                        break;
                    case 2:
                        cool.AnimationState.SetAnimation(0, "great  job", false);
                        break;
                    case 3:
                        cool.AnimationState.SetAnimation(0, "perfect", false);

                        break;
                    default:
                        break;
                }

                // Waits one frame after setting the animation before moving the label to y 240.
                yield return 0;
                cool.transform.localPosition = new Vector3(0, 240f, 0);

            }

        }

        void OnNextGameClick(int obj)

        {
            Debug.Log("游戏结算点击下一步");
            // A disconnected click stops here and leaves the button enabled for a retry.
            if (NetDistributer.CheckAndPromptDisconnect())
            {
                Debug.Log("没有网络连接");//各个游戏里处理，监听2026
                return;
            }
            // Clicks before the stars finish are ignored.
            if (isStarEnd)
            {
                if (animComplete != null)
                {
                    animComplete();
                }
                // The order is the caller's callback, the next-game notice, stopping the loop,
                // then Close and Reset so the reused widget starts hidden next time.
                mNoticeMgr.SendNotice(Consts.NOTICE_GAME_NORMAL_NEXT);
                StopAudio(curAudio);
                Close();
                Reset();
                //游戏操作界面不可见
                if (gameCom != null)
                {
                    // Undoes the hide done in OnOpen.
                    gameCom.IsVisable = true;
                }
                Debug.Log("游戏结算  下一步");
            }
        }

        IEnumerator StarAnim()
        {
            if (curLessonType != 3 && gameType != -1)
            {
                yield return new WaitForSeconds(1f);

                // Stars appear half a second apart with sounds get_star_1 upward; for example,
                // starNum 3 plays get_star_1 to get_star_3 over about 1.5 seconds after the
                // one-second wait.
                for (int i = 0; i < starNum; i++)
                {
                    starList[i].star_anim.gameObject.SetActive(true);
                    starList[i].star_anim.AnimationState.SetAnimation(0, "animation", false);
                    starList[i].star_effect.Play();
                    PlaySound("get_star_" + (i + 1));
                    yield return new WaitForSeconds(0.5f);
                }

            }

            // Reached whether or not stars were shown.
            isStarEnd = true;
            // Experience mode proceeds without the next-step notice; otherwise the notice handler
            // shows the button when it arrives later.
            if (isGetNextStep || isExperience)
            {
                if (isAudioPlayed)
                {
                    NextButtonShow();
                }
            }


        }

        void NextButtonShow()
        {
            // May run more than once per open; each call restarts the fade to 1.
            nextImage.DOFade(1, 0.5f);
            nextButton.interactable = true;
        }

        void Reset()
        {
            for (int i = 0; i < starList.Count; i++)
            {
                // Returns every star, the rating label and the next button to their hidden start
                // state.
                starList[i].star_color.DOFade(0, 0);
                starList[i].star_anim.gameObject.SetActive(false);
                // Guarded because AnimationState can be null on a star that has not been set up.
                if (starList[i].star_anim.AnimationState != null)
                    starList[i].star_anim.AnimationState.SetEmptyAnimation(0, 0);
            }
            cool.transform.localPosition = new Vector3(0, 1000f, 0);
            cool.AnimationState.SetEmptyAnimation(0, 0);
            nextImage.DOFade(0, 0);
            nextButton.interactable = false;
        }

        public void PlaySound(string soundName)
        {
            // Borrows a pooled SoundNotice, plays the named sound and returns it to the pool at
            // once.
            var soundNotice = Pooling<SoundNotice>.From();
            soundNotice.PlayAudio(soundName);
            Pooling<SoundNotice>.To(soundNotice);
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Also removed here in case the notice never arrived while the widget was open.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_NET_GET_NEXT_STEP_COMPLETE, GetGameNextStep);
        }

    }
    /// <summary>
    /// Carries the results into OnOpen; UIName and UIABName are fixed, and their setters discard
    /// assigned values.
    /// </summary>
    public class GameSettlementUIArg : IUIEventArg, IPoolItem
    {
        public UnityAction animComplete;
        public int starNum;
        public bool isExperience;
        public int gameType;


        public string UINameOverride { get; set; }

        public string UIName { get { return "GameSettlement"; } set { } }

        public string UIABName { get { return Consts.GetUIABName("ui_transfer_page", true); } set { } }

        public Action<INotice> LoadedCallBack { get; set; }

        public void Clean()
        {


        }

        public void Revert()
        {
            // Returns this instance to its pool so it can carry the next settlement.
            Pooling<GameSettlementUIArg>.To(this);
        }
    }


    /// <summary>
    /// Inspector-editable star slot: Reset fades star_color, and StarAnim drives star_anim and
    /// star_effect.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 动画父物体下所有星级动画
    /// </summary>
    public class SettlementStar
    {
        public Image star_color;
        public Image star_gray;
        public SkeletonGraphic star_anim;
        public ParticleSystem star_effect;

    }

    /// <summary>
    /// One candidate animal: anim is activated and looped with animName, and animAudio's name
    /// becomes the settlement clip.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 随机动物动画
    /// </summary>
    public class SettlementAnim
    {
        public string animId;
        public SkeletonGraphic anim;
        public string animName;
        public AudioClip animAudio;

    }
}
