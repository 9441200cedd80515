/*
 * Turns the per-frame GameUpdater callback into a fixed tick rate. OnFrame adds up frame
 * milliseconds, and once a tick interval has passed, Tick runs the queued one-shot calls and then
 * every registered IUpdate with the whole accumulated time. Targets join and leave through notices
 * handled by OnAddTarget and OnRemoveTarget. The same frame callback also counts frames and now
 * and then sends the measured frame rate. Dispose unhooks both notices and the frame callback,
 * after which CallLater ignores new methods.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using System.Collections.Generic;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;

    /// <summary>
    /// 固定频率的更新：每秒ticksPerSecond次调用登记的IUpdate（-1037加入，-1038移出）和CallLater的方法；
    /// 每frameRateInterval秒以-1005发送当前帧率。
    /// </summary>
    public class TicksUpdater : IDispose
    {
        private readonly int mTickInterval;
        private readonly int mFrameRateInterval;
        private int mTickElapsed;
        private int mFrameRateElapsed;
        private int mFrames;
        private readonly List<IUpdate> mTargets = new List<IUpdate>();
        private List<Action<int>> mCallLaters = new List<Action<int>>();
        private List<Action<int>> mCallLatersRunning = new List<Action<int>>();
        private NoticeManager mNoticeManager;
        private bool mIsDisposed;

        public TicksUpdater(int ticksPerSecond, float frameRateInterval)
        {
            // A rate of zero or less is treated as 1. With ONE_SECOEND at 1000 ms, 30 ticks per
            // second gives 1000 / 30 = 33 ms by integer division.
            mTickInterval = CoreConsts.ONE_SECOEND / (ticksPerSecond > 0 ? ticksPerSecond : 1);
            // An interval of zero or less turns off frame-rate reporting, because OnFrame checks
            // for a positive value.
            mFrameRateInterval = (int)(frameRateInterval * CoreConsts.ONE_SECOEND);
            mNoticeManager = Singletons<NoticeManager>.Instance;
            mNoticeManager.Register(CoreConsts.FNOTICE_ADD_TICKS_UPDATER, OnAddTarget);
            mNoticeManager.Register(CoreConsts.FNOTICE_REMOVE_TICKS_UPDATER, OnRemoveTarget);
            Singletons<GameUpdater>.Instance.Add(OnFrame, "TicksUpdater");
        }

        /// <summary>
        /// 下一次tick时调用一次
        /// </summary>
        public void CallLater(Action<int> method)
        {
            if (method != null && !mIsDisposed)
            {
                // Queued methods run on the next tick, not the next frame, so they can wait
                // several frames.
                mCallLaters.Add(method);
            }
        }

        private void OnAddTarget(ref INotice param)
        {
            // A notice that does not carry an IValueHolder<IUpdate> gives null and is ignored.
            var target = param is IValueHolder<IUpdate> holder ? holder.GetValue() : null;
            // A target that is already registered is skipped, so AddUpdate is called once per
            // registration.
            if (target != null && !mTargets.Contains(target))
            {
                mTargets.Add(target);
                target.AddUpdate();
            }
        }

        private void OnRemoveTarget(ref INotice param)
        {
            var target = param is IValueHolder<IUpdate> holder ? holder.GetValue() : null;
            // RemoveUpdate is called only when the target was really in the list, which pairs it
            // with the AddUpdate in OnAddTarget.
            if (target != null && mTargets.Remove(target))
            {
                target.RemoveUpdate();
            }
        }

        private void OnFrame(int dTime)
        {
            mFrames++;
            mFrameRateElapsed += dTime;
            if (mFrameRateInterval > 0 && mFrameRateElapsed >= mFrameRateInterval)
            {
                // For example, 45 frames over 1500 ms gives 45 * 1000 / 1500 = 30; integer math
                // cuts off any fraction.
                int frameRate = mFrames * CoreConsts.ONE_SECOEND / mFrameRateElapsed;
                mFrames = 0;
                mFrameRateElapsed = 0;
                var notice = Pooling<CommonValueNotice<int>>.From();
                notice.Call(CoreConsts.FNOTICE_FRAME_RATE_UPDATE, frameRate);
                // The pooled notice goes back to the pool right after Call, so listeners must not
                // keep a reference to it.
                Pooling<CommonValueNotice<int>>.To(notice);
            }

            mTickElapsed += dTime;
            if (mTickElapsed < mTickInterval)
            {
                return;
            }
            // The whole accumulated time is passed, not the nominal interval. A 50 ms build-up
            // against a 33 ms interval reports 50, and the counter restarts at zero without
            // carrying any remainder.
            int tickTime = mTickElapsed;
            mTickElapsed = 0;
            Tick(tickTime);
        }

        private void Tick(int dTime)
        {
            GameUpdater.RunCallLaters(ref mCallLaters, ref mCallLatersRunning, dTime);
            // The loop runs over a snapshot so targets can add or remove themselves during
            // OnUpdate. The Contains check skips any that were removed earlier in the same tick.
            var targets = mTargets.ToArray();
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i].IsUpdate && mTargets.Contains(targets[i]))
                {
                    targets[i].OnUpdate(dTime);
                }
            }
        }

        public void Dispose()
        {
            if (mIsDisposed)
            {
                return;
            }
            mIsDisposed = true;
            mNoticeManager.Unregister(CoreConsts.FNOTICE_ADD_TICKS_UPDATER, OnAddTarget);
            mNoticeManager.Unregister(CoreConsts.FNOTICE_REMOVE_TICKS_UPDATER, OnRemoveTarget);
            mNoticeManager = null;
            Singletons<GameUpdater>.Instance.Remove(OnFrame, "TicksUpdater");
            // Remaining targets are dropped without RemoveUpdate being called on them.
            mTargets.Clear();
            mCallLaters.Clear();
        }
    }
}
