/*
 * Runs IQueueExecuter units one at a time. RunNext takes the first waiting unit, makes it
 * mCurrent, hooks its OnNextUnit to OnUnitNext and commits it. When that unit calls QueueNext,
 * OnUnitNext clears mCurrent, reports and optionally disposes the unit, and RunNext continues.
 * When nothing is current or waiting, Complete ends the run and notifies the owner through this
 * queue's own callbacks. A non-null mCurrent means a unit is still in progress, and only that unit
 * can advance the queue.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using System.Collections.Generic;
    using Jalnera.Framework.Interfaces;

    /// <summary>
    /// 队列：Commit后按加入顺序逐个执行单元，单元调用QueueNext后执行下一个；
    /// 运行中加入的单元排在后面；Commit时还没有单元的队列等着，之后加入的单元立即执行。
    /// 全部执行完后调用OnUnitCompleted并以自身调用OnNextUnit，
    /// 所以队列可以作为另一个队列的单元。isAutoDispose为真时，执行完的单元被释放。
    /// </summary>
    public class QueueExecuter : IQueueExecuter
    {
        private readonly List<IQueueExecuter> mUnits = new List<IQueueExecuter>();
        private readonly bool mIsAutoDispose;
        private IQueueExecuter mCurrent;
        private bool mIsDisposed;

        public QueueExecuter(bool isAutoDispose = true)
        {
            mIsAutoDispose = isAutoDispose;
        }

        public void Add(IQueueExecuter unit)
        {
            // Units added after Dispose are dropped.
            if (unit == null || mIsDisposed)
            {
                return;
            }
            mUnits.Add(unit);
            // A running queue with no current unit is one that Commit found empty, so the new unit
            // starts at once; otherwise the unit waits its turn.
            if (isRunning && mCurrent == null)
            {
                RunNext();
            }
        }

        /// <summary>
        /// 加入一个执行方法后立即完成的单元
        /// </summary>
        public void Add(Action action)
        {
            if (action != null)
            {
                // The step runs the action inside its Commit and calls QueueNext right away, so it
                // finishes within RunNext's loop.
                Add(new StepQueueItem { ActionUnit = action });
            }
        }

        /// <summary>
        /// 开始执行（还没有单元时等第一个加入的单元）；运行中再次调用无效
        /// </summary>
        public void Commit()
        {
            if (isRunning || mIsDisposed)
            {
                return;
            }
            // Set before the callbacks, so a unit added from OnUnitExecuted, ActionUnit or
            // MethodUnit starts at once through Add.
            isRunning = true;
            if (OnUnitExecuted != null)
            {
                OnUnitExecuted(this);
            }
            if (ActionUnit != null)
            {
                ActionUnit();
            }
            if (MethodUnit != null)
            {
                MethodUnit.Invoke();
            }
            // Without this check, RunNext would reach Complete at once; skipping it keeps an empty
            // queue running until Add gives it a unit.
            if (mUnits.Count > 0)
            {
                RunNext();
            }
        }

        private void RunNext()
        {
            // A unit that finishes inside its own Commit only clears mCurrent; this loop then
            // goes on, so a long run of immediate units does not grow the stack.
            if (mIsInRunNext)
            {
                return;
            }
            mIsInRunNext = true;
            try
            {
                // The loop stops as soon as a committed unit is still pending; that unit's later
                // QueueNext comes back through OnUnitNext.
                while (isRunning && mCurrent == null && mUnits.Count > 0)
                {
                    var unit = mUnits[0];
                    mUnits.RemoveAt(0);
                    mCurrent = unit;
                    // Hooked before Commit so that a unit finishing during Commit can already
                    // report back.
                    unit.OnNextUnit = OnUnitNext;
                    unit.Commit();
                }
            }
            finally
            {
                mIsInRunNext = false;
            }
            // Only the outermost RunNext gets here, so Complete runs once per run; a queue reset
            // during the loop has isRunning false and does not complete.
            if (isRunning && mCurrent == null && mUnits.Count == 0)
            {
                Complete();
            }
        }

        private void OnUnitNext(IQueueExecuter unit)
        {
            // A call from anything but the current unit is ignored, so a unit that has already
            // advanced the queue cannot advance it twice.
            if (unit == null || unit != mCurrent)
            {
                return;
            }
            unit.OnNextUnit = null;
            // Cleared first so the RunNext call below sees the queue as idle.
            mCurrent = null;
            if (unit.OnUnitCompleted != null)
            {
                // OnUnitCompleted fires before Dispose because disposing a StepQueueItem clears
                // its callbacks.
                unit.OnUnitCompleted(unit);
            }
            if (mIsAutoDispose)
            {
                unit.Dispose();
            }
            RunNext();
        }

        /// <summary>
        /// True while RunNext's loop is on the stack, so nested calls from finishing units return
        /// instead of recursing.
        /// </summary>
        private bool mIsInRunNext;

        private void Complete()
        {
            // Cleared before notifying, so the owner's callback finds the queue stopped and can
            // Commit it again.
            isRunning = false;
            if (OnUnitCompleted != null)
            {
                OnUnitCompleted(this);
            }
            // QueueNext tells a parent queue that this queue, acting as its unit, has finished.
            QueueNext();
        }

        public void QueueNext()
        {
            if (OnNextUnit != null)
            {
                OnNextUnit(this);
            }
        }

        /// <summary>
        /// 停止并清空未执行完的单元（isDisposeUnits为真时释放它们），之后可以重新加入单元
        /// </summary>
        public void ResetQueue(bool isDisposeUnits = true)
        {
            isRunning = false;
            var current = mCurrent;
            mCurrent = null;
            if (current != null)
            {
                // Unhooked so the dropped unit cannot advance this queue if it finishes later.
                current.OnNextUnit = null;
                if (isDisposeUnits)
                {
                    current.Dispose();
                }
            }
            // Waiting units are disposed only when isDisposeUnits is true; in both cases the list
            // is emptied.
            for (int i = 0; isDisposeUnits && i < mUnits.Count; i++)
            {
                mUnits[i].Dispose();
            }
            mUnits.Clear();
        }

        /// <summary>
        /// 停止并清空所有单元，但不释放它们
        /// </summary>
        public void ClearWithoutDispose()
        {
            isRunning = false;
            if (mCurrent != null)
            {
                mCurrent.OnNextUnit = null;
                mCurrent = null;
            }
            mUnits.Clear();
        }

        public void Dispose()
        {
            if (mIsDisposed)
            {
                return;
            }
            // Only a queue that disposes its finished units owns the ones still waiting.
            ResetQueue(mIsAutoDispose);
            mIsDisposed = true;
            OnNextUnit = null;
            OnUnitCompleted = null;
            OnUnitExecuted = null;
            ActionUnit = null;
            MethodUnit = null;
        }

        /// <summary>
        /// 是否正在执行
        /// </summary>
        public bool isRunning { get; private set; }

        /// <summary>
        /// 尚未执行完的单元所含执行项的总数
        /// </summary>
        public int QueueSize
        {
            get
            {
                // Counts nested work: a StepQueueItem adds 1 and a nested queue adds its own
                // remaining units, so a current step plus two waiting queues of two steps each
                // gives 5.
                int size = mCurrent != null ? mCurrent.QueueSize : 0;
                for (int i = 0; i < mUnits.Count; i++)
                {
                    size += mUnits[i].QueueSize;
                }
                return size;
            }
        }

        public Action ActionUnit { get; set; }
        public MethodElement MethodUnit { get; set; }
        public QueueNextUnit OnNextUnit { get; set; }
        public QueueUnitCompleted OnUnitCompleted { get; set; }
        public QueueUnitExecuted OnUnitExecuted { get; set; }
    }
}
