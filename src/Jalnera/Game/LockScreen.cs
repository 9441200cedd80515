/*
 * Runs the lock screen shown after the play countdown: the player charges a battery by tapping,
 * and once it is full a six-hour rest countdown runs until the screen unlocks itself. Taps arrive
 * through MouseInputer, and each tap's animation ends by raising CurBatteryElectric; at capacity
 * its setter marks the battery full and closes input. From then on, Update lowers CurResidueTime
 * once a second. Its setter mirrors the value into ProfileProxy, updates the text and hour lights,
 * and at zero calls UnLockScreen. Lock state, remaining seconds and a timestamp live in
 * PlayerLocalData under the phone number plus three key constants; they are saved on pause or quit
 * and reloaded on resume to subtract the time spent away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.ObjectPool;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System;

namespace Jalnera.Game
{
    public class LockScreen : MonoBehaviour
    {
        /// <summary>
        /// Shared singleton inputer; input is closed during each tap animation and once the battery
        /// is full.
        /// </summary>
        private MouseInputer mInputer;

        public TextMesh batteryElectricText;
        public TextMesh timeDownText;
        public GameObject hand;

        //自定义数据结构
        public int batteryCapacity = 18;
        public float thresholdClickTime = 1f;
        public bool isBatteryElectricFull;
        [SerializeField]
        private int mCurBatteryElectric;
        /// <summary>
        /// Values at or above batteryCapacity are clamped to it, mark the battery full and close
        /// input; the full-charge sounds and ship entry animation play only while isInit is set, so
        /// a restored full state does not replay them.
        /// </summary>
        public int CurBatteryElectric
        {
            get
            {
                return mCurBatteryElectric;
            }

            set
            {
                mCurBatteryElectric = value;
                if (mCurBatteryElectric >= batteryCapacity)
                {
                    //电池电量充满，状态切换
                    if (isInit)
                    {
                        PlayAudio("map_into_game_sprite01", false, null);
                        PlayAudio("full_battery_02", false,null);
                        chuan.state.SetAnimation(0, "feichuan_xiaoojinru", true).Complete += FeichuangStand;
                    }

                    smallO_Anim.state.SetAnimation(0, "bengchuang", false);

                    mCurBatteryElectric = batteryCapacity;
                    isBatteryElectricFull = true;
                    mInputer.CloseInput();
                }

                if (mCurBatteryElectric > 0)
                {
                    // Index is charge minus one, so electricScale needs at least batteryCapacity
                    // entries: a charge of 5 uses electricScale[4], a full 18 uses
                    // electricScale[17], and zero skips the tween.
                    electricShow.transform.DOScaleY(electricScale[mCurBatteryElectric - 1], 0.2f);
                }

                batteryElectricText.text = mCurBatteryElectric.ToString();
            }
        }
        public LayerMask mLayerMask;

        public SkeletonAnimation chuan;

        public SkeletonAnimation button_Anim;
        public SkeletonAnimation smallO_Anim;

        public Color electricFullColor;
        [SerializeField]
        private List<SpriteRenderer> m_batteryLights;

        //时间锁屏状态

        public int totalTimeDown = 21600;

        public Color timedownLightColor_Null;
        public Color timedownLightColor_Half;
        public Color timedownLightColor_Full;
        [SerializeField]

        private List<SpriteRenderer> m_TimeDownLights;
        ProfileProxy mProfileProxy;

        public SpriteRenderer electricShow;

        [SerializeField]
        private List<float> electricScale;
        /// <summary>
        /// True from the start of ShowLockScreen until a saved full state is restored; gates the
        /// full-charge effects in CurBatteryElectric.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Sent as the client lock time when the screen unlocks.
        /// </summary>
        public int setTime = 1200;
        [SerializeField]
        private float curInputTime;

        /// <summary>
        /// Seconds since the last bubble sound, accumulated by BalloonAudio.
        /// </summary>
        private float bt = 0;
        [SerializeField]
        private int m_CurResidueTime;
        DG.Tweening.Tweener m_FlashLight;

        private bool isPlayWaitAudio = true;
        /// <summary>
        /// Last light index applied by CurResidueTime; starting at -1 makes the first assignment
        /// start the flash tween.
        /// </summary>
        private int curHour = -1;
        /// <summary>
        /// Fraction of a second accumulated by TimeDown.
        /// </summary>
        private float t;
        private PlayerLocalData mLocalData;
        /// <summary>
        /// Runs after the ship entry animation completes and switches the ship to its looping idle.
        /// </summary>
        private void FeichuangStand(TrackEntry trackEntry)
        {
            chuan.state.Complete -= FeichuangStand;
            chuan.state.SetAnimation(0, "feichuan-suijiao_daiji", true);
        }

        public List<AudioClip> lockScreenClips;

        /// <summary>
        /// The phone number read here prefixes every PlayerLocalData key; with no proxy, cellphone
        /// keeps its serialized value.
        /// </summary>
        private void Awake()
        {

            mLocalData = Singletons<PlayerLocalData>.Instance;

            mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            if (mProfileProxy!=null) {
                cellphone = mProfileProxy.CellPhone;
            }
        }
        // Use this for initialization
        private void Start()
        {
            StopBGM("ui_bg");
            ShowLockScreen();
            PlayAudio("sleep_bg", true, null,0.4f);
            PlayAudio("rest_Gear",true,null);
        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// Saved state "TRUE" restores the full battery without effects; anything else empties it
        /// and waits for the low-battery clip to finish before Open enables tapping. Remaining time
        /// comes from ProfileProxy when positive, otherwise falls back to totalTimeDown.
        /// </summary>
        public void ShowLockScreen()
        {

            isPlayWaitAudio = true;
            isInit = true;
            SetAudioClips();
            //初始化-可触碰按钮 (事件分发器-触发总开关)
            mInputer = Singletons<MouseInputer>.Instance;
            mInputer.Init(false, 1, mLayerMask);
            mInputer.onClickObjDown = ClickDownCharge;

            if (mProfileProxy != null)
            {
                mProfileProxy.GetLockTime();
                if (mProfileProxy.LockResidueTime > 0)
                {
                    CurResidueTime = mProfileProxy.LockResidueTime;
                }
            }
            string lockstate = mLocalData.GetLocalStringData(cellphone+LOCK_STATE);
            isBatteryElectricFull = (lockstate == "TRUE");
            if (isBatteryElectricFull)
            {
                // Cleared before setting the charge so the setter skips the full-charge sounds and
                // animation.
                isInit = false;
                chuan.state.SetAnimation(0, "feichuan-suijiao_daiji", true);

                CurBatteryElectric = batteryCapacity;
                electricShow.transform.DOScaleY(electricScale[electricScale.Count - 1], 0.1f);
                smallO_Anim.state.SetAnimation(0, "bengchuang", false);
                mInputer.CloseInput();
            }
            else
            {
                electricShow.transform.DOScaleY(0, 0.1f);
                PlayAudio("low_battery01", false, Open);
                chuan.state.SetAnimation(0, "feichuan-kong_daiji_beifen", false);
                m_batteryLights[0].color = electricFullColor;

                // With isInit still true and zero charge, the setter only updates the text;
                // charging up from here later plays the full-charge effects.
                CurBatteryElectric = 0;
            }
            if (mProfileProxy != null && mProfileProxy.LockResidueTime>0) {
                CurResidueTime = mProfileProxy.LockResidueTime;
            }
            if (CurResidueTime <= 0)
            {
                // Goes through the setter, so the fallback 21600 is also written into
                // ProfileProxy.
                CurResidueTime =totalTimeDown;
            }
        }

        /// <summary>
        /// Completion callback of the low-battery clip: shows the hint hand and allows the first
        /// tap.
        /// </summary>
        private void Open()
        {
            hand.SetActive(true);
            mInputer.OpenInput();
        }

        /// <summary>
        /// Input stays closed until the small O jump animation completes; SmollJumpComplete then
        /// adds one charge per finished tap.
        /// </summary>
        private void ClickDownCharge(InputData arg0)
        {
            if (hand.activeSelf)
            {
                hand.SetActive(false);
            }
            PlayAudio("rest_click", false, null);
            StartCoroutine(PlayAudioDelay("rest_charge",0.05f));
            StartCoroutine(PlayAudioDelay("rest_down",1.1f));

            button_Anim.state.SetAnimation(0, "bengchuang_anniu_anxia", false).Complete += ButtonDownComplete;
            smallO_Anim.state.SetAnimation(0, "bengchuang_xiaoobeng", false).Complete += SmollJumpComplete;

            mInputer.CloseInput();
        }

        /// <summary>
        /// Staggers the charge and release sounds 0.05 s and 1.1 s after the click sound.
        /// </summary>
        IEnumerator PlayAudioDelay(string audioName,float delay) {
            yield return new WaitForSeconds(delay);
            PlayAudio(audioName,false, null);
        }
        private void ButtonDownComplete(TrackEntry trackEntry)
        {
            button_Anim.state.Complete -= ButtonDownComplete;
            button_Anim.state.SetAnimation(0, "bengchuang_anniu", true);
        }
        /// <summary>
        /// OpenInput runs before the increment so that on the last charge the setter's CloseInput
        /// comes later and the full battery stays untappable.
        /// </summary>
        private void SmollJumpComplete(TrackEntry trackEntry)
        {
            smallO_Anim.state.Complete -= SmollJumpComplete;
            mInputer.OpenInput();
            smallO_Anim.state.SetAnimation(0, "bengchuang_xiaoodaiji", true);
            CurBatteryElectric++;
        }

        private void ClickUpCharge(InputData arg0)
        {
            if (curInputTime < thresholdClickTime)
            {
                CurBatteryElectric++;
            }
            else
            {
                CurBatteryElectric++;
            }

            curInputTime = 0f;
        }

        private void ClickStayCharge(GameObject arg0)
        {
            curInputTime += Time.deltaTime;
        }

        /// <summary>
        /// The inputer is polled every frame; the countdown and patience clips run only once the
        /// battery is full.
        /// </summary>
        private void Update()
        {
            if (mInputer != null)
            {
                mInputer.CheckInteracting();
            }

            if (isBatteryElectricFull)
            {
                TimeDown();

                // isPlayWaitAudio blocks a new patience clip until the playing one's callback sets
                // it back; integer Random.Range(0,2) returns 0 or 1, picking one of the two clips.
                if (Input.GetMouseButtonDown(0) && isPlayWaitAudio)
                {
                    isPlayWaitAudio = false;
                    if (UnityEngine.Random.Range(0,2)==0)
                    {
                        PlayAudio("patience01", false, () => { isPlayWaitAudio = true; }, 1f, 6f);
                    }
                    else {
                        PlayAudio("patience02", false, () => { isPlayWaitAudio = true; }, 1f, 6f);
                    }
                }
            }

            BalloonAudio();
        }

        /// <summary>
        /// Plays a bubble sound every 1.867 s of frame time; resetting to 0 discards the overshoot,
        /// so the period runs slightly long.
        /// </summary>
        private void BalloonAudio()
        {
            bt += Time.deltaTime;
            if (bt >= 1.867f)
            {
                PlayAudio("rest_bubble_fly", false, null);
                bt = 0;
            }
        }

        public string cellphone;

        /// <summary>
        /// Suffixes appended to cellphone to form PlayerLocalData keys; LockGame writes the same
        /// keys.
        /// </summary>
        public const string LOCK_STATE = "lock_state";
        public const string LOCK_RESIDUETIME = "lock_residueTime";
        public const string LOCK_PRE_TIMESTAMP = "lock_pre_timestamp";

        //自定义属性
        public int CurResidueTime
        {
            get { return m_CurResidueTime; }
            // Every assignment, including each per-second tick, mirrors the value into
            // ProfileProxy and redraws the text and lights; reaching exactly 0 unlocks.
            set
            {
                m_CurResidueTime = value;
                //如地主需要获取当前剩余锁屏时间，通过ProfileProy中的LockResidueTime获取

                if (mProfileProxy != null)
                {
                    mProfileProxy.LockResidueTime = m_CurResidueTime;
                }
                if (m_CurResidueTime >= 0)
                {
                    timeDownText.text = SecondToTime(m_CurResidueTime);

                    if (m_CurResidueTime == 0)
                    {
                        isBatteryElectricFull = false;
                        UnLockScreen();
                    }
                }

                // Hour index from the remaining seconds: 21600 gives 5 - 6 = -1, clamped to 0;
                // 14400 gives 5 - 4 = 1; 3599 gives 5 - 0 = 5.
                int _curHour = 5 - m_CurResidueTime / 3600;
                if (_curHour == -1)
                {
                    _curHour = 0;
                }
                // Requires at least six lights. Lights up to the index are shown. The current one
                // gets a yoyo fade, restarted only when the index changes. Earlier ones take the
                // Null color at index 1, Half at 2, and Full at 3 or more. Lights above the index
                // are left untouched.
                for (int i = 0; i < 6; i++)
                {
                    if (i <= _curHour)
                    {
                        m_TimeDownLights[i].gameObject.SetActive(true);
                        if (i == _curHour)
                        {
                            m_TimeDownLights[i].color = timedownLightColor_Null;
                            if (curHour != _curHour)
                            {
                                if (m_FlashLight != null)
                                {
                                    m_FlashLight.Kill(false);
                                }

                                m_FlashLight = m_TimeDownLights[i].DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }

                        }
                        else
                        {
                            if (_curHour == 1)
                            {
                                m_TimeDownLights[i].color = timedownLightColor_Null;
                            }
                            else if (_curHour == 2)
                            {
                                m_TimeDownLights[i].color = timedownLightColor_Half;
                            }
                            else
                            {
                                m_TimeDownLights[i].color = timedownLightColor_Full;
                            }
                        }

                    }
                }

                curHour = _curHour;
            }
        }

        /// <summary>
        /// Clears the saved lock state, reports setTime as the client lock time and announces the
        /// close; destroying the object half a second later also runs OnDisable, which disposes the
        /// inputer.
        /// </summary>
        void UnLockScreen()
        {
            Debug.Log("=====>>>>时间到___<<解锁>>");
            Singletons<PlayerLocalData>.Instance.UpdateLocalData(cellphone+LOCK_STATE, "FALSE");


            ClientLockDownTimeNotice clientLockDownTimeNotice = Pooling<ClientLockDownTimeNotice>.From();
            clientLockDownTimeNotice.SetTimeForClientLock(setTime);
            Pooling<ClientLockDownTimeNotice>.To(clientLockDownTimeNotice);

            Singletons<NoticeManager>.Instance.SendNotice((int)NoticeID.LockGameScreenClose);
            StopBGM("sleep_bg");
            GameObject.Destroy(this.gameObject,0.5f);
        }


        private void TimeDown()
        {
            // Resetting t to 0 rather than subtracting 1 drops the overshoot, so each tick takes
            // slightly over a second.
            t += Time.deltaTime;
            if (t > 1)
            {
                CurResidueTime--;
                t = 0;
            }
        }

        /// <summary>
        /// Seconds are dropped: 3725 gives hour 1 and minute 2, shown as "01 : 02".
        /// </summary>
        private string SecondToTime(int s)
        {
            int hour = s / 3600;
            int min = (s - hour * 3600) / 60;

            return string.Format("{0:D2} : {1:D2}", hour, min);
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        public int GetTimeStamp()
        {
            System.DateTime time1 = System.DateTime.Now;//当前系统时间

            // Seconds from a fixed local clock base of 1970-01-01 08:00 to now, rounded by
            // Convert.ToInt32; GetLockTime subtracts a stored value from a fresh one, so there
            // only the elapsed difference counts.
            System.DateTime dt = new System.DateTime(1970, 1, 1, 8, 0, 0);
            return System.Convert.ToInt32((time1 - dt).TotalSeconds);
        }

        /// <summary>
        /// Runs from OnDisable; clears the charge field directly, without the setter's tweens and
        /// text update.
        /// </summary>
        private void ResetLockScreen()
        {
            mInputer.Dispose();
            mCurBatteryElectric = 0;
            isPlayWaitAudio = false;
        }

        private void OnApplicationQuit()
        {
            SaveTime();
        }


        /// <summary>
        /// Going to the background saves; returning recomputes the remaining time from the saved
        /// timestamp, but only while the battery is full.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                SaveTime();
            }
            else
            {
                if (isBatteryElectricFull)
                {
                    GetLockTime();
                }
            }
        }

        /// <summary>
        /// A non-negative remaining time stores "TRUE" with the seconds and the current timestamp;
        /// this branch also runs before the battery is full, because ShowLockScreen always leaves a
        /// positive time.
        /// </summary>
        void SaveTime()
        {
            if (m_CurResidueTime >= 0)
            {
                mLocalData.UpdateLocalData(cellphone+LOCK_STATE, "TRUE");

                mLocalData.UpdateLocalData(cellphone+LOCK_RESIDUETIME, CurResidueTime);
                mLocalData.UpdateLocalData(cellphone+LOCK_PRE_TIMESTAMP, GetTimeStamp());
            }
            else
            {
                mLocalData.UpdateLocalData(cellphone+LOCK_STATE, "FALSE");
            }
        }

        /// <summary>
        /// Example: 7200 s saved and a resume 1800 s later leaves 7200 - 1800 = 5400. If the
        /// elapsed time reaches the saved amount, assigning 0 unlocks through the setter and the
        /// state is stored as "FALSE".
        /// </summary>
        void GetLockTime()
        {
            if (mLocalData.GetLocalStringData(cellphone+LOCK_STATE) == "TRUE")
            {
                int rTime = mLocalData.GetLocalIntData(cellphone+LOCK_RESIDUETIME);
                int pTime = mLocalData.GetLocalIntData(cellphone+LOCK_PRE_TIMESTAMP);
                int timeInterval = GetTimeStamp() - pTime;

                int realResidueTime = rTime - timeInterval;

                if (realResidueTime > 0)
                {
                    CurResidueTime = realResidueTime;
                }
                else
                {
                    CurResidueTime = 0;
                    mLocalData.UpdateLocalData(cellphone+LOCK_STATE, "FALSE");
                }
            }
        }

        /// <summary>
        /// Registers lockScreenClips with the sound system under "ActiveAudioList"; ShowLockScreen
        /// calls it before its own audio calls.
        /// </summary>
        public void SetAudioClips()
        {
            "ActiveAudioList".Var(lockScreenClips).VarEnd<ISoundNotice>("SoundNotice", null, false);
        }
        /// <summary>
        /// Borrows a pooled SoundNotice, forwards the name, BGM flag, completion callback, volume
        /// and interval, then returns it to the pool.
        /// </summary>
        public void PlayAudio(string _audioName, bool isBGM = false, Action action = null, float _Vum = 1f, float _interval = 0f)
        {
            var mSoundNotice = Pooling<SoundNotice>.From();
            mSoundNotice.PlayAudio(_audioName, isBGM, action, _Vum, _interval);
            Pooling<SoundNotice>.To(mSoundNotice);
        }

        /// <summary>
        /// Sends a StopBGM sound notice for the named track with a true flag.
        /// </summary>
        public void StopBGM(string bgmname)
        {
            "StopBGM".Var(bgmname).Var(true).VarEnd<ISoundNotice>("SoundNotice", null, false);
        }

        /// <summary>
        /// Runs on disable and on destroy, releasing the inputer through ResetLockScreen.
        /// </summary>
        void OnDisable()
        {
            ResetLockScreen();
        }
    }
}
