/*
 * Drives IUpdate objects from one MonoBehaviour's Update, LateUpdate and FixedUpdate, with
 * registration done through the notice manager rather than direct calls. While enabled, it listens
 * for add and remove notices; it answers a readiness query from Awake until it is destroyed.
 * Enabling also tells GameUpdater and broadcasts that the updater is ready. Removals are deferred:
 * a remove notice only queues the target. Each frame callback first applies the queue, then walks
 * the list and calls only items that are not queued and have the matching flag set.
 */
using System.Collections.Generic;

using UnityEngine;

using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 帧更新组件。
    /// </summary>
    public class FrameUpdatersComponent : MonoBehaviour
    {
        /// <summary>
        /// 更新列表。
        /// </summary>
        private List<IUpdate> mUpdateList;
        /// <summary>
        /// 移除列表。
        /// </summary>
        private List<IUpdate> mUpdateDelList;
        /// <summary>
        /// 当前更新项最大值。
        /// </summary>
        private int mUpdateListMax;
        /// <summary>
        /// 当前更新索引。
        /// </summary>
        private int mUpdateListIndex;
        /// <summary>
        /// 当前更新项。
        /// </summary>
        private IUpdate mUpdateItem;
        /// <summary>
        /// 用于将自身加到更新列表的通知携带者。
        /// </summary>
        private AddUpdaterNotice mAddUpdaterNotice;
        /// <summary>
        /// 用于将自身从更新列表移除的通知携带者。
        /// </summary>
        private RemoveUpdaterNotice mRemoveUpdaterNotice;
        /// <summary>
        /// 当前更新组件是否准备完成。并发消息仅在完成后才被调用。
        /// </summary>
        private bool mIsReady;

        /// <summary>
        /// 初始化。
        /// </summary>
        private void Awake()
        {
            mUpdateList = new List<IUpdate>();
            mUpdateDelList = new List<IUpdate>();

            // The readiness query is registered once here and stays registered while the component
            // is disabled, so callers can still learn it is not ready. The add and remove notices
            // are wired in OnEnable.
            Singletons<NoticeManager>.Instance.Register(CoreConsts.FNOTICE_IS_FRAME_UPDATER_COMP_READY, OnIsFrameUpdaterCompReady);
        }

        /// <summary>
        /// 返回当前更新组件是否准备完成。并发消息仅在完成后才被调用。
        /// </summary>
        /// <param name="param">将返回的参数回传的载体。</param>
        private void OnIsFrameUpdaterCompReady(ref INotice param)
        {
            (param as CommonValueNotice<bool>).Value = mIsReady;
        }

        /// <summary>
        /// 当组件实例销毁调用。
        /// </summary>
        private void OnDestroy()
        {
            // 置空或重置对象引用，令其回收，也防止内存泄漏。
            var dispatcher = Singletons<NoticeManager>.Instance;
            // All three notices are unregistered here, including the readiness query that
            // OnDisable leaves in place.
            dispatcher.Unregister(CoreConsts.FNOTICE_REMOVE_UPDATE, RemoveUpdate);
            dispatcher.Unregister(CoreConsts.FNOTICE_ADD_UPDATE, AddUpdate);
            dispatcher.Unregister(CoreConsts.FNOTICE_IS_FRAME_UPDATER_COMP_READY, OnIsFrameUpdaterCompReady);

            Utils.Reclaim(ref mUpdateList);
            Utils.Reclaim(ref mUpdateDelList);

            mUpdateItem = null;
            mAddUpdaterNotice = null;
            mRemoveUpdaterNotice = null;
        }

        /// <summary>
        /// 当组件实例启用调用。
        /// </summary>
        private void OnEnable()
        {
            // Returns early whenever the lists are missing, so no handlers are wired without them.
            if (mUpdateList == null)
            {
                return;
            }

            // 关联消息供子物体更新自身到更新组件，供自身更新子物体到更新组件，并注册了该组件已准备。
            var dispatcher = Singletons<NoticeManager>.Instance;
            dispatcher.Register(CoreConsts.FNOTICE_REMOVE_UPDATE, RemoveUpdate);
            dispatcher.Register(CoreConsts.FNOTICE_ADD_UPDATE, AddUpdate);

            // Readiness is set before GameUpdater and the ready-notice listeners are told, so a
            // readiness query from their handlers already returns true.
            mIsReady = true;

            Singletons<GameUpdater>.Instance.RegisteredOnFrameUpdaterReady();
            dispatcher.SendNotice(CoreConsts.FNOTICE_FRAME_UPDATER_READY);
        }

        /// <summary>
        /// 当组件实例禁用调用。
        /// </summary>
        private void OnDisable()
        {
            // 解除消息关联并于组件甲方注销该组件准备完成
            var dispatcher = Singletons<NoticeManager>.Instance;
            dispatcher.Unregister(CoreConsts.FNOTICE_REMOVE_UPDATE, RemoveUpdate);
            dispatcher.Unregister(CoreConsts.FNOTICE_ADD_UPDATE, AddUpdate);

            // While disabled, add and remove notices are not received, so targets sent then are
            // neither added nor queued.
            mIsReady = false;
        }

        /// <summary>
        /// 加入更新操作。
        /// </summary>
        /// <param name="param">接收的参数。</param>
        protected virtual void AddUpdate(ref INotice param)
        {
            mAddUpdaterNotice = param as AddUpdaterNotice;

            // 如果参数不对，拒绝加入
            if (mAddUpdaterNotice == null || mAddUpdaterNotice.Target == null)
            {
                return;
            }

            mUpdateItem = mAddUpdaterNotice.Target;
            // An item already in the list is not added twice, and its AddUpdate hook is not called
            // again.
            if (mUpdateList.IndexOf(mUpdateItem) == -1)
            {
                mUpdateList.Add(mUpdateItem);
                mUpdateItem.AddUpdate();
            }

            // Re-adding a target whose removal is still queued cancels the removal, so an item
            // removed and added in the same frame keeps running.
            if (mUpdateDelList.Contains(mUpdateItem))
            {
                mUpdateDelList.Remove(mUpdateItem);
            }

            mUpdateItem = null;
            mAddUpdaterNotice = null;
        }

        /// <summary>
        /// 删除更新操作。
        /// </summary>
        /// <param name="param">接收的参数。</param>
        protected virtual void RemoveUpdate(ref INotice param)
        {
            mRemoveUpdaterNotice = param as RemoveUpdaterNotice;

            // Only queues the target, once. The list itself changes at the next CheckRemoveUpdate.
            if (mUpdateDelList != null && mRemoveUpdaterNotice != null && mUpdateDelList.IndexOf(mRemoveUpdaterNotice.Target) == -1)
            {
                mUpdateDelList.Add(mRemoveUpdaterNotice.Target);
            }

            mRemoveUpdaterNotice = null;
        }

        /// <summary>
        /// 检查移除更新。
        /// </summary>
        protected void CheckRemoveUpdate()
        {
            mUpdateListMax = mUpdateDelList.Count;
            if (mUpdateListMax > 0)
            {
                // Each queued item leaves the list and gets its RemoveUpdate hook; the queue is
                // then emptied.
                for (mUpdateListIndex = 0; mUpdateListIndex < mUpdateListMax; mUpdateListIndex++)
                {
                    mUpdateItem = mUpdateDelList[mUpdateListIndex];
                    mUpdateList.Remove(mUpdateItem);
                    mUpdateItem.RemoveUpdate();
                }

                mUpdateDelList.Clear();
            }
        }

        /// <summary>
        /// 检查更新项是否有效。
        /// </summary>
        /// <param name="target">更新中的对象。</param>
        /// <returns>不在移除列表中时为真。</returns>
        private bool IsValidUpdate(IUpdate target)
        {
            if (mUpdateDelList == null)
            {
                return false;
            }

            // Items queued during the current pass are skipped right away, before the next
            // CheckRemoveUpdate actually removes them.
            return !mUpdateDelList.Contains(target);
        }

        /// <summary>
        /// 当组件实例逻辑帧步进时调用。
        /// </summary>
        protected virtual void Update()
        {
            CheckRemoveUpdate();

            // 一般更新
            mUpdateListIndex = 0;
            // The count is taken before the loop, so items added from inside an OnUpdate wait for
            // the next pass. Example: with three items, if the first queues the third for removal,
            // the third is skipped now and removed at the start of the next LateUpdate or
            // FixedUpdate.
            mUpdateListMax = mUpdateList.Count;
            for (mUpdateListIndex = 0; mUpdateListIndex < mUpdateListMax; mUpdateListIndex++)
            {
                mUpdateItem = mUpdateList[mUpdateListIndex];
                if (IsValidUpdate(mUpdateItem) && mUpdateItem.IsUpdate)
                {
                    mUpdateItem.OnUpdate(TimeUtils.FrameDeltaTime());
                }
            }
        }

        /// <summary>
        /// 当组件实例渲染帧步进时调用。
        /// </summary>
        protected virtual void LateUpdate()
        {
            CheckRemoveUpdate();

            // 延迟更新
            mUpdateListMax = mUpdateList.Count;
            mUpdateListIndex = 0;
            for (mUpdateListIndex = 0; mUpdateListIndex < mUpdateListMax; mUpdateListIndex++)
            {
                mUpdateItem = mUpdateList[mUpdateListIndex];
                // Same pass as Update, but only items with IsLateUpdate set, and with no time
                // argument.
                if (IsValidUpdate(mUpdateItem) && mUpdateItem.IsLateUpdate)
                {
                    mUpdateItem.OnLateUpdate();
                }
            }
        }

        /// <summary>
        /// 当组件实例物理帧步进时调用。
        /// </summary>
        protected virtual void FixedUpdate()
        {
            CheckRemoveUpdate();

            // 固定时间步进更新
            mUpdateListMax = mUpdateList.Count;
            mUpdateListIndex = 0;
            for (mUpdateListIndex = 0; mUpdateListIndex < mUpdateListMax; mUpdateListIndex++)
            {
                mUpdateItem = mUpdateList[mUpdateListIndex];
                if (IsValidUpdate(mUpdateItem) && mUpdateItem.IsFixedUpdate)
                {
                    // Fixed-step items receive TimeUtils.FixedDeltaTime instead of the frame
                    // delta.
                    mUpdateItem.OnFixedUpdate(TimeUtils.FixedDeltaTime());
                }
            }
        }
    }
}
