/*
 * Base MonoBehaviour that groups Command components under an integer Name and wires them and
 * itself into the ControllerManager and NoticeManager singletons. InitController runs from Awake
 * when m_IsInitInRun is set. It registers the controller, merges commands that Command.Awake
 * queued as pre-adds, registers each command under this controller's Name and then broadcasts
 * FNOTICE_COTROLLER_INITED carrying that Name. Lookups and execution go through ControllerManager,
 * keyed by Name and command name. The notice and command helpers forward to NoticeManager and do
 * nothing until InitController has cached it. Active and Deactive flip a flag read by
 * CheckCommandForActive, and OnDestroy undoes the registration.
 */
using System.Collections.Generic;

namespace Jalnera.Framework.Cores.Controllers
{
    using Jalnera.Framework.Cores.Commands;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using UnityEngine;

    public class Controller : MonoBehaviour, IController
    {
        /// <summary>
        /// 通知管理中心
        /// </summary>
        protected NoticeManager mNoticeManager = null;
        /// <summary>
        /// 服务管理
        /// </summary>
        protected ControllerManager mControllerManager = null;
        /// <summary>
        /// 是否激活执行命令
        /// </summary>
        [SerializeField]
        private bool m_IsActive = false;

        /// <summary>
        /// 是否可以帧更新、
        /// </summary>
        private bool mIsFrameUpdate = false;

        /// <summary>
        /// 运行时是否加入服务检查
        /// </summary>
        [SerializeField]
        public bool m_IsActiveInRun = false;

        /// <summary>
        /// 运行时是否Init
        /// </summary>
        [SerializeField]
        public bool m_IsInitInRun = false;

        /// <summary>
        /// 该服务下挂载的所有命令
        /// </summary>
        [SerializeField]
        private List<Command> m_Commands = null;

        /// <summary>
        /// 初始化子命令
        /// </summary>
        private void Awake()
        {
            // When m_IsInitInRun is false, other code must call InitController; until then both
            // manager fields stay null and the null-checked helpers silently return.
            if (m_IsInitInRun)
            {
                InitController();
            }
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// 通过Unity方法来释放
        /// </summary>
        protected virtual void OnDestroy()
        {
            // The controller is marked inactive first, so CheckCommandForActive reports false for
            // the rest of teardown.
            m_IsActive = false;
            // mIsFrameUpdate records whether this controller was handed to Utils.SetUpdater, so
            // removal is requested only if it was added.
            if (mIsFrameUpdate)
            {
                mIsFrameUpdate = false;
                Utils.SetUpdater(this, false);
            }
            // mControllerManager is non-null only if InitController got past its Core check, so an
            // uninitialized controller skips unregistering.
            if (mControllerManager != null)
            {
                mControllerManager.Unregister(Name);
            }

            Utils.Reclaim(ref m_Commands);
        }

        /// <summary>
        /// 通过代码显示关闭释放
        /// </summary>
        public void Dispose()
        {
            // Unity defers Destroy on a component to the end of the frame and then runs OnDestroy,
            // so teardown is not immediate.
            Destroy(this);
        }

        /// <summary>
        /// 查看预先添加数据
        /// </summary>
        private void CheckPreAddCommands()
        {
            // Reads the commands that Command.Awake queued for this controller through
            // PreAddCommand.
            var preAdds = mControllerManager.GetPreAdds(this);
            
            if (preAdds != null)
            {
                int count = preAdds.Count;

                if (count > 0)
                {
                    Command c;
                    for (int i = 0; i < count; ++i)
                    {
                        c = preAdds[i] as Command;
                        // Contains skips commands already listed in the inspector, so a command
                        // that names this controller and is also in m_Commands appears only once.
                        if (!m_Commands.Contains(c))
                        {
                            m_Commands.Add(c);
                        }
                    }

                    // The queue is cleared only when it had entries, so a second InitController
                    // does not re-add them.
                    mControllerManager.CleanPreAdd(this);
                }
                    
            }
        }




        /// <summary>
        /// 初始化服务
        /// </summary>
        public virtual void InitController()
        {
            // Without the Core singleton nothing is registered and both manager fields stay null.
            if (Singletons<Core>.Instance == null)
            {
                return;
            }

            mNoticeManager = Singletons<NoticeManager>.Instance;
            mControllerManager = Singletons<ControllerManager>.Instance;
            // m_IsActiveInRun is only passed to the manager here; this class does not read it
            // anywhere else.
            mControllerManager.Register(this, m_IsActiveInRun);

            CheckPreAddCommands();

            // The count is taken after the pre-adds are merged, so queued commands are registered
            // in the same loop.
            int count = m_Commands == null ? 0 : m_Commands.Count;
            for (int i = 0; i < count; ++i)
            {
                if (m_Commands[i] != null)
                {
                    // RegisterCommand finds each of these already in m_Commands, so the list does
                    // not grow during the loop. Ignored commands stay in the list but are not
                    // registered with the manager.
                    RegisterCommand(m_Commands[i], m_Commands[i].IsIgnoreInController);
                }
                else
                {
                    // Null slots from the inspector are logged with the controller type and
                    // skipped.
                    DebugUtils.LogInColorAndLocation(gameObject, "#777E88", "控制器存在空的命令元素(", GetType().Name, "), 请确认...");
                }
            }

            // A pooled CommonValueNotice<int> carries Name as its value. Call reinitializes it
            // with the notice name and sends it through its NoticeMgr, and the notice is returned
            // to the pool straight after.
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            notice.NoticeSender = this;
            notice.Call(CoreConsts.FNOTICE_COTROLLER_INITED, Name);
            Pooling<CommonValueNotice<int>>.To(notice);
        }

        /// <summary>
        /// 激活方法
        /// </summary>
        /// <param name="param">激活时需要的参数</param>
        public virtual void Active(object param)
        {
            // The param argument is unused in the base class.
            m_IsActive = true;
        }

        /// <summary>
        /// 非激活方法
        /// </summary>
        public virtual void Deactive()
        {
            m_IsActive = false;
        }

        /// <summary>
        /// 检测命令是否可以执行
        /// </summary>
        /// <param name="commandName"></param>
        /// <returns></returns>
        public bool CheckCommandForActive(int commandName)
        {
            // The command name is ignored; every command of this controller shares the single
            // active flag.
            return m_IsActive;
        }

        /// <summary>
        /// 注册命令
        /// </summary>
        /// <param name="command">新的</param>
        public virtual void RegisterCommand(ICommand command, bool isIgnore = false)
        {
            // Ignored, null or pre-init registrations return silently, without logging.
            if (isIgnore || command == null || mControllerManager == null)
            {
                return;
            }

            mControllerManager.AddControllerCommand(Name, command);

            // Only Command components are tracked locally; other ICommand implementations live
            // only in the manager.
            var cmd = command as Command;

            if (cmd != null && !m_Commands.Contains(cmd))
            {
                m_Commands.Add(cmd);
            }
        }

        /// <summary>
        /// 注销命
        /// </summary>
        /// <param name="commandName">命令名</param>
        public virtual void UnregisterCommand(int commandName)
        {
            if (mControllerManager == null)
            {
                return;
            }
            // Removes the command from the manager only; it stays in m_Commands.
            mControllerManager.RemoveControllerCommand(Name, commandName);
        }

        /// <summary>
        /// 注销全部命令
        /// </summary>
        public void UnregisterAllCommands()
        {
            if (mControllerManager == null)
            {
                return;
            }
            mControllerManager.RemoveControllerCommand(Name, int.MaxValue);
        }

        /// <summary>
        /// 执行自己服务内的子命令
        /// </summary>
        /// <param name="commandName"></param>
        /// <param name="param"></param>
        public void SendSelfCommand(int commandName, ICommandParam param)
        {
            // Runs Execute directly on the manager's lookup, without going through NoticeManager
            // and without consulting CheckCommandForActive.
            var command = GetCommand(commandName);
            command.Execute(param);
        }

        /// <summary>
        /// 执行非CommandItem的命令,目的是为了传值更方便
        /// </summary>
        /// <param name="controllerName">服务性名称</param>
        /// <param name="commandName">命令名称</param>
        /// <param name="param">参数</param>
        public void SendCommand(int controllerName, int commandName, ICommandParam param = null)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendCommand(controllerName, commandName, param);
            }
        }

