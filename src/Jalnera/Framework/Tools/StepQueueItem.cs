/*
 * Wraps one action or method as a queue unit that reports completion through OnNextUnit;
 * subclasses can make steps that finish later. Revert returns the item to a blank state for
 * pooling. Dispose reverts the item and marks it disposed, and a later Revert clears that mark, so
 * a pooled item can be used again.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using Jalnera.Framework.Interfaces;

    /// <summary>
    /// 队列的一步。Commit先调用OnUnitExecuted，有ActionUnit或MethodUnit时执行它们并完成这一步；
    /// 两者都没有时等待子类设置StepFinish并调用QueueNext。
    /// </summary>
    public class StepQueueItem : IQueueExecuter, IPoolItem
    {
        protected bool mIsDisposed;

        public virtual void Commit()
        {
            // Reset so a reused step counts as pending until it finishes again.
            StepFinish = false;
            if (OnUnitExecuted != null)
            {
                OnUnitExecuted(this);
            }
            if (ActionUnit == null && MethodUnit == null)
            {
                // Without an action or a method the step stays pending, because nothing here calls
                // QueueNext.
                return;
            }
            if (ActionUnit != null)
            {
                ActionUnit();
            }
            if (MethodUnit != null)
            {
                MethodUnit.Invoke();
            }
            // Marked finished before QueueNext, because the queue may dispose the step during that
            // call.
            StepFinish = true;
            QueueNext();
        }

        public void QueueNext()
        {
            if (OnNextUnit != null)
            {
                // With no queue hooked up, the call does nothing.
                OnNextUnit(this);
            }
        }

        /// <summary>
        /// 子类清理自己的数据
        /// </summary>
        protected virtual void Purge()
        {
            StepFinish = false;
        }

        public void Revert()
        {
            // Purge runs first, so subclass data is cleared while the callbacks are still set.
            Purge();
            mIsDisposed = false;
            ActionUnit = null;
            MethodUnit = null;
            OnNextUnit = null;
            OnUnitCompleted = null;
            OnUnitExecuted = null;
        }

        public virtual void Dispose()
        {
            // A second Dispose does nothing until Revert clears the flag.
            if (mIsDisposed)
            {
                return;
            }
            Revert();
            mIsDisposed = true;
        }

        /// <summary>
        /// 这一步是否已经完成
        /// </summary>
        public bool StepFinish { get; protected set; }

        public virtual int QueueSize
        {
            get { return 1; }
        }

        public Action ActionUnit { get; set; }
        public MethodElement MethodUnit { get; set; }
        public QueueNextUnit OnNextUnit { get; set; }
        public QueueUnitCompleted OnUnitCompleted { get; set; }
        public QueueUnitExecuted OnUnitExecuted { get; set; }
    }
}
