/*
 * Base class for pooled messages. A notice holds an int name, a subcommand, controller and command
 * names, and a sender. It sends itself through the NoticeManager singleton either as a named
 * notice (Call with a name) or as a command (Call with controller, command and subcommand), or it
 * goes straight to one subject through Notify. Purge resets the fields to their unset markers,
 * int.MaxValue and -1. Revert also drops the cached manager, and NoticeMgr fetches it again
 * lazily.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;


namespace Jalnera.Framework.Cores.Notices
{
    public class Notice : IPoolItem, ICommandParam
    {
        public Notice()
        {
            InitNotice();
        }

        public Notice(int name) : this(name, -1)
        {
            InitNotice();
        }

        /// <summary>
        /// A subcommand of -1 is the value Purge restores when none is set.
        /// </summary>
        public Notice(int name, int subCommand = -1)
        {
            mSubCommand = subCommand;
            mNotice = name;
            InitNotice();
        }

        void InitNotice()
        {
            mNoticeManager = Singletons<NoticeManager>.Instance;
        }

        public virtual void Call(int name)
        {
            SetNoticeName(name);
            // Uses NoticeMgr rather than the field, so sending still works after Revert has nulled
            // the cached manager.
            NoticeMgr.SendNotice(this);
        }

        public virtual void Call(int controllerName, int commandName, int subCommand)
        {
            SetSubCommand(subCommand);
            // The controller and command names go to SendCommand. This method does not set
            // ControllerName or CommandName itself.
            NoticeMgr.SendCommand(controllerName, commandName, this);
        }

        public void Notify(ISubject subject, int notifyName)
        {
            // With a null subject nothing happens, and the name is left unchanged.
            if (subject != null)
            {
                SetNoticeName(notifyName);
                subject.Notify(this);
            }
        }

        /// <summary>
        /// Unlike Purge, this leaves ControllerName, CommandName and IsRecivedNotice as they were.
        /// </summary>
        public void Reinit(int name, int subCommand = -1)
        {
            mSubCommand = subCommand;
            mNotice = name;
        }

        public virtual void Dispose()
        {
            // Dispose only purges. Revert also releases the manager reference.
            Purge();
        }

        public void SetNoticeName(int value)
        {
            mNotice = value;
        }

        /// <summary>
        /// Returns the notice so calls can be chained. Subclasses that override SubCommand ignore
        /// the stored value.
        /// </summary>
        public INotice SetSubCommand(int value)
        {
            mSubCommand = value;
            return this;
        }

        protected virtual void Purge()
        {
            // int.MaxValue marks the controller, command and notice names as unset.
            CommandName = int.MaxValue;
            ControllerName = int.MaxValue;
            IsRecivedNotice = false;
            mNotice = int.MaxValue;
            mSubCommand = -1;
        }

        public virtual void Revert()
        {
            Purge();
            mNoticeManager = null;
        }

        public bool CheckSender(INoticeSender target)
        {
            // Interfaces cannot overload ==, so this is a reference comparison. Two nulls also
            // count as a match.
            return target == NoticeSender;
        }

        /// <summary>
        /// 是否已经接受到通知，在订阅者分发通知的时候内部使用
        /// </summary>
        public bool IsRecivedNotice { get; set; }

        public void SetControllerName(int value)
        {
            ControllerName = value;
        }

        public void SetCommandName(int value)
        {
            CommandName = value;
        }

        /// <summary>
        /// Subclasses override this with constants, after which SetNoticeName no longer affects
        /// what is reported.
        /// </summary>
        public virtual int Name
        {
            get
            {
                return mNotice;
            }
        }

        public virtual int SubCommand { get { return mSubCommand; } }

        public virtual bool IsDisposeInCommand
        {
            get { return true; }
        }

        public INoticeSender NoticeSender { get; set; }

        protected NoticeManager NoticeMgr
        {
            get
            {
                // Refetched lazily because Revert sets the field to null.
                if (mNoticeManager == null)
                    mNoticeManager = Singletons<NoticeManager>.Instance;
                return mNoticeManager;
            }
        }

        public int ControllerName { get; private set; }

        public int CommandName { get; private set; }

        int mNotice;
        int mSubCommand;
        NoticeManager mNoticeManager;
    }
}
