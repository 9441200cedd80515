/*
 * Runs a water transition screen. On opening, a water mask rises with a bubble and a background
 * chosen by transferType. It then plays an optional theme sound and announces WATER_UP_END. When
 * WATER_DOWN_END arrives, the water falls or fades, and the page closes after sending
 * WATER_DOWN_OVER. OnOpen reads the page's client config once, registers WaveWaterDown for
 * WATER_DOWN_END, and adds WaveWater to the GameUpdater; WaveWater drives both phases from
 * mTimeCount and an animation curve. mIsGettedThePeck records the phase: false while rising, true
 * from the end of the rise until the fall completes. When IsShowWater is false, a loading widget
 * replaces the water and the up and down notices follow half-second delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class TransferPage : UIPage
    {
        /// <summary>
        /// Notice IDs: WATER_DOWN_END is received by this page, and the other four are sent by it.
        /// </summary>
        private const int WATER_DOWN_OVER = 2080;
        private const int WATER_UP_END = 2089;
        private const int WATER_DOWN_END = 2090;
        private const int WATER_DOWN_DESTROY_LOADING = 2111;
        private const int WATER_DOWN_CLOSE_LOADING = 2112;

        /// <summary>
        /// Index 0 shapes the rise and any fall that does not fade. Index 1 shapes the fall when
        /// the water fades.
        /// </summary>
        [SerializeField] private AnimationCurve[]  m_SportCurves = null;
        [SerializeField] private Transform         m_Bubble      = null;
        [SerializeField] private Water             m_waterMask   = null;
        [SerializeField] private SpriteRenderer    m_BgSprite    = null;
        [SerializeField] private SkeletonAnimation m_Houseboat   = null;


        private float mBubbleStart;
        private float mBubbleEnd;
        /// <summary>
        /// Seconds elapsed in the current phase. It is reset to zero when a phase ends.
        /// </summary>
        private float mTimeCount;
        /// <summary>
        /// These defaults apply until the first OnOpen overwrites both from the config.
        /// </summary>
        private float mWaveTime = 3f;
        private float mFadeTime = 3f;
        /// <summary>
        /// Water heights from the device's water parameters: the rise goes from mBottom to mTop,
        /// and a non-fading fall goes back.
        /// </summary>
        private float mTop;
        private float mBottom;
        private bool mIsWaving;
        private JSONObject mUIConfig;
        private string shaderPropName;
        private bool mIsFadeWater;
        private bool mIsPlayedHouseBoat;
        private bool mIsShowHouseboat;
        /// <summary>
        /// Read by ShowWaterUpContent and PlayMusicFirst. ShowWaterDownContent sets it back to -1,
        /// so it has to be set again before each transition.
        /// </summary>
        public int transferType = -1;

        /// <summary>
        /// transferType 的取值：-1 无主题，0 船屋，1 到 5 与 7 为各主题，6 转入系统（无背景、无音效）
        /// </summary>
        public static class TransitionType
        {
            public const int TO_SYSTEM = 6;
        }

        /// <summary>
        /// False during the rise, and true from the end of the rise until the fall completes.
        /// OnOpen and WaveWater branch on it, and OnClose skips the base close while it is true.
        /// </summary>
        private bool mIsGettedThePeck;

        /// <summary>
        /// When false, the page opens a loading widget instead of animating water.
        /// </summary>
        public bool IsShowWater = false;
        /// <summary>
        /// Chooses the notice that SendOnBottom sends: the close-loading notice when true, the
        /// destroy-loading notice when false.
        /// </summary>
        public bool IsCloseLoadingFade = false;
        private Vector3 _boatPos;
        protected override void Init()
        {
            base.Init();
            // Parents the water mask to the main camera and hides it until an opening starts a
            // rise.
            m_waterMask.Parent = Camera.main.transform;
            m_waterMask.IsVisable = false;
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("ActiveAudioList", soundList), "SoundNotice");
            // The starting position is stored so that the type 0 fall can put the houseboat back
            // after moving it to Po_2.
            _boatPos = m_Houseboat.transform.position;
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // Runs before the config check, so every opening starts with transparent backgrounds,
            // the spine object at Po_0 and the bubble spines hidden.
            InitWaterContent();
            base.OnOpen(sender, arg);
            // The config is read only on the first opening. Later openings reuse these values and
            // the water set-up.
            if (mUIConfig == null)
            {
                mUIConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig(transform.name);
                mWaveTime = mUIConfig["wave_time"].f;
                mFadeTime = mUIConfig["fade_time"].f;
                mBubbleStart = mUIConfig["bubble_posy_start"].f;
                mBubbleEnd = mUIConfig["bubble_posy_end"].f;
                shaderPropName = mUIConfig["wave_mat_offset_key"].str;
                m_Bubble.localScale = Vector3.one * mUIConfig["bubble_scale"].f;
                var pos = m_Bubble.localPosition;
                pos.z = mUIConfig["bubble_pos_z"].f;
                m_Bubble.localPosition = pos;
                // The water geometry depends on the device; GetWaterConfig picks the matching
                // parameter block.
                var waterParam = GetWaterConfig();
                mBottom = waterParam["bottom"].f;
                mTop = waterParam["base_top"].f;
                m_waterMask.InitWater(waterParam["deep_z"].f, mBottom, mTop);
            }
            // Skipped while a wave is running or after the rise has completed, so reopening
            // mid-transition does not start a second rise.
            if (!mIsWaving && !mIsGettedThePeck)
            {
                // Without water, WATER_DOWN_END is still registered, so WaveWaterDown can answer
                // it with a loading notice. SendOnTop sends WATER_UP_END half a second later.
                if(!IsShowWater)
                {
                    var loadingArg = UIArg.CreateArg("AssetsLoadingWidget", Consts.GetUIABName("ui_assets_loading_widget"))
                    .SetUIStringParmas("default");
                    mNoticeMgr.Register(WATER_DOWN_END, WaveWaterDown);
                    UIService<UIManager>.Instance.OpenUI(this, loadingArg);
                    StartCoroutine(SendOnTop());
                    return;
                }

                mIsWaving = true;
                // The sound notice is taken from the pool, played and returned in one step.
                var notice = Pooling<SoundNotice>.From();
                notice.PlayAudio(mUIConfig["sound_wave_up"].str);
                Pooling<SoundNotice>.To(notice);
                mNoticeMgr.Register(WATER_DOWN_END, WaveWaterDown);
                m_Bubble.gameObject.SetActive(true);
                ShowWaterUpContent();
                // Without a UITransferPageArg, the water fades on the way down and no houseboat is
                // shown; these match the defaults that UITransferPageArg.Revert restores.
                var transData = arg as UITransferPageArg;
                if (transData != null)
                {
                    mIsFadeWater = transData.IsFadeWaterWhenDown;
                    mIsShowHouseboat = transData.ShowHouseBoat;
                }
                else
                {
                    mIsFadeWater = true;
                    mIsShowHouseboat = false;
                }
                m_waterMask.IsVisable = true;
                if (mIsShowHouseboat)
                {
                    m_Houseboat.gameObject.SetActive(true);
                    // The houseboat starts fully transparent, and WaveWater raises its alpha with
                    // the curve during the rise.
                    m_Houseboat.skeleton.A = 0;
                    m_Houseboat.state.SetAnimation(0, mUIConfig["houseboat_ani_name"].str, true);
                }
                m_waterMask.StartUpdate();
                // From here WaveWater runs on each update until mTimeCount reaches mWaveTime.
                Singletons<GameUpdater>.Instance.Add(WaveWater);
            }
        }
        /// <summary>
        /// On the no-water path this sends WATER_UP_END in place of a finished rise.
        /// </summary>
        IEnumerator SendOnTop()
        {
            yield return new WaitForSeconds(0.5f);
            mNoticeMgr.SendNotice(WATER_UP_END);
        }
        /// <summary>
        /// The fades have zero duration, so each background is hidden straight away. Bg6 is only
        /// ever faded out, because type 6 has no background.
        /// </summary>
        private void InitWaterContent()
        {
            Bg0.DOFade(0f,0f);
            Bg1.DOFade(0f,0f);
            Bg2.DOFade(0f,0f);
            Bg3.DOFade(0f,0f);
            Bg4.DOFade(0f,0f);
            Bg5.DOFade(0f,0f);
            Bg6.DOFade(0f,0f);
            Bg7.DOFade(0f,0f);
            SpineAin.transform.position = Po_0.position;
            for (var i = 0 ; i < paopaoList.Count; i++)
            {
                paopaoList[i].gameObject.SetActive(false);
            }

        }
        /// <summary>
        /// Fades in the matching background over mWaveTime, in step with the rising water. Type 0
        /// also moves the spine object from Po_0 to Po_1. Type 6 and unknown types show nothing.
        /// </summary>
        private void ShowWaterUpContent()
        {
            switch(transferType)
            {
                case 0:
                    Bg0.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                    SpineAin.transform.DOMove(Po_1.position,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 1:
                    Bg1.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 2:
                    Bg2.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 3:
                    Bg3.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 4:
                    Bg4.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 5:
                    Bg5.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 7:
                    Bg7.DOFade(1f,mWaveTime).SetEase(Ease.InQuint);
                break;
                case 6:
                    break;
                default:

                break;
            }
        }

        /// <summary>
        /// Example: on an iPhone whose Consts.IOSDeviceGeneration is "iphone_xr", this returns
        /// iphonexr_water_param. An unlisted iOS generation, and any platform other than iOS or
        /// Android, falls back to common_water_param.
        /// </summary>
        private JSONObject GetWaterConfig()
        {
            var model = string.Empty;

            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    model = Consts.IOSDeviceGeneration;
                    break;
                case RuntimePlatform.Android:
                    model = "android";
                    break;
                default:
                    model = "common";
                    break;
            }
            switch (model)
            {
                case "iphone_x":
                    return mUIConfig["iphonex_water_param"];
                case "iphone_xs":
                    return mUIConfig["iphonexs_water_param"];
                case "iphone_xs_max":
                    return mUIConfig["iphonexs_max_water_param"];
                case "iphone_xr":
                    return mUIConfig["iphonexr_water_param"];
                case "android":
                    return mUIConfig["android_water_param"];
                default:
                    return mUIConfig["common_water_param"];
            }
        }

        /// <summary>
        /// While mIsGettedThePeck is true, the base close is skipped, but the water mask is still
        /// stopped and hidden. WaveWater clears the flag before its own Close, so the final close
        /// does run the base close.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            if(!mIsGettedThePeck)
            {
                base.OnClose(sender, arg);
            }
            m_waterMask.EndUpate();
            m_waterMask.IsVisable = false;
        }

        /// <summary>
        /// Starts the fall. It fades out the theme content, then lets WaveWater run again with
        /// mIsGettedThePeck true. The water mask's update is restarted only when the water falls
        /// rather than fades.
        /// </summary>
        private void WaveWaterDown(ref INotice param)
        {
            // No-water path: the handler unregisters itself, and the loading notice follows after
            // half a second.
            if(!IsShowWater)
            {
                mNoticeMgr.Unregister(WATER_DOWN_END, WaveWaterDown);
                StartCoroutine(SendOnBottom());
                return;
            }

            ShowWaterDownContent();
            mIsWaving = true;
            m_waterMask.IsVisable = true;
            if (!mIsFadeWater)
            {
                m_waterMask.StartUpdate();
            }
            
            Singletons<GameUpdater>.Instance.Add(WaveWater);
        }


        IEnumerator SendOnBottom()
        {
            yield return new WaitForSeconds(0.5f);
            if(IsCloseLoadingFade)
            {
                Singletons<NoticeManager>.Instance.SendNotice(WATER_DOWN_CLOSE_LOADING);
            }
            else
            {
                Singletons<NoticeManager>.Instance.SendNotice(WATER_DOWN_DESTROY_LOADING);
            }
            
        }
        private void ShowWaterDownContent()
        {
            // Type 0 moves the houseboat to Po_2 along spineCurve and puts it back at its start
            // when the tween completes. Types 1 to 5 and 7 also stop and hide the bubble spines.
            switch(transferType)
            {
                case 0:
                    Bg0.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    m_Houseboat.transform.DOMove(Po_2.position, mWaveTime)
                            .SetEase(spineCurve)
                            .onComplete += () =>
                            {
                                m_Houseboat.transform.position = _boatPos;
                            };
                        
                break;
                case 1:
                    Bg1.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                case 2:
                    Bg2.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                case 3:
                    Bg3.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                case 4:
                    Bg4.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                case 5:
                    Bg5.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                case 7:
                    Bg7.DOFade(0f,mWaveTime).SetEase(Ease.OutQuint);
                    ClosePaopaoAni();
                break;
                default:
                break;
            }
            // After this reset, a later rise with no type set skips PlayMusicFirst and sends
            // WATER_UP_END straight away.
            transferType = -1;
        }

        private void ClosePaopaoAni()
        {
            for (var i = 0 ; i < paopaoList.Count; i++)
            {
                paopaoList[i].state.SetEmptyAnimation(0,0);
                paopaoList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the bubble spines, loops their animation and plays the given sound. PlayMusicFirst
        /// passes PlayMusicOver as callBack, and PlayMusicOver is what marks the rise as done.
        /// </summary>
        private void PlaySound(string wordSoundName,System.Action callBack)
        {
            
            
            for (var i = 0 ; i < paopaoList.Count; i++)
            {
                paopaoList[i].gameObject.SetActive(true);
                paopaoList[i].state.SetAnimation(0,"kapai_houmianpaopao",true);
            }
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName,false,callBack,1,0,false);
            Pooling<SoundNotice>.To(notice);
        }
        public List<AudioClip>soundList;

        public AnimationCurve spineCurve;

        public List<SkeletonAnimation>paopaoList;
        
        private void WaveWater(int t)
        {
            if (!mIsWaving)
            {
                return;
            }

            mTimeCount += Time.deltaTime;
            // Example: with mWaveTime 3 and 1.5 s elapsed, curve 0 is evaluated at 0.5.
            var curveValue = m_SportCurves[0].Evaluate(mTimeCount / mWaveTime);
            if (!mIsGettedThePeck)
            {
                var posy = m_Bubble.localPosition;
                // The bubble, water height and water alpha all follow one curve value. For
                // example, 0.5 puts the water halfway from mBottom to mTop.
                posy.y = Mathf.Lerp(mBubbleStart, mBubbleEnd, curveValue);
                m_waterMask.WaterHeight = Mathf.Lerp(mBottom, mTop, curveValue);
                m_waterMask.WaterAlpha = curveValue;
                // int(v*10) % 6 == 0 with v < 0.61 holds for v below 0.1 and from 0.6 to 0.61. The
                // next test holds below 0.1 and from 0.2 to 0.21. A splash fires on every frame
                // spent in those ranges.
                if (((int)(curveValue * 10)) % 6 == 0 && curveValue < 0.61f)
                {
                    m_waterMask.Splash(-10f);
                
                }
                if (((int)(curveValue * 10)) % 2 == 0 && curveValue < 0.21f)
                {
                    m_waterMask.Splash(6f);

                }
                m_Bubble.localPosition = posy;
                if (mIsShowHouseboat)
                {
                    var color = m_BgSprite.color;
                    color.a = curveValue;
                    m_BgSprite.color = color;
                    m_Houseboat.skeleton.A = curveValue;
                }
            }
            else
            {
                // When the water fades, curve 1 over mFadeTime drives only the alpha, and the
                // height stays where the rise left it. Otherwise curve 0 lowers the height from
                // mTop to mBottom.
                if (mIsFadeWater)
                {
                    curveValue = m_SportCurves[1].Evaluate(mTimeCount / mFadeTime);
                }
                else
                {
                    m_waterMask.WaterHeight = Mathf.Lerp(mTop,mBottom, curveValue);
                }
                m_waterMask.WaterAlpha = 1f - curveValue;
                // int((1-v)*10) % 9 == 0 holds while 1-v is below 0.1 or from 0.9 to just under 1,
                // which is near each end of the fall.
                if (((int)((1f - curveValue) * 10)) % 9 == 0)
                {
                    m_waterMask.Splash(-1f);
                    m_waterMask.Splash(10f);

                }
                if (mIsShowHouseboat)
                {
                    var color = m_BgSprite.color;
                    color.a = 1f - curveValue;
                    m_BgSprite.color = color;
                    // The houseboat fades 1.2 times as fast and reaches zero once the curve passes
                    // about 0.83.
                    m_Houseboat.skeleton.A = Mathf.Clamp01(1f - (curveValue * 1.2f));
                }
            }
            // End of a phase: the updates stop and the timer resets, then the code either finishes
            // the rise or finishes the fall.
            if (mTimeCount >= mWaveTime)
            {
                m_waterMask.EndUpate();
                Singletons<GameUpdater>.Instance.Remove(WaveWater);
                mTimeCount = 0;
                mIsWaving = false;
                m_Bubble.gameObject.SetActive(false);
                if (!mIsGettedThePeck)
                {
                    // With no theme type, the rise ends here without a sound.
                    if(transferType == -1)
                    {
                        mIsGettedThePeck = true;
                        mNoticeMgr.SendNotice(WATER_UP_END);
                        return;
                    }
                    PlayMusicFirst();
                }
                else
                {
                    if (mIsShowHouseboat)
                    {
                        mIsShowHouseboat = false;
                        mIsPlayedHouseBoat = false;
                        m_Houseboat.skeleton.A = 0;
                        m_Houseboat.state.SetEmptyAnimation(0, 0);
                    }
                    // Cleared before Close so that OnClose runs the base close.
                    mIsGettedThePeck = false;
                    m_waterMask.IsVisable = false;
                    if (mIsFadeWater)
                    {
                        m_waterMask.ResetWater();
                    }
                    // OnOpen registers this handler again on each opening, so removing it here
                    // keeps it to a single registration.
                    mNoticeMgr.Unregister(WATER_DOWN_END, WaveWaterDown);
                    mNoticeMgr.SendNotice(WATER_DOWN_OVER);
                    Close();
                }
            }
        }
        
        /// <summary>
        /// Ends the rise. Types 0, 6 and unknown types mark it done and send WATER_UP_END straight
        /// away. Types 1 to 5 and 7 first play "transfer_sound_N" and finish in PlayMusicOver.
        /// </summary>
        private void PlayMusicFirst()
        {
            
            switch(transferType)
            {
                case 0:
                    mIsGettedThePeck = true;
                    mNoticeMgr.SendNotice(WATER_UP_END);
                break;
                case 1:
                    PlaySound("transfer_sound_1",PlayMusicOver);

                break;
                case 2:
                    PlaySound("transfer_sound_2",PlayMusicOver);
                break;
                case 3:
                    PlaySound("transfer_sound_3",PlayMusicOver);
                break;
                case 4:
                    PlaySound("transfer_sound_4",PlayMusicOver);
                break;
                case 5:
                    PlaySound("transfer_sound_5",PlayMusicOver);
                break;
                case 6:
                    mIsGettedThePeck = true;
                    mNoticeMgr.SendNotice(WATER_UP_END);
                break;
                case 7:
                    PlaySound("transfer_sound_7",PlayMusicOver);
                break;
                default:
                    mIsGettedThePeck = true;
                    mNoticeMgr.SendNotice(WATER_UP_END);
                break;
            }
        }
        private void PlayMusicOver()
        {
            mIsGettedThePeck = true;
            mNoticeMgr.SendNotice(WATER_UP_END);
        }

        /// <summary>
        /// On purge, removes the WATER_DOWN_END handler and stops the water mask updates, even
        /// mid-transition.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            mNoticeMgr.Unregister(WATER_DOWN_END, WaveWaterDown);
            m_waterMask.EndUpate();
        }

        /// <summary>
        /// Scene references for the themed content: SpineAin moves from Po_0 to Po_1 on the rise,
        /// the houseboat moves to Po_2 on the fall, and Bg0 to Bg7 are the backgrounds for each
        /// type.
        /// </summary>
        public Spine.Unity.SkeletonAnimation SpineAin;
        public Transform Po_0;
        public Transform Po_1;
        public Transform Po_2;
        public SpriteRenderer Bg0;
        public SpriteRenderer Bg1;
        public SpriteRenderer Bg2;
        public SpriteRenderer Bg3;
        public SpriteRenderer Bg4;
        public SpriteRenderer Bg5;
        public SpriteRenderer Bg6;
        public SpriteRenderer Bg7;
    }
}
