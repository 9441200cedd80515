/*
 * Adds up scaled frame time toward a duration and fires completion callbacks. GoOn registers
 * OnTick with the GameUpdater instance and Stop removes it, so IsRunning tracks whether the timer
 * is registered. OnTick reports the running total to onTimer. When the total reaches the duration,
 * OnTick resets progress, counts one repetition, stops once the count is reached and then calls
 * onComplete. Dispose drops the callbacks and blocks GoOn until Start or ResetTimer clears the
 * disposed flag.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using Jalnera.Framework.Interfaces;

    /// <summary>
    /// 计时器：由GameUpdater逐帧推进，每满time秒调用一次完成回调，共repeatCount次；isLoop为真时一直重复。
    /// 释放后的计时器由Start或ResetTimer换上新的回调再次使用（如换关时的PickShapePassPhase）。
    /// </summary>
    public class FramesTimer : IDispose
    {
        private int mDuration;
        private int mRepeatCount;
        private bool mIsLoop;
        private int mElapsed;
        private int mRepeated;
        private float mTimeScale = 1f;
        private Action mOnComplete;
        private Action<int> mOnTimer;
        private bool mIsDisposed;

        /// <param name="time">一次计时的秒数</param>
        /// <param name="repeatCount">完成回调的次数</param>
        /// <param name="isLoop">为真时不停重复</param>
        public FramesTimer(float time, int repeatCount = 1, bool isLoop = false)
        {
            SetDuration(time);
            // A zero or negative repeat count is raised to 1, so a non-looping timer completes at
            // least once before it stops.
            mRepeatCount = repeatCount > 0 ? repeatCount : 1;
            mIsLoop = isLoop;
        }

        /// <summary>
        /// 开始计时；onTimer每帧以已经过的毫秒调用，timeScale为计时速度
        /// </summary>
        public void Start(Action onComplete, Action<int> onTimer = null, float timeScale = 1f)
        {
            // Clearing the disposed flag here is what lets a disposed timer be used again; Restart
            // and GoOn leave the flag set.
            mIsDisposed = false;
            mOnComplete = onComplete;
            mOnTimer = onTimer;
            mTimeScale = timeScale;
            mElapsed = 0;
            mRepeated = 0;
            GoOn();
        }

        /// <summary>
        /// 重置进度并换上新的回调，isStart为真时立即开始
        /// </summary>
        public void ResetTimer(bool isStart, Action onComplete = null, Action<int> onTimer = null, float timeScale = 1f)
        {
            Stop();
            mIsDisposed = false;
            mOnComplete = onComplete;
            mOnTimer = onTimer;
            mTimeScale = timeScale;
            mElapsed = 0;
            mRepeated = 0;
            if (isStart)
            {
                GoOn();
            }
        }

        /// <summary>
        /// 以原来的回调从头开始
        /// </summary>
        public void Restart()
        {
            Stop();
            mElapsed = 0;
            mRepeated = 0;
            GoOn();
        }

        /// <summary>
        /// 暂停，onPaused得到本次计时剩余的毫秒
        /// </summary>
        public void Pause(Action<int> onPaused)
        {
            Stop();
            if (onPaused != null)
            {
                // RemainingTime is read after Stop, so it gives the progress kept at the moment of
                // pausing.
                onPaused(RemainingTime);
            }
        }

        /// <summary>
        /// 从暂停处继续
        /// </summary>
        public void GoOn()
        {
            // After Dispose this returns at once, so calling Restart on a disposed timer does
            // nothing.
            if (mIsDisposed)
            {
                return;
            }
            IsRunning = true;
            Singletons<GameUpdater>.Instance.Add(OnTick);
        }

        /// <summary>
        /// 停止计时，进度保留
        /// </summary>
        public void Stop()
        {
            // The IsRunning check makes repeated calls do nothing and keeps Remove from being
            // called for a handler that is not registered.
            if (IsRunning)
            {
                IsRunning = false;
                Singletons<GameUpdater>.Instance.Remove(OnTick);
            }
        }

        public void Dispose()
        {
            Stop();
            mOnComplete = null;
            mOnTimer = null;
            mIsDisposed = true;
        }

        private void SetDuration(float time)
        {
            // Seconds are scaled by CoreConsts.ONE_SECOEND into the integer units that OnTick
            // adds; a negative time becomes 0, which completes on the first tick.
            mDuration = (int)(time * CoreConsts.ONE_SECOEND);
            if (mDuration < 0)
            {
                mDuration = 0;
            }
        }

        private void OnTick(int dTime)
        {
            // Ignores a tick that arrives after Stop.
            if (!IsRunning)
            {
                return;
            }
            // Each scaled delta is truncated to an int: with timeScale 0.5, a delta of 16 adds 8
            // and a delta of 3 adds 1.
            mElapsed += (int)(dTime * mTimeScale);
            if (mOnTimer != null)
            {
                mOnTimer(mElapsed);
            }
            // IsRunning is checked again because onTimer may have stopped or paused the timer.
            if (!IsRunning || mElapsed < mDuration)
            {
                return;
            }
            // Progress restarts from 0 rather than keeping the overshoot: with a duration of 1000
            // and a total of 1016, the next round starts at 0, not 16.
            mElapsed = 0;
            mRepeated++;
            // Stops before the callback, so the callback may start or reset this timer again.
            if (!mIsLoop && mRepeated >= mRepeatCount)
            {
                Stop();
            }
            if (mOnComplete != null)
            {
                mOnComplete();
            }
            // A finished timer is disposed unless the callback started it again.
            if (IsAutoDispose && !IsRunning && !mIsLoop && mRepeated >= mRepeatCount)
            {
                Dispose();
            }
        }

        /// <summary>
        /// 计时全部完成后是否自动释放（释放后不能再开始），默认为真
        /// </summary>
        public bool IsAutoDispose { get; set; } = true;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// 本次计时剩余的毫秒
        /// </summary>
        public int RemainingTime
        {
            // Clamped at 0 because onTimer may read this while mElapsed has passed mDuration,
            // before it is reset.
            get { return Math.Max(mDuration - mElapsed, 0); }
        }
    }
}
