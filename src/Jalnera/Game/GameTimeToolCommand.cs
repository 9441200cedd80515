/*
 * Measures play time for games and converts between timestamps and dates, driven by sub-commands
 * carried on a GameTimeNotice. Starting a game timer launches a coroutine that adds each frame's
 * delta to the used time and, while the residue flag is on, to the residue time. Ending the timer
 * reports the used time rounded down to hundredths and registers CheckClientLock with the
 * GameUpdater again. That check is first registered on login and is removed whenever timing
 * starts. A stop-timeline notice can pause or resume counting without changing the residue flag.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;
using System.Collections;
using UnityEngine;


namespace Jalnera.Game
{
    public class GameTimeToolCommand : Command
    {
        public const int SUB_GET_TIMESTAMP = 0;
        public const int SUB_START_GAMETIMER = 1;
        public const int SUB_END_GAMETIMER = 2;
        public const int SUB_GET_TIME_FROM_TIMESTAMP = 3;
        public const int SUB_GET_USE_TIME_IN_PURSE = 4;

        [SerializeField] private float m_UsedTime;
        [SerializeField] private bool m_IsTimer = false;

        /// <summary>
        /// Residue time accumulated since the last commit; CommitResidueTime sets it back to zero
        /// once a profile proxy is available.
        /// </summary>
        [SerializeField] private float m_ResidueTime = 0;
        [SerializeField] private bool m_isResidueTimeStarted = false;

        public override void InitCommand(Framework.Interfaces.IController controller)
        {
            base.InitCommand(controller);
            mNoticeManager.Register(Consts.NOTICE_LOGIN_SUCCEED, OnLoginSuccess);
            mNoticeManager.Register(Consts.NOTICE_STOP_TIMELINE, OnStopTimeline);
        }

        protected override void Purge()
        {
            base.Purge();
            if (mNoticeManager == null)
            {
                return;
            }

            mNoticeManager.Unregister(Consts.NOTICE_LOGIN_SUCCEED, OnLoginSuccess);
            mNoticeManager.Unregister(Consts.NOTICE_STOP_TIMELINE, OnStopTimeline);
            mProfile = null;
        }

        private void OnStopTimeline(ref Framework.Interfaces.INotice param)
        {
            var current = param as CommonValueNotice<bool>;
            // A true value pauses counting, because the coroutine exits at its next loop check;
            // false resumes it by restarting the coroutine.
            m_IsTimer = !current.Value;
            if (!current.Value)
            {
                StartGameTimer();
            }
        }

        private void OnLoginSuccess(ref Framework.Interfaces.INotice param)
        {
            if (Singletons<GameUpdater>.Instance == null)
            {
                Debug.LogError("This is TWO");
            }

            Singletons<GameUpdater>.Instance.Add(CheckClientLock, "");
        }

        private void GamingTimer(ref GameTimeNotice notice, bool isStart)
        {
            // A logged-in child's play time (LockGame's, fetched when the child enters the game) runs while a game is timed:
            // its start and its end toggle the lock game's count (2093), which sends the time left to the server on a pause.
            if (isStart != m_isResidueTimeStarted && Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                // Only a real change of state by a logged-in player sends the calculate notice, so
                // starting twice in a row sends it once.
                mNoticeManager.SendNotice(Consts.NOTICE_CAL_GAME_TIME);
            }
            m_IsTimer = isStart;
            m_isResidueTimeStarted = isStart;
            if (m_IsTimer)
            {
                if (notice.isResetTime)
                {
                    // The reset happens before the coroutine restarts, so the new count begins at
                    // zero.
                    ResetTime();
                }
                StartGameTimer();
                Singletons<GameUpdater>.Instance.Remove(CheckClientLock, "");

            }
            else
            {
                // Rounded down to hundredths: 12.3456 seconds becomes 1234.56, floors to 1234 and
                // is reported as 12.34.
                notice.usedTime = Mathf.Floor(m_UsedTime * 100) / 100.0f;
                if (notice.isResetTime)
                {
                    ResetTime();
                }
                CommitResidueTime();
            }
        }

        private void CommitResidueTime()
        {
            CheckProfileEmpty();
            if (mProfile == null)
            {
                return;
            }

            m_ResidueTime = 0;
            // Hands the lock check back to the GameUpdater now that timing has ended; this is
            // skipped when no profile proxy exists.
            Singletons<GameUpdater>.Instance.Add(CheckClientLock, "");
        }

        public override void Execute(Framework.Interfaces.ICommandParam param)
        {
            base.Execute(param);
            GameTimeNotice notice = param as GameTimeNotice;
            switch (param.SubCommand)
            {

                case SUB_GET_TIMESTAMP:
                    notice.timeStamp = GetTimeStamp().ToString();
                    break;
                case SUB_START_GAMETIMER:
                    GamingTimer(ref notice, true);
                    break;
                case SUB_END_GAMETIMER:
                    GamingTimer(ref notice, false);
                    break;
                case SUB_GET_TIME_FROM_TIMESTAMP:
                    // timeStamp must hold a decimal integer; int.Parse throws otherwise.
                    notice.datatime = GetDateTime(int.Parse(notice.timeStamp));
                    break;
                case SUB_GET_USE_TIME_IN_PURSE:
                    // This sub-command expects a CommonValueNotice<float> rather than a
                    // GameTimeNotice, and it receives the total used time unrounded.
                    var valuenotic = param as CommonValueNotice<float>;
                    valuenotic.Value = m_UsedTime;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public int GetTimeStamp()
        {
            DateTime dtime = DateTime.Now;
            // Seconds are counted from 08:00 on 1 January 1970 on the device's local clock, so on
            // a UTC+8 clock the result equals Unix time; Convert.ToInt32 throws once the value
            // passes int.MaxValue.
            DateTime st = new DateTime(1970, 1, 1, 8, 0, 0);
            TimeSpan tt = (dtime - st);
            return Convert.ToInt32(tt.TotalSeconds);
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        private DateTime GetDateTime(int timeStamp)
        {
            // A tick is 100 ns, so multiplying by 10,000,000 turns seconds into ticks: a timestamp
            // of 60 becomes 600,000,000 ticks, one minute after the local epoch.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = ((long)timeStamp * 10000000);
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        public void StartGameTimer()
        {
            // Every call replaces any counting coroutine that is still running, so time is
            // added once per frame.
            if (mTimerRoutine != null)
            {
                StopCoroutine(mTimerRoutine);
            }
            mTimerRoutine = StartCoroutine(GameTimer());
        }
        public IEnumerator GameTimer()
        {
            while (m_IsTimer)
            {
                // Waits a frame before adding time; if m_IsTimer turns false during that wait, the
                // frame's delta is still counted before the loop ends.
                yield return 0;
                mTimeDelta = Time.deltaTime;
                m_UsedTime += mTimeDelta;

                if (m_isResidueTimeStarted)
                {
                    m_ResidueTime += mTimeDelta;
                }
            }
        }

        private void CheckProfileEmpty()
        {
            if (mProfile == null)
            {
                mProfile = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }
        }

        private void CheckClientLock(int time)
        {
            if (m_IsTimer)
            {
                return;
            }
            CheckProfileEmpty();
            // The counter only grows while no game is being timed, and it is zeroed after more
            // than one second once the profile's ResidueTime is not negative.
            mTimeCount += Time.deltaTime;

            if (mProfile == null)
            {
                return;
            }
            if (mTimeCount > 1 && mProfile.ResidueTime >= 0)
            {
                mTimeCount = 0;
            }
        }

        private float mTimeDelta;
        private float mTimeCount;
        private Coroutine mTimerRoutine;
        public void ResetTime()
        {
            m_UsedTime = 0;
        }
        private ProfileProxy mProfile;

        public override int Name => Consts.COMMAND_GAME_TIME;
    }
}
