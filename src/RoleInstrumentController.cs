/*
 * Drives a Spine character's animation from how loud its current audio source is.
 * SetRoleInstrumentInfo or StartInstrument chooses a play and a wait animation by index and
 * assigns the audio source, and StartPlay starts playback. FixedUpdate then samples the spectrum
 * every collectTime seconds and turns the peak into a volume level. That level selects the play
 * loop at normal or fast speed, or the wait loop. Playback ends once the unwrapped time reaches
 * mCycles clip lengths. Along the way it posts pooled notices and IOCManager events for feature
 * shots, the audio sources and the second play.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using DG.Tweening;
using Jalnera.Game;

public class RoleInstrumentController : MonoBehaviour
{

    public float aniTimeScale = 1;
    public float aniFastTimeScale = 1;
    public float aniUpTimeScale = 1;
    public SkeletonGraphic skeletonGraphic = null;
    public AudioSource singerAudioSource = null;
    public bool IsOnlyFlatSound = false;
    /// <summary>
    /// Largest change in volume level that ProlongedSound still treats as one sustained sound.
    /// </summary>
    public int mNum = 3;
    public bool IsProlongedSound = true;
    /// <summary>
    /// Volume level at or above which the fast play speed is chosen.
    /// </summary>
    public int maxNum = 5;
    public float specialAnimationTime = 0f;
    public int selectType = 0; // 0表示玩一遍，1表示玩两遍
    public int skeletonId = 0;
    public float minNum = 0f;
    /// <summary>
    /// Scales the peak spectrum value before it is truncated and divided by 10.
    /// </summary>
    public float multiple = 1000f;
    /// <summary>
    /// Seconds of fixed time that must accumulate between two spectrum samples.
    /// </summary>
    public float collectTime = 0.02f;
    private AudioSource mCurrentAudioSource = null; // 每次玩的乐器对应的假的单独的音频
    private bool IsAnibool = false;
    private bool IsFastAni = false;
    private float mOldVolume = 0;
    private float mVolume = 0;
    //获取不同的音频材源的数据
    private float[] samples = new float[64];
    /// <summary>
    /// Name of the animation currently on track 0; StartAni compares against it to avoid restarting
    /// a running loop.
    /// </summary>
    private string mAnimationName;
    private string mAnimationPlayName; //动效名称
    private string mAnimationWaitName; //动效名称
    private int mCycles; // 判断玩了几遍
    /// <summary>
    /// Both lists are only appended to by SetInstrumentsTypes; mInstrumentsAniId maps an instrument
    /// index to an animation index.
    /// </summary>
    private List<float> mInstrumentsTypes = new List<float>();
    private List<float> mInstrumentsAniId = new List<float>();
    /// <summary>
    /// Lets WaitAni reset to the wait loop only once after each StartAni.
    /// </summary>
    private bool iswait = true;
    public AudioSource[] testAudio;
    public AudioSource bgAudioSource;
    /// <summary>
    /// Playback position unwrapped across loops by GetCurrentAudioTime.
    /// </summary>
    private float time = 0;
    private float addTime = 0; //累计时间
    private bool isPlayShotAnimation = false;
    public SkeletonMouse skeletonMouse; //设置乐器标识的脚本
    private float mFeatureTime = 1;
    private bool mIsProlong = false;
    private bool isSend = false;
    private float testOldNum = 0;

    private int m_InstrumentsTypesCount = 0;
    private bool isPlaySong = false;
    private int baseIndex = 0;
    private bool hasBg = false;
    void Awake()
    {

    }
    private void Start()
    {
        
         

    }
    /// <summary>
    /// Speed is set on every call, but the animation is swapped only when the play name differs, so
    /// repeated calls just change the speed.
    /// </summary>
    private void StartAni(SkeletonGraphic skeletonGraphicT, bool isFast = false)
    {
        iswait = true;
        if (isFast)
        {
            skeletonGraphicT.timeScale = aniFastTimeScale;
        }
        else
        {
            skeletonGraphicT.timeScale = aniTimeScale;
        }
        if (mAnimationName == mAnimationPlayName)
        {
            return;
        }
        ClearAni(skeletonGraphicT);
        mAnimationName = mAnimationPlayName;
        skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationPlayName, true);
        
    }
    /// <summary>
    /// Mutes the sources and returns to the wait loop at normal speed. It also drops the current
    /// source, which makes FixedUpdate stop early from then on.
    /// </summary>
    private void EndAni(SkeletonGraphic skeletonGraphicT)
    {
        specialAnimationTime = 0;
        if(hasBg)
            bgAudioSource.volume = 0;
        if (mCurrentAudioSource != null)
        {
            mCurrentAudioSource.volume = 0;
        }
        ClearAni(skeletonGraphicT);
        mAnimationName = mAnimationWaitName;
        skeletonGraphicT.timeScale = 1;
        skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationWaitName, true);
        IsAnibool = false;
        IsFastAni = false;
        mCurrentAudioSource = null;
        time = 0;
    }
    private void WaitAni(SkeletonGraphic skeletonGraphicT)
    {
        specialAnimationTime = 0;
        if (iswait)
        {
            iswait = false;
            ClearAni(skeletonGraphicT);
            mAnimationName = mAnimationWaitName;
            skeletonGraphicT.timeScale = 1;
            skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationWaitName, true);           
        }
        IsAnibool = false;
        IsFastAni = false;
    }
    /// <summary>
    /// An empty play name freezes the skeleton; otherwise the play loop resumes at normal speed.
    /// </summary>
    private void StopAni(SkeletonGraphic skeletonGraphicT)
    {
        
        if (mAnimationPlayName == "")
        {
            skeletonGraphicT.timeScale = 0;
            
        }
        else
        {
            StartAni(skeletonGraphicT);
        }
        IsAnibool = false;
        IsFastAni = false;
    }
    /// <summary>
    /// Only speeds up the running animation and never changes which animation plays.
    /// </summary>
    private void UpAni(SkeletonGraphic skeletonGraphicT)
    {
        if (IsFastAni)
        {
            return;
        }
        IsAnibool = false;
        IsFastAni = true;
        skeletonGraphicT.timeScale = aniFastTimeScale;

    }
    private void ClearAni(SkeletonGraphic skeletonGraphicT)
    {
        // Slots are reset to the setup pose before tracks are cleared, so the previous animation's
        // attachments do not linger.
        skeletonGraphicT.Skeleton.SetSlotsToSetupPose();
        skeletonGraphicT.AnimationState.ClearTracks();
    }
    /// <summary>
    /// For example, with an old level of 4, a new level of 6 and mNum 3, the difference of 2 keeps
    /// the fast speed and sets mIsProlong, which makes GetSoundChange skip its other checks.
    /// Otherwise mOldVolume keeps the highest level seen so far.
    /// </summary>
    private void ProlongedSound()
    {
        if (mVolume != 0 || mOldVolume != 0)
        {
            if (System.Math.Abs(mVolume - mOldVolume) <= mNum)
            {
                UpAni(skeletonGraphic);
                mIsProlong = true;
                return;
            }
        }
        mIsProlong = false;
        if (mOldVolume < mVolume)
        {
            mOldVolume = mVolume;
        }
    }
    /// <summary>
    /// The character plays only while the level is above both 0 and minNum; otherwise it waits.
    /// </summary>
    private void OnlyFlatSound()
    {
        if (mVolume > 0 && mVolume > minNum)
        {
            StartAni(skeletonGraphic);
        }
        else
        {
            WaitAni(skeletonGraphic);
        }
    }
    void FixedUpdate()
    {
        if (mCurrentAudioSource == null) return;
        GetCurrentAudioTime(ref time);
        // For example, a 10 s clip with selectType 1 gives mCycles 2, so playback ends at 20 s. A
        // skeleton frozen by StopAni (timeScale 0) is left as it is.
        if (mCurrentAudioSource.clip != null && time >= mCycles * mCurrentAudioSource.clip.length)
        {
            if (skeletonGraphic.timeScale != 0)
            {
                EndAni(skeletonGraphic);
            }
            return;

        }
        if (IsSendSecondPlayNotice())
        {
            // 播放结束设置为 true
            isPlayShotAnimation = true;
            // Sent only once per play; isPlayShotAnimation blocks repeats until SkeletonGraphicEnd
            // clears it.
            IOCManager.Emit<bool>("StartAdmireShotAnimation", true, "GetBoolNotice", "");
        }
        // 没有声音
        if (mCurrentAudioSource.volume == 0)
        {
            return;
        }
        // 收集声音请求
        addTime += Time.fixedDeltaTime;
        // With fixedDeltaTime 0.02 and a collectTime of 0.1, the spectrum is sampled about every
        // fifth step.
        if (addTime < collectTime)
        {
            return;
        }
        // 再次累加
        addTime = 0;
        GetSoundChange();
    }
    /// <summary>
    /// 获取声音的变化，执行不同的动画表现
    /// </summary>
    private void GetSoundChange() {
        // Takes the spectrum of channel 0 with a Blackman-Harris window.
        mCurrentAudioSource.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
        testOldNum = mVolume;
        // For example, a peak of 0.0234 times 1000 gives 23.4, which is truncated to 23, and the
        // next line makes it 2.3.
        mVolume = (int)(getMaxNum(samples) * multiple);
        mVolume /= 10;
        if (IsOnlyFlatSound)
        {
            OnlyFlatSound();
            return;
        }
        else if (IsProlongedSound)
        {
            if (IsAnibool || IsFastAni)
            {
                ProlongedSound();
            }       
        }
        if (mIsProlong)
        {
            return;
        }
        // Since && binds tighter than ||, this returns when a nonzero level below maxNum already
        // has the normal loop, or a level at maxNum or above already has the fast speed.
        if ((mVolume > 0 && mVolume < maxNum && IsAnibool || mVolume >= maxNum && IsFastAni))
        {
            return;
        }
        if (mVolume != 0)
        {
            if (mVolume >= maxNum)
            {
                IsFastAni = true;
                IsAnibool = false;
                StartAni(skeletonGraphic, true);
            }
            else
            {
                IsAnibool = true;
                IsFastAni = false;
                StartAni(skeletonGraphic);
            }
        }
        else
        {
            IsAnibool = false;
            IsFastAni = false;
            WaitAni(skeletonGraphic);
        }
    }
    /// <summary>
    /// Returns the largest sample, or 0 when the array is empty.
    /// </summary>
    private float getMaxNum(float[] num)
    {
        int numLength = num.Length;
        float maxNum = 0;
        for (int i = 0; i < numLength; i++)
        {
            if (maxNum < num[i])
            {
                maxNum = num[i];
            }
        }
        return maxNum;

    }

    #region// 获取当前音频的 时间轴
    /// <summary>
    /// When the source's position jumps back after a loop, one clip length is added; for example, a
    /// previous time of 9.9, a clip of 10 and a source time of 0.1 give 10.1.
    /// </summary>
    private void GetCurrentAudioTime(ref float time)
    {
        if (time <= mCurrentAudioSource.time)
        {
            time = mCurrentAudioSource.time;
            return;
        }
        time = mCurrentAudioSource.clip.length + mCurrentAudioSource.time;
    }
    /// <summary>
    /// With more than one animation, both names point at the first one. After muting and clearing
    /// the shot flag, StopAni therefore restarts that animation at normal speed.
    /// </summary>
    public void SkeletonGraphicEnd()
    {
        // 重置动画信息
        if (skeletonGraphic.SkeletonData.animations.Count > 1)
        {
            mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[0].name;
            mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[0].name;
        }
        // 重置背景音乐 音量
        if (bgAudioSource != null)
            bgAudioSource.volume = 0;
        if (mCurrentAudioSource != null)
            mCurrentAudioSource.volume = 0;//设置音频声音为0
        isPlayShotAnimation = false; //判断是否能播放特效
        StopAni(skeletonGraphic);
    }
    /// <summary>
    /// 更改乐器信息
    /// </summary>
    /// <param name="animationId"></param>
    /// <param name="_audio"></param>
    private void ChangeInstrument(int animationId, AudioSource _audio,Vector3 newPosition)
    {
        skeletonGraphic.transform.localPosition=newPosition;
        mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[animationId].name;
        mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[animationId + 1].name;
        mCurrentAudioSource = _audio;
        mCurrentAudioSource.volume = 1;//设置音频声音为1
        StartAni(skeletonGraphic);
    }
    /// <summary>
    /// 开始播放不同乐器的声效
    /// </summary>
    /// <param name="aniId"></param>
    public void StartInstrument(int aniId, AudioSource audioSource,Vector3 newPosition)
    {
        // A zero vector means the controller's own local position is kept.
        if (newPosition == Vector3.zero)
        {
            newPosition = this.transform.localPosition;
        }

        // The feature shot is posted with the original instrument index, before it is mapped to an
        // animation index.
        ShowFeatureShot(aniId);
        aniId = (int)mInstrumentsAniId[aniId];
        // A mapped animation index of 0 asks for the instrument to be reduced and plays nothing.
        if (aniId == 0)
        {
            IOCManager.Emit<int>("ReductionInstrument", skeletonMouse.SkeletonType, "GetIntNotice", "");
            return ;
        }
        ChangeInstrument(aniId, audioSource,newPosition);
        mFeatureTime = 2;
        UnityEngine.Debug.LogError("mVolume---"+ mVolume);
        AddInstrumentAudioSource(mCurrentAudioSource,true);
    }
    /// <summary>
    /// 测量时传递测量的乐器数据
    /// </summary>
    [System.Obsolete("skeletonType 需要斟酌，原来的是 i ")]
    public void SetInstrumentsTypes(int[] list,int[] alist)
    {
        // alist must be at least as long as list, since it is read with list's indices.
        SetCycles();
        m_InstrumentsTypesCount = list.Length;
        for (int i = 0; i < m_InstrumentsTypesCount; i++)
        {
            mInstrumentsTypes.Add(list[i]);
        }
        for (int i = 0; i < m_InstrumentsTypesCount; i++)
        {
            mInstrumentsAniId.Add(alist[i]);
        }
        this.skeletonMouse.SkeletonType = skeletonId;
    }
    /// <summary>
    /// Play uses index and wait uses index + 1. Marking the SkeletonMouse as special makes its
    /// trigger and mouse-up handlers ignore input. A null clip leaves only the wait animation. For
    /// example, NowNum "3" loads the asset "song_3_12" from "en_children_songs/song_3.ab".
    /// </summary>
    public void SetRoleInstrumentInfo(AudioClip audioClip,int index,string NowNum="")
    {
        SetCycles();
        baseIndex = index + 1;
        skeletonMouse.IsSpecial = true;
        mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[index].name;
        mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[index + 1].name;
        mCurrentAudioSource = singerAudioSource;
        mCurrentAudioSource.clip = audioClip;
        mCurrentAudioSource.volume = 1;
        if (audioClip == null)
        {
            mAnimationPlayName = mAnimationWaitName;
        }
        AddInstrumentAudioSource(mCurrentAudioSource);
        if (bgAudioSource != null && !string.IsNullOrEmpty(NowNum))
        {
            hasBg = true;
            string abTemp = "en_children_songs/" + "song_" + NowNum + ".ab";
            string nameTemo = GetBgClipName(NowNum);
            bgAudioSource.clip = Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>(abTemp, nameTemo);
            bgAudioSource.volume = 1;
            AddInstrumentAudioSource(bgAudioSource, false,true);
        }
        isPlaySong = true;
    }
    /// <summary>
    /// Does nothing until SetRoleInstrumentInfo has prepared a song.
    /// </summary>
    public void StartPlay()
    {
        if (!isPlaySong)
        {
            return;
        }
        if(hasBg)
            bgAudioSource.Play();
        mCurrentAudioSource.Play();
        StartAni(skeletonGraphic);
    }
    #endregion
    public AudioSource CurrentAudioSource
    {
        get { return mCurrentAudioSource; }
    }
    private string GetBgClipName(string num)
    {
       return  "song_"+ num+ "_12";
    }

    /// <summary>
    /// A selectType of 0 gives one cycle and a selectType of 1 gives two.
    /// </summary>
    private void SetCycles() {
        mCycles = selectType + 1;
    }

    /// <summary>
    /// 是否可以发送二段演奏的通知
    /// </summary>
    /// <returns></returns>
    private bool IsSendSecondPlayNotice()
    {
        // True once per play, after the unwrapped time passes one clip length and a background
        // clip exists.
        return (!isPlayShotAnimation && bgAudioSource != null && bgAudioSource.clip != null && mCurrentAudioSource.clip != null && time >= mCurrentAudioSource.clip.length);
    }
    /// <summary>
    /// 添加 INstrumentAudioSource
    /// </summary>
    private void AddInstrumentAudioSource(AudioSource audioSource,bool isChangeSound=false,bool isbg=false)
    {
        // Takes a notice from the pool, fills it, and hands it back through To.
        InstrumentSongNotice instrumentSongNotice = Pooling<InstrumentSongNotice>.From();
        instrumentSongNotice.audioSource = audioSource;
        instrumentSongNotice.IsChangedSound = isChangeSound;
        instrumentSongNotice.IsBg = isbg;
        Pooling<InstrumentSongNotice>.To(instrumentSongNotice);
    }
    /// <summary>
    /// 移除 INstrumentAudioSource
    /// </summary>
    private void RemoveInstrumentAudioSource()
    {
        InstrumentSongNotice instrumentSongNotice = Pooling<InstrumentSongNotice>.From();
        instrumentSongNotice.audioSource = mCurrentAudioSource;
        Pooling<InstrumentSongNotice>.To(instrumentSongNotice);
    }

    private void ShowFeatureShot(int InstrumentIndex)
    {
        FeatureShotNotice featureShotNotice = Pooling<FeatureShotNotice>.From();
        featureShotNotice.FeatureShotId = InstrumentIndex;
        Pooling<FeatureShotNotice>.To(featureShotNotice);
    }

    public void RemoveFeatureShot(int num)
    {
        FeatureShotNotice featureShotNotice = Pooling<FeatureShotNotice>.From();
        featureShotNotice.FeatureShotId = num;
        Pooling<FeatureShotNotice>.To(featureShotNotice);
    }
}
