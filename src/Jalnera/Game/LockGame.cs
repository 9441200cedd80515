/*
 * Counts down the play time before the lock screen appears, then loads that screen. Start
 * subscribes four handlers to NoticeManager: one sets the countdown length, one toggles a
 * FramesTimer between running and paused, one asks ClientLockDownTimeNotice for the stored time,
 * and one loads the screen. When the timer runs out, DisposTimer writes a six-hour lock into
 * ProfileProxy and into PlayerLocalData, under keys LockScreen also reads. It then sends
 * ShowLockGameScreen, which lands back in ShowLock and instantiates the lock screen prefab.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using UnityEngine;

namespace  Jalnera.Game
{
    public class LockGame : MonoBehaviour
    {
        /// <summary>
        /// Countdown length handed to a new FramesTimer; GetLockTime overwrites it, and while it is
        /// zero or less, BeginTiming notices are ignored.
        /// </summary>
        public float time = 5;
        private bool isLoad = true;
        FramesTimer timer;
        /// <summary>
        /// When true, the next BeginTiming builds a fresh FramesTimer from the current time;
        /// DisposTimer sets it back, so a finished countdown is never resumed.
        /// </summary>
        private bool newTimer = true;
        private bool isFirstGetTime = true;

        private int gameID = 900001;

        private GameObject clientPage;

        string abUrl = string.Empty;
        string abName = string.Empty;
        /// <summary>
        /// True while the timer is counting; OnApplicationPause pauses or resumes only when this is
        /// set.
        /// </summary>
        private bool calTime;

        ProxyEnMissions proxyEnMissions;
        ProfileProxy mProfileProxy;

        void Start()
        {
            NoticeManager noticeManager = Singletons<NoticeManager>.Instance;
            noticeManager.Register((int)NoticeID.ClientLockDownTimeNotification, GetLockTime);
            noticeManager.Register((int)NoticeID.BeginTiming, CalTime);

            noticeManager.Register((int)NoticeID.RequestLockGameTiming, RequestGameTime);
            noticeManager.Register((int)NoticeID.ShowLockGameScreen, ShowLock);
        }

        /// <summary>
        /// Each BeginTiming notice flips calTime, so notices alternate between start/resume and
        /// pause; a pause reports the remaining time through OnTimerPause.
        /// </summary>
        private void CalTime(ref INotice param)
        {
            if (time > 0)
            {
                calTime = !calTime;
                if (calTime)
                {
                    if (newTimer)
                    {
                        timer = new FramesTimer(time, 1);
                        timer.Start(DisposTimer, null);
                        newTimer = false;
                    }
                    else
                    {
                        timer.GoOn();
                    }
                }
                else
                {
                    timer.Pause(OnTimerPause);
                }
            }
        }

        /// <summary>
        /// Expects a CommonValueNotice&lt;float&gt;; since the float is passed by value, the new
        /// length applies only to the next fresh timer, not one already created.
        /// </summary>
        private void GetLockTime(ref INotice param)
        {
            float newtime = (param as CommonValueNotice<float>).Value;
            time = newtime;
        }

        /// <summary>
        /// Completion callback of the timer: resets the timer flags so the next BeginTiming starts
        /// over, then stores the lock and asks for the lock screen.
        /// </summary>
        private void DisposTimer()
        {
            timer.Dispose();
            newTimer = true;
            calTime = false;
            if (mProfileProxy == null)
            {
                mProfileProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }

            // 6 * 3600 = 21600 seconds, matching LockScreen.totalTimeDown's default.
            mProfileProxy.LockResidueTime = 6 * 3600;

            // Keys are the phone number plus LockScreen's constants, so LockScreen.ShowLockScreen
            // reads state "TRUE" and opens already charged and counting down.
            Singletons<PlayerLocalData>.Instance.UpdateLocalData(mProfileProxy.CellPhone + LockScreen.LOCK_STATE, "TRUE");
            Singletons<PlayerLocalData>.Instance.UpdateLocalData(mProfileProxy.CellPhone + LockScreen.LOCK_RESIDUETIME, mProfileProxy.LockResidueTime);
            Singletons<PlayerLocalData>.Instance.UpdateLocalData(mProfileProxy.CellPhone + LockScreen.LOCK_PRE_TIMESTAMP, -1);
            ClientLockDownTimeNotice clientLockDownTimeNotice = Pooling<ClientLockDownTimeNotice>.From();
            // Reports zero remaining client lock time before the screen is requested.
            clientLockDownTimeNotice.SetTimeForClientLock(0);
            Pooling<ClientLockDownTimeNotice>.To(clientLockDownTimeNotice);
            Singletons<NoticeManager>.Instance.SendNotice((int)NoticeID.ShowLockGameScreen);
        }
        private void ShowLock(ref INotice param)
        {
            SimpleLoader loader = new SimpleLoader() { IsAutoRelease = true };
            loader.OnLoaded += Loader_OnLoaded;
            loader.AddABUpdate("lockscreen/lockscreen.ab", "lockscreen.ab", true, true);
        }


        /// <summary>
        /// Unsubscribes first so the handler runs once per load; the page is parented to the main
        /// camera and placed 6.5 units along its local z so it sits in front of the view.
        /// </summary>
        private void Loader_OnLoaded(SimpleLoader obj)
        {
            obj.OnLoaded -= Loader_OnLoaded;
            abUrl = "lockscreen/lockscreen.ab";

            GameObject pageGo = Singletons<AssetBundlesManager>.Instance.GetAB(ref abUrl).LoadAsset<GameObject>("lockscreen");
            clientPage = (GameObject)GameObject.Instantiate(pageGo,Camera.main.transform);
            clientPage.transform.localPosition = new Vector3(0,0,6.5f);

            Singletons<NoticeManager>.Instance.SendNotice((int)NoticeID.LockGameScreenShow);
        }
        /// <summary>
        /// Integer division by 1000 drops the remainder: 2500 reports 2.
        /// </summary>
        private void OnTimerPause(int itme)
        {
            ClientLockDownTimeNotice clientLockDownTimeNotice = Pooling<ClientLockDownTimeNotice>.From();
            clientLockDownTimeNotice.SetTimeForClientLock(itme / 1000);
            Pooling<ClientLockDownTimeNotice>.To(clientLockDownTimeNotice);
        }
        private void RequestGameTime(ref INotice notice)
        {
            ClientLockDownTimeNotice clientLockDownTimeNotice = Pooling<ClientLockDownTimeNotice>.From();
            clientLockDownTimeNotice.GetTimeForClientLock();
            Pooling<ClientLockDownTimeNotice>.To(clientLockDownTimeNotice);
        }
        /// <summary>
        /// Pauses through OnTimerPause so the remaining time is reported before exit.
        /// </summary>
        void OnApplicationQuit()
        {
            if (timer != null)
            {
                timer.Pause(OnTimerPause);
            }
        }
        /// <summary>
        /// Pausing here passes no callback, so backgrounding reports nothing; both branches act
        /// only while calTime says the timer is counting.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (timer != null && calTime)
                {
                    timer.Pause(null);
                }
            }
            else
            {
                if (timer != null && calTime)
                {
                    timer.GoOn();
                }
            }
        }
    }
}
