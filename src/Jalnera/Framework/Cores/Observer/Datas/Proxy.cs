/*
 * Data proxy built on Subject. Besides notifying its own observers, it registers notice handlers
 * and sends notices and commands through the NoticeManager singleton cached at construction.
 * Dispose clears the Subject state, removes the proxy from DataManager and drops the manager
 * reference, after which every helper silently does nothing. InitProxy is an empty hook for
 * subclasses.
 */
namespace Jalnera.Framework.Cores.Observer.Datas
{
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.Tools;
    using UnityEngine;

    /// <summary>
    /// 数据处理代理
    /// </summary>
    public class Proxy : Subject, IProxy
    {
        /// <summary>
        /// 通知管理中心
        /// </summary>
        protected NoticeManager mNoticeManager = null;


        public Proxy(int name) : base(name)
        {
            // This is cached once. If the NoticeManager singleton is null at construction, the
            // helpers skip their work for the proxy's whole life.
            mNoticeManager = Singletons<NoticeManager>.Instance;
        }

        /// <summary>
        /// 释放自身
        /// </summary>
        public override void Dispose()
        {
            // base.Dispose runs Purge, resets the stored name and empties the observer list before
            // the proxy is removed from DataManager.
            base.Dispose();
            Singletons<DataManager>.Instance.RemoveDataProxy(this);
            // Dropping the reference is what turns later AddNotice, RemoveNotice, SendNotice and
            // SendCommand calls into no-ops.
            mNoticeManager = null;
        }

        /// <summary>
        /// This class never calls it.
        /// </summary>
        public virtual void InitProxy() { }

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
        /// 通知指定方法名
        /// </summary>
        /// <param name="notice">通知内容</param>
        public void SendNotice(INotice notice)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendNotice(notice);
            }
        }

        /// <summary>
        /// 通知指定方法名
        /// </summary>
        /// <param name="noticeName">方法名</param>
        public void SendNotice(int noticeName)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendNotice(noticeName);
            }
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
    }
}
