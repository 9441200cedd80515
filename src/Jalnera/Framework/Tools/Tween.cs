/*
 * Runs one time-based interpolation. StartTween stores the per-frame callback and the duration in
 * a TweenInfo, then registers UpdateTween with the GameUpdater singleton. Each tick adds
 * Time.deltaTime to the elapsed time, eases the clamped progress and passes it to the callback.
 * When the elapsed time reaches the duration, or CancelTween is called, the completion callback
 * may run and the instance goes back to Pooling<Tween>; Revert then unregisters the tick and
 * clears the info. The TweenInfo that StartTween returns is the same object UpdateTween reads, so
 * chained setters such as SetEase and SetDelay affect the ticks that follow.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 动画项目
    /// 使用示例
    /// <see cref="TweenUtils"/>
    /// </summary>
    public class Tween : IPoolItem
    {
        /// <summary>
        /// 动画信息类
        /// </summary>
        public class TweenInfo
        {
            /// <summary>
            /// Receives the eased progress, which lies in [0,1] for the shown curves except
            /// EaseOutQuad's overshoot-free range; when null, ticks only advance time, so the tween
            /// acts as a plain timer.
            /// </summary>
            public Action<float> onUpdate { get; private set; }
            public Action onComplete { get; private set; }
            /// <summary>
            /// Seconds to wait before time starts to advance; UpdateTween counts it down.
            /// </summary>
            public float delay { get; set; }
            public float duration { get; set; }
            /// <summary>
            /// Elapsed seconds since the delay ran out; UpdateTween compares it with duration to
            /// end the tween.
            /// </summary>
            public float time { get; set; }
            public bool isFinised { get; set; }
            public EaseType Ease { get; set; }

            public TweenInfo()
            {
                onUpdate = null;
                onComplete = null;
                delay = 0f;
                duration = 0f;
                time = 0f;
                isFinised = false;
                Ease = EaseType.Linear;
            }
            /// <summary>
            /// Only the updater is set here; StartTween assigns duration separately.
            /// </summary>
            public TweenInfo(Action<float> onUpdate)
            {
                this.onUpdate = onUpdate;
                onComplete = null;
                delay = 0f;
                duration = 0f;
                time = 0f;
                isFinised = false;
                Ease = EaseType.Linear;
            }

            /// <summary>
            /// Each setter returns the same instance, so calls can be chained onto the result of
            /// StartTween.
            /// </summary>
            public TweenInfo SetDelay(float delay)
            {
                this.delay = delay;
                return this;
            }
            public TweenInfo SetTime(float time)
            {
                this.time = time;
                return this;
            }
            public TweenInfo SetDuration(float duration)
            {
                this.duration = duration;
                return this;
            }
            public TweenInfo SetOnComplete(Action onComplete)
            {
                this.onComplete = onComplete;
                return this;
            }

            public TweenInfo SetUpdater(Action<float> onUpdate)
            {
                this.onUpdate = onUpdate;
                return this;
            }

            public TweenInfo SetEase(EaseType ease)
            {
                Ease = ease;
                return this;
            }

            /// <summary>
            /// Restores the parameterless constructor's defaults, so the next StartTween on this
            /// pooled instance begins from zero time and Linear ease.
            /// </summary>
            public void Clear()
            {
                onUpdate = null;
                onComplete = null;
                delay = 0f;
                duration = 0f;
                time = 0f;
                isFinised = false;
                Ease = EaseType.Linear;
            }
        }

        /// <summary>
        /// Created on the first StartTween and only cleared by Revert, so a reused instance hands
        /// out the same TweenInfo object again.
        /// </summary>
        TweenInfo mTweenInfo;
        Component mTarget;


        public TweenInfo Info => mTweenInfo;

        public Component Target
        {
            get => mTarget;
            set => mTarget = value;
        }

        /// <summary>
        /// Takes an instance from the Tween pool and records the component; nothing runs until
        /// StartTween is called.
        /// </summary>
        public static Tween Create(Component source)
        {
            var instance = Pooling<Tween>.From(null);
            instance.Target = source;
            return instance;

        }

        /// <summary>
        /// Replaces the updater and sets duration, but leaves delay, time and ease as they are;
        /// after Clear those are 0, 0 and Linear.
        /// </summary>
        public TweenInfo StartTween(Action<float> onUpdate, float duration)
        {
            if (mTweenInfo == null)
            {
                mTweenInfo = new TweenInfo(onUpdate);
            }
            else
            {
                mTweenInfo.SetUpdater(onUpdate);
            }
            mTweenInfo.duration = duration;
            // Hooks this tween into the per-frame updater; Revert removes the same delegate.
            Singletons<GameUpdater>.Instance.Add(UpdateTween, "");
            return mTweenInfo;
        }

        /// <summary>
        /// Stops a tween early. With invokeCallBack the completion callback runs first, but
        /// onUpdate gets no final value, so the animated property stays where the last tick left
        /// it.
        /// </summary>
        public static void CancelTween(Tween info, bool invokeCallBack = false)
        {
            if (info == null || info.mTweenInfo == null) { return; }
            if (invokeCallBack && info.mTweenInfo.onComplete != null)
            {
                info.mTweenInfo.onComplete();
            }
            Pooling<Tween>.To(info, null);
        }

        /// <summary>
        /// Mathf.Lerp clamps its third argument, so progress past the duration, or any positive
        /// time over a zero duration, yields 1. At half progress (0.5) the curves give: EaseInQuad
        /// 0.25, EaseOutQuad 0.75, EaseInExpo 2^-5 = 0.03125, EaseOutExpo 1 - 2^-5 ≈ 0.969. An
        /// unlisted ease yields 1.
        /// </summary>
        private float ComputeNormalizedTime(float current, float duration, EaseType ease)
        {
            // Zero or negative elapsed time returns 0 before the division, so a zero duration is
            // only divided after time has advanced.
            if (current <= 0)
            {
                return 0f;
            }
            float currentNormalizedTime = Mathf.Lerp(0f, 1f, current / duration);
            switch (ease)
            {
                case EaseType.Linear:
                    return currentNormalizedTime;
                case EaseType.EaseInQuad:
                    return Mathf.Pow(currentNormalizedTime, 2f);
                case EaseType.EaseOutQuad:
                    return -currentNormalizedTime * (currentNormalizedTime - 2f);
                case EaseType.EaseInExpo:
                    return Mathf.Pow(2f, 10f * (currentNormalizedTime - 1f));
                case EaseType.EaseOutExpo:
                    return -Mathf.Pow(2f, -10f * currentNormalizedTime) + 1f;
                default:
                    return 1f;
            }
        }

        /// <summary>
        /// While delay is positive the tick only counts down, and the frame that uses up the delay
        /// does not advance time; any leftover is not carried over. For example, a delay of 0.1 at
        /// 0.016 s per frame spends seven frames counting down.
        /// </summary>
        void UpdateTween(int time)
        {
            if (mTweenInfo.delay > 0)
            {
                mTweenInfo.delay -= Time.deltaTime;
                return;
            }
            mTweenInfo.time += Time.deltaTime;
            var t = ComputeNormalizedTime(mTweenInfo.time, mTweenInfo.duration, mTweenInfo.Ease);
            if (mTweenInfo.onUpdate != null)
            {
                // The update runs before the completion check, so the last tick delivers the final
                // progress before onComplete fires.
                mTweenInfo.onUpdate(t);
            }
            if (mTweenInfo.time >= mTweenInfo.duration)
            {
                if (mTweenInfo.onComplete != null)
                {
                    mTweenInfo.onComplete();
                }
                // The instance goes back to the pool on the same tick it completes; a later
                // StartTween on this instance reuses and overwrites the TweenInfo handed out
                // earlier.
                Pooling<Tween>.To(this, null);
            }
        }

        /// <summary>
        /// Undoes StartTween: it removes the tick delegate, resets the info to its defaults and
        /// drops the target.
        /// </summary>
        public void Revert()
        {
            Singletons<GameUpdater>.Instance.Remove(UpdateTween, "");
            mTweenInfo.Clear();
            mTarget = null;
        }
    }
}