        /// <summary>
        /// 获取命令
        /// </summary>
        /// <param name="commandName">命令名</param>
        /// <returns>命令</returns>
        public T GetCommand<T>(int commandName)
            where T : ICommand
        {
            var result = GetCommand(commandName);
            // This is a direct cast, so a command of a different type throws InvalidCastException.
            return (T)result;
        }

        protected ICommand GetCommand(int commandName)
        {
            int index;
            // The index the manager reports is discarded.
            return mControllerManager.GetControllerCommand(Name, commandName, out index);
        }

        /// <summary>
        /// 添加通知名称
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="handler">代理方法</param>
        public void AddNotice(int name, NoticeDelegate handler)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.Register(name, handler);
            }
        }

        /// <summary>
        /// 删除通知名称
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="handler">代理方法</param>
        public void RemoveNotice(int name, NoticeDelegate handler)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.Unregister(name, handler);
            }
        }

        /// <summary>
        /// 发送代理方法
        /// </summary>
        /// <param name="name"></param>
        public void SendNotice(int name)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendNotice(name);
            }
        }

        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="notice">通知对象</param>
        public void SendNotice(INotice notice)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendNotice(notice);
            }
        }

        /// <summary>
        /// 可以帧更新，添加自己到帧更新列表
        /// </summary>
        public virtual void AddUpdate()
        {
        }

        /// <summary>
        /// 移除自己从帧更新列表
        /// </summary>
        public virtual void RemoveUpdate()
        {
        }

        /// <summary>
        /// 帧更新方法
        /// </summary>
        /// <param name="dTime">时间间隔</param>
        public virtual void OnUpdate(int dTime)
        {
        }

        /// <summary>
        /// 帧更新方法,最后调用的
        /// </summary>
        public virtual void OnLateUpdate()
        {
        }

        /// <summary>
        /// 物理帧更新的时候调用的方法
        /// </summary>
        /// <param name="dTime">物理帧间隔时间</param>
        public virtual void OnFixedUpdate(int dTime)
        {
        }

        public bool IsUpdate
        {
            get
            {
                return true;
            }
        }

        public bool IsFixedUpdate
        {
            get
            {
                return true;
            }
        }

        public bool IsLateUpdate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否激活状态
        /// </summary>
        public virtual bool IsActived
        {
            get
            {
                return m_IsActive;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public virtual int Name
        {
            get
            {
                // Default key shared by every subclass that does not override it. Manager
                // registration, command lookup and the init notice all use this value.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// 是否帧循环
        /// </summary>
        public virtual bool IsFrameUpdate
        {
            set
            {
                // Utils.SetUpdater runs only on real changes. The property has no getter, so only
                // OnDestroy reads mIsFrameUpdate.
                if (mIsFrameUpdate == value)
                {
                    return;
                }
                mIsFrameUpdate = value;
                Utils.SetUpdater(this, mIsFrameUpdate);
            }
        }
    }
}
