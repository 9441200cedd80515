// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (DOTween is not on this machine): the
// chained settings and callbacks of tweens and sequences. Each returns the tween it was given.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.customEase = null; }
            return t;
        }

        /// <summary>Eases by a curve: its value at the time fraction is the progress.</summary>
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            if (t != null && curve != null) t.customEase = curve.Evaluate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        /// <summary>loops -1 runs for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return SetLoops(t, loops);
        }

        /// <summary>True: runs on unscaled time (goes on while Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The duration given to the tween becomes a speed in units per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null) t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        /// <summary>Jumps to the given end value now and tweens back to the current value.</summary>
        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, bool isRelative = false)
            where TPlugOptions : struct
        {
            if (t != null && t.active && !t.startupDone) t.MakeFrom(isRelative);
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null) s.AddTween(s.duration, t, true);
            return s;
        }

        /// <summary>Starts with the last appended tween.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null) s.AddTween(s.LastAppendStart, t, false);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && callback != null) s.AddCallback(s.duration, callback);
            return s;
        }
    }
}
