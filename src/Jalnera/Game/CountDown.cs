/*
 * Shows an activity's remaining time on screen and shows or hides the activity's objects. Start
 * registers with ProxyModulesData as an observer, builds open and close message ids from
 * m_ActivityType and asks the proxy to send the open message. Notify reacts to those ids. Close
 * hides the objects and sends a close notice. Open shows them, reads the remaining seconds and
 * starts a one-second timer chain that decrements SurplusTime. Subclasses format the displayed
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class CountDown : MonoBehaviour, ICountDown, IObserver
    {
        #region GetSet
        [SerializeField]
        protected int m_ActivityType = -1;
        [SerializeField]
        protected Text m_SurplusTimeText;
        [SerializeField]
        protected GameObject[] m_RelateToObjs;
        public int SurplusTime { get; set; }
        public int ActivityType { get; set; }
        public int OpenMessage { get; set; }
        public int CloseMessage { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsClose { get; set; }
        private ProxyModulesData mProxyModulesData;
        private bool mTimerPending;
        #endregion
        #region Method

        void Start()
        {
            mProxyModulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            mProxyModulesData.Register(this);
            // Message ids are only built for a positive type; otherwise both stay 0.
            if (m_ActivityType > 0)
            {
                OpenMessage = ProxyModulesData.GetActivityShowMessage(Consts.PROXY_NOTICE_OPEN_ACTIVITY_BTNS, m_ActivityType);
                CloseMessage = ProxyModulesData.GetActivityShowMessage(Consts.PROXY_NOTICE_CLOSE_ACTIVITY_BTNS, m_ActivityType);
            }
            mProxyModulesData.Notify(OpenMessage);
        }

        void OnDestroy()
        {
            // Unregisters only if Start has run and set the proxy.
            mProxyModulesData?.UnRegister(this);
        }

        /// <summary>
        /// 根据活动类型时间动态显示不同的倒计时格式
        /// </summary>
        public virtual void ShowSurplusTime()
        {
            // Starting from 2, ticks give 1 and then 0, and the chain stops. The list request is
            // only made when a countdown starts with SurplusTime already at 0 or below.
            SurplusTime -= 1;
            if (SurplusTime < 0)
            {
                IOCExtensions.Appoints<INotice>("GetActivityList", "Notice");
            }
        }

        /// <summary>
        /// 倒计时
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public virtual string SecondToTime(int s)
        {
            return "";
        }

        /// <summary>
        /// Start count down
        /// </summary>
        private void StartCountDown()
        {
            ShowSurplusTime();
            // The chain of one-second timers ends as soon as SurplusTime is no longer positive.
            // A start while a timer is pending keeps that one chain.
            if (SurplusTime > 0 && !mTimerPending)
            {
                mTimerPending = true;
                UIUtils.TimerCount(1, OnTimerTick);
            }
        }

        private void OnTimerTick()
        {
            mTimerPending = false;
            StartCountDown();
        }

        /// <summary>
        /// 获取数据更新
        /// </summary>
        public void Notify(INotice body = null)
        {
            // Close is tested first, so when both ids are equal, as when both are 0 with no type
            // set, close wins. A null body matches neither.
            if (body?.Name == CloseMessage)
            {
                CloseObjAndRelateToObjs();
                IOCManager.SendNotice(Consts.PROXY_NOTICE_CLOSE_ACTIVITY_BTNS);
            }
            else if (body?.Name == OpenMessage)
            {
                IsClose = false;
                OpenObjAndRelateToObjs();
                SetSurplusTime();
                StartCountDown();
            }
        }

        /// <summary>
        /// 如果没时间了 则关掉
        /// </summary>
        private void CloseObjAndRelateToObjs()
        {
            ManagementObjAndRelateToObjs(false);
        }

        /// <summary>
        /// 开启
        /// </summary>
        private void OpenObjAndRelateToObjs()
        {
            ManagementObjAndRelateToObjs(true);
        }

        /// <summary>
        /// 设置是否可见
        /// </summary>
        /// <param name="value"></param>
        private void ManagementObjAndRelateToObjs(bool value)
        {
            gameObject.SetActive(value);
            // Every element of m_RelateToObjs must be set, since each one is toggled directly.
            int len = m_RelateToObjs.Length;
            for (int i = 0; i < len; i++)
            {
                m_RelateToObjs[i].SetActive(value);
            }
        }

        /// <summary>
        /// 设置剩余时间
        /// </summary>
        private void SetSurplusTime()
        {
            SurplusTime = ProxyModulesData.GetActivityTime(m_ActivityType);
        }

        void OnApplicationPause(bool pause)
        {
            // Pausing zeroes the time. Resuming re-reads it from the activity data, which is based
            // on the device clock, and restarts the countdown.
            if (pause)
            {
                SurplusTime = 0;
            }
            else
            {
                SetSurplusTime();
                StartCountDown();
            }
        }
        #endregion
        #region Empty Method
        public ProxyModulesData ProxyModulesData
        {
            get
            {
                // Fetched lazily, so SetSurplusTime works even before Start has run.
                if (mProxyModulesData == null) mProxyModulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
                return mProxyModulesData;
            }
        }
        #endregion
    }

    public class GeneralCountDown : CountDown
    {
        public override void ShowSurplusTime()
        {
            base.ShowSurplusTime();
            if (m_SurplusTimeText != null) m_SurplusTimeText.text = SecondToTime(this.SurplusTime);
        }
        public override string SecondToTime(int s)
        {
            string datetime = string.Empty;
            // Splits seconds into hours, minutes and seconds, so 3725 gives 01:02:05. Hours are
            // not capped at 24.
            int dt = s / 3600;
            int temp_minute = (s - dt * 3600) / 60;
            int ds = s - dt * 3600 - temp_minute * 60;
            datetime = string.Format("{0:D2}:{1:D2}:{2:D2}", dt, temp_minute, ds);
            return datetime;
        }
    }

    public class SpecialCountDown : CountDown
    {
        public override void ShowSurplusTime()
        {
            base.ShowSurplusTime();
            if (m_SurplusTimeText != null) m_SurplusTimeText.text = SecondToTime(this.SurplusTime);
        }
        public override string SecondToTime(int s)
        {
            string datetime = string.Empty;
            // Whole days only: 90000 seconds shows one day left, and anything under 86400 shows
            // the less-than-one-day text.
            var dt = s / (24 * 3600);
            if (dt > 0) datetime = string.Format("剩余{0}天", dt);
            else datetime = "不足1天";
            return datetime;
        }
    }
}
