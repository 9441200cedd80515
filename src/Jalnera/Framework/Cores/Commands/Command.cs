/*
 * Base MonoBehaviour for a command that belongs to a Controller and reaches the rest of the
 * framework through the NoticeManager singleton. If a controller is assigned in the inspector,
 * Awake queues the command with ControllerManager as a pre-add, and Controller.InitController
 * later merges that queue into its own list. InitCommand then caches NoticeManager and announces
 * the command by broadcasting its Name. Toggling IsFrameUpdate sends a pooled add or remove
 * updater notice, and DeinitCommand and OnDestroy both switch it off. Execute, Revoke, ReExecution
 * and the update callbacks are empty hooks for subclasses.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Jalnera.Framework.Cores.Controllers;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using UnityEngine;

    public abstract class Command : MonoBehaviour, ICommand
    {
        #region 成员变量

        /// <summary>
        /// When true, Controller.InitController passes this to RegisterCommand as isIgnore, so the
        /// command is never added to ControllerManager.
        /// </summary>
        [SerializeField]
        private bool m_IsIgnoreInController = false;
        /// <summary>
        /// 名称
        /// </summary>
        public abstract int Name { get; }
        #region 保护的成员变量

        /// <summary>
        /// 控制器
        /// </summary>
        [SerializeField]
        protected Controller m_Controller = null;

        /// <summary>
        /// 通知管理中心
        /// </summary>
        protected NoticeManager mNoticeManager = null;

        /// <summary>
        /// 是否被释放
        /// </summary>
        protected bool mIsDisposed = false;
        #endregion

        /// <summary>
        /// 是否添加到帧循环
        /// </summary>
        private bool mIsFrameUpdate = false;
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        private void Awake()
        {
            // Only inspector-assigned controllers are queued here; a command that gets its
            // controller through InitCommand skips this step.
            if(m_Controller != null)
            {
                // The command is queued instead of registered directly, since Unity does not order
                // Awake calls across objects and the controller may not have run InitController
                // yet; CheckPreAddCommands merges the queue.
                var temp = (IController)m_Controller;
                var manager = Singletons<ControllerManager>.Instance;
                manager.PreAddCommand(temp, this);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void InitCommand(IController controller)
        {
            // NoticeManager is fetched lazily here, so SendNotice and SendCommand silently do
            // nothing before the first InitCommand.
            if (mNoticeManager == null)
            {
                mNoticeManager = Singletons<NoticeManager>.Instance;
            }

            // An inspector-assigned controller wins; the argument is used only when none is set,
            // and it becomes null if it is not a Controller.
            if (m_Controller == null)
            {
                m_Controller = controller as Controller;
            }
            SendNotice(Name);
        }

        /// <summary>
        /// 清理命令数据
        /// </summary>
        public virtual void DeinitCommand()
        {
            // This goes through the setter, so a remove-updater notice is sent only if the command
            // was in the frame loop. mNoticeManager is kept, so sending still works after deinit.
            IsFrameUpdate = false;
            m_Controller = null;
        }

        /// <summary>
        /// Unity的OnDestroy方法来释放
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Order matters here. IsFrameUpdate is cleared while mNoticeManager is still set,
            // otherwise its remove notice would be skipped. Purge runs before the controller
            // reference is dropped, so subclasses can still use it.
            mIsDisposed = true;
            IsFrameUpdate = false;
            Purge();
            m_Controller = null;
            mNoticeManager = null;
        }

        /// <summary>
        /// 手动释放，尽量少使用
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 需要继承类自己实现的释放内容
        /// </summary>
        protected virtual void Purge()
        {
        }

        /// <summary>
        /// 返回命令所在的服务指针
        /// </summary>
        /// <returns></returns>
        public IController GetController()
        {
            return m_Controller;
        }

        /// <summary>
        /// 命令执行
        /// </summary>
        public virtual void Execute(ICommandParam param)
        {
        }

        /// <summary>
        /// 撤销命令
        /// </summary>
        public virtual void Revoke(ICommandParam param)
        {
        }

        /// <summary>
        /// 重执行命令[主要为Revoke做补救用]
        /// </summary>
        public virtual void ReExecution(ICommandParam param)
        {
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
        /// 请求添加帧循环
        /// </summary>
        public virtual void AddUpdate()
        {
        }

        /// <summary>
        /// 请求移除帧循环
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

        /// <summary>
        /// All three of these flags always return true.
        /// </summary>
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
        /// 是否添加到帧循环
        /// </summary>
        public bool IsFrameUpdate
        {
            get
            {
                return mIsFrameUpdate;
            }

            set
            {
                // Setting the same value again returns early, so each real change sends exactly
                // one notice.
                if(mIsFrameUpdate == value)
                {
                    return;
                }

                mIsFrameUpdate = value;

                if (value)
                {
                    // The notice is borrowed from the pool, sent through SendNotice and returned
                    // right after, so no notice is allocated per toggle. With no NoticeManager the
                    // flag still changes, but nothing is sent.
                    var temp = Pooling<AddUpdaterNotice>.From();
                    temp.Reinit(this);
                    SendNotice(temp);
                    Pooling<AddUpdaterNotice>.To(temp);
                }
                else
                {
                    var temp = Pooling<RemoveUpdaterNotice>.From();
                    temp.Reinit(this);
                    SendNotice(temp);
                    Pooling<RemoveUpdaterNotice>.To(temp);
                }
            }
        }

        public bool IsIgnoreInController
        {
            get { return m_IsIgnoreInController; }
        }
    }
}
