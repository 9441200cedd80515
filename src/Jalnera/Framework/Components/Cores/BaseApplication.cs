/*
 * Boots the framework from a Unity GameObject and routes notices and commands for the rest of the
 * program. Awake runs Init, which caches the GameObject, fetches the notice, controller, data and
 * core singletons, and hands this instance to the core through Run. Start fires the callbacks
 * gathered by AddStarted once, then sends the application-ready notice. On quit the core is
 * closed, and Purge destroys the setting and coroutine components and then the GameObject itself.
 * After that the notice and command helpers do nothing, because the notice manager reference is
 * null.
 */
using UnityEngine;

using Jalnera.Framework.Cores;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Components.Cores
{
    /// <summary>
    /// 应用入口，核心管理器之一。
    /// </summary>
    [RequireComponent(typeof(SettingComponent))]
    public class BaseApplication : MonoBehaviour, IApplication, ICommandSender
    {
        /// <summary>
        /// 通知分发器Notice Manager。
        /// </summary>
        protected NoticeManager mNotices;
        /// <summary>
        /// 命令处理器Controller Manager。
        /// </summary>
        protected ControllerManager mControllers;
        /// <summary>
        /// 数据处理器Data Manager。
        /// </summary>
        protected DataManager mDatas;
        /// <summary>
        /// 开始后才调用的委托。
        /// </summary>
        private System.Action mStarted;

        /// <summary>
        /// 顶层应用管理器。
        /// </summary>
        private Core mCore;
        [SerializeField]
        /// <summary>
        /// 全局设置组件，核心对象之一。
        /// </summary>
        private SettingComponent m_CoreSetting;
        [SerializeField]
        /// <summary>
        /// 多线程执行组件，核心对象之一。
        /// </summary>
        private CoroutineComponent m_Coroutine;

        /// <summary>
        /// 主体游戏物体缓存。
        /// </summary>
        private GameObject mMain;

        /// <summary>
        /// 核心应用数据的初始化。会在Awake中首先被调用。
        /// </summary>
        protected virtual void Init()
        {
            if (mMain == null)
            {
                mMain = gameObject;
            }

            mNotices = Tools.Singletons<NoticeManager>.Instance;
            mControllers = Tools.Singletons<ControllerManager>.Instance;
            mDatas = Tools.Singletons<DataManager>.Instance;

            // Run receives this instance after the manager fields are set, so the accessors
            // already return them; IsInited is still false at that point.
            mCore = Tools.Singletons<Core>.Instance;
            mCore.Run(this);
            // If no SettingComponent was assigned in the Inspector, one is added here, so
            // CoreSetting is not null after Init.
            if (m_CoreSetting == null)
            {
                m_CoreSetting = gameObject.AddComponent<SettingComponent>();
            }

            IsInited = true;
        }

        /// <summary>
        /// 添加开始事件。
        /// </summary>
        /// <param name="onStarted">开始时调用的委托。</param>
        public void AddStarted(System.Action onStarted)
        {
            // Null callbacks are ignored. Non-null ones are chained onto the multicast delegate in
            // the order they are added, duplicates included.
            if (onStarted != null)
            {
                mStarted += onStarted;
            }
        }

        /// <summary>
        /// 初始化和构造函数。
        /// </summary>
        protected virtual void Awake()
        {
            Init();
        }

        /// <summary>
        /// 组件实例开始时调用。
        /// </summary>
        protected virtual void Start()
        {
            // Every callback added before Start runs once, in the order added. The delegate is
            // then cleared, so Start never invokes callbacks added later.
            if (mStarted != null)
            {
                mStarted();
            }

            mStarted = null;

            // 通知全局开始
            if (mNotices != null)
            {
                // A pooled Notice carries the ready call and goes back to the pool right after it,
                // so handlers should not keep a reference to it.
                var param = Pooling<Notice>.From();
                param.Call(CoreConsts.FNOTICE_APPLICATIOIN_READY);
                Pooling<Notice>.To(param);
            }
        }

        /// <summary>
        /// 应用退出时调用，用于关闭核心。
        /// </summary>
        private void OnApplicationQuit()
        {
            // The core is closed before Purge, while the managers are still referenced.
            Tools.Singletons<Core>.Instance.CloseUp();

            Purge();
        }

        /// <summary>
        /// 重置应用。
        /// </summary>
        public void ResetApplication()
        {
            // Once Purge has run, a reset does nothing.
            if (IsDisposed)
            {
                return;
            }

            // This destroys only this component, not the GameObject, so the other components on it
            // stay.
            GameObject.Destroy(this);
        }

        /// <summary>
        /// 销毁及清理组件实例。
        /// </summary>
        protected virtual void Purge()
        {
            // The instance is marked disposed first, so later ResetApplication calls return early.
            IsDisposed = true;
            GameObject.Destroy(m_CoreSetting);
            GameObject.Destroy(m_Coroutine);
            mCore = null;

            mDatas = null;
            mNotices = null;
            mStarted = null;
            m_Coroutine = null;
            mControllers = null;
            m_CoreSetting = null;
            IsInited = false;

            // Destroying the cached GameObject last also destroys this component and every other
            // component on it.
            GameObject.Destroy(mMain);
        }

        /// <summary>
        /// This explicit IApplication member exposes the Unity GameObject through the interface.
        /// </summary>
        GameObject IApplication.gameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// 全局应用设置的访问器。
        /// </summary>
        public SettingComponent CoreSetting
        {
            get { return m_CoreSetting; }
        }

        /// <summary>
        /// 执行全局异步方法。
        /// </summary>
        public CoroutineComponent Coroutine
        {
            get { return m_Coroutine; }
        }

        /// <summary>
        /// 资源初始化的事件登记
        /// </summary>
        public System.Action Started
        {
            get
            {
                return mStarted;
            }

            // Only a null value is stored, so the setter can clear the pending start callbacks but
            // cannot replace them. Adding a callback goes through AddStarted.
            set
            {
                if (value == null)
                {
                    mStarted = value;
                }
            }
        }
        /// <summary>
        /// 控制器管理器的访问器。
        /// </summary>
        public ControllerManager Controllers
        {
            get { return mControllers; }
        }
        /// <summary>
        /// 通知广播器管理器的访问器。
        /// </summary>
        public NoticeManager Notices
        {
            get { return mNotices; }
        }
        /// <summary>
        /// 数据代理管理器的访问器。
        /// </summary>
        public DataManager DataProxies
        {
            get { return mDatas; }
        }

        /// <summary>
        /// 应用是否已完成初始化。
        /// </summary>
        public bool IsInited {
            get;
            private set;
        }
        /// <summary>
        /// 应用是否已销毁。
        /// </summary>
        public bool IsDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// 向Controller Manager发送命令。
        /// </summary>
        /// <param name="controllerName">接收控制器名称。</param>
        /// <param name="commandName">命令名称。</param>
        /// <param name="param">携带参数。</param>
        public void SendCommand(int controllerName, int commandName, ICommandParam param = null)
        {
            // Commands travel through the notice manager. Before Init or after Purge the call is
            // dropped silently, as it is in the notice helpers below.
            if (mNotices != null)
            {
                mNotices.SendCommand(controllerName, commandName, param);
            }
        }

        /// <summary>
        /// 添加监听通知。
        /// </summary>
        /// <param name="name">通知名称。</param>
        /// <param name="handler">处理通知的事件。</param>
        public void AddNotice(int name, NoticeDelegate handler)
        {
            if (mNotices != null)
            {
                mNotices.Register(name, handler);
            }
        }

        /// <summary>
        /// 移除监听通知。
        /// </summary>
        /// <param name="name">通知名称。</param>
        /// <param name="handler">处理通知的事件。</param>
        public void RemoveNotice(int name, NoticeDelegate handler)
        {
            if (mNotices != null)
            {
                mNotices.Unregister(name, handler);
            }
        }

        /// <summary>
        /// 发送通知。
        /// </summary>
        /// <param name="param">通知名称。</param>
        public void SendNotice(INotice param)
        {
            if (mNotices != null)
            {
                mNotices.SendNotice(param);
            }
        }

        /// <summary>
        /// 发送无参数的通知。
        /// </summary>
        /// <param name="name">通知名称。</param>
        public void SendNotice(int name)
        {
            if (mNotices != null)
            {
                mNotices.SendNotice(name);
            }
        }
    }
}
