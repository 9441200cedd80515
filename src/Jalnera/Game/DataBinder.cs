/*
 * Connects a UI listener to a data proxy found by the integer ProxyName. Once the dependency
 * containers are ready, it registers itself as an observer on the proxy, or waits for the
 * game-data-ready notice if the proxy does not exist yet. Data-changed notices whose binder name
 * equals DataBinderName are forwarded as a string to NotifyEvent. Init must run before any value
 * can arrive, and Dispose unregisters from the proxy unless the application has already reported
 * that it is exiting.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    [System.Serializable]
    public class DataBinderUpdateEvent : UnityEvent<string> { }
    [System.Serializable]
    public class DataBinder : IObserver, IDispose
    {
        [SerializeField]
        private DataBinderUpdateEvent m_NotifyEvent = new DataBinderUpdateEvent();
        public DataBinderUpdateEvent NotifyEvent { get { return m_NotifyEvent; } }

        [SerializeField]
        private int m_ProxyName;
        public int ProxyName
        {
            get { return m_ProxyName; }
            set { m_ProxyName = value; }
        }
        [SerializeField]
        private string m_DataBinderName;
        public string DataBinderName
        {
            get { return m_DataBinderName; }
            set { m_DataBinderName = value; }
        }
        private bool mIsApplicationExiting = false;
        private IProxy mDataProxy;

        public void Init()
        {
            // Registration waits until the IOC containers exist, because the proxy lookup goes
            // through them.
            Jalnera.AppointerIOC.IOC.IOCManager.OnContainersReady(() => { OnContainersReady(); });
        }

        /// <summary>
        /// 依赖注入容器初始化完毕通知
        /// </summary>
        private void OnContainersReady()
        {
            mDataProxy = ApplicationExtensions.GetDataProxy<IProxy>(m_ProxyName);

            //如果数据还没准备好，等待数据准备好的通知
            if (mDataProxy == null)
            {
                Singletons<Tester>.Instance.Log(-1, mDataProxy == null, "warning: Data proxy is not ready, will add notice for waiting it.");

                // When the notice arrives, OnGameDataReady repeats the lookup, so a proxy created
                // later is still found.
                NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_DATA_INITED, OnGameDataReady);
            }
            else
            {
                INotice param = null;
                // A null notice is enough because OnGameDataReady does not read its parameter.
                OnGameDataReady(ref param);
            }

            // Hooks OnApplicationExited, whose attribute names the application-exited notice.
            IOCExtensions.AddNotices(new NoticeDelegate(OnApplicationExited));
        }

        public void Dispose()
        {
            m_NotifyEvent.RemoveAllListeners();
            m_NotifyEvent = null;
            if (!mIsApplicationExiting)
                mDataProxy?.UnRegister(this);
            mDataProxy = null;
        }
        /// <summary>
        /// 应用程序关闭的通知，关闭后不再向数据代理注销
        /// </summary>
        /// <param name="param"></param>
        [RegisterNotification(Jalnera.Framework.CoreConsts.FNOTICE_APPLICATION_EXITED)]
        private void OnApplicationExited(ref INotice param)
        {
            mIsApplicationExiting = true;
        }

        /// <summary>
        /// 游戏数据准备好的回调，由注入引擎通知
        /// </summary>
        private void OnGameDataReady(ref INotice param)
        {
            mDataProxy = ApplicationExtensions.GetDataProxy<IProxy>(m_ProxyName);

            Singletons<Tester>.Instance.Log(-1, mDataProxy == null, "error: Data proxy is null, data bind failed.");

            if (mDataProxy != null)
            {
                Singletons<Tester>.Instance.Log(-1, "log: Data proxy binded.");
                mDataProxy.Register(this);
            }
        }


        /// <summary>
        /// 数据变更后通知 
        /// </summary>
        public void Notify(INotice body = null)
        {
            // Notices with other names are ignored. A data-changed notice that is not a
            // DataBinderNotice, or that targets another binder name, is dropped too, so several
            // binders can share one proxy.
            if (body.Name == Jalnera.Framework.CoreConsts.PROXY_NOTICE_DATA_CHANGED)
            {
                DataBinderNotice notice = body as DataBinderNotice;

                if (notice == null)
                    return;

                if (notice.binderName != m_DataBinderName)
                    return;

                //通知值改变
                m_NotifyEvent.Invoke(notice.GetValue());
            }
        }
    }
}
