// Stand-in for DOTween's DG.Tweening.Core.TweenerCore<T1,T2,TPlugOptions> and its getter/setter
// delegates (DOTween is not on this machine): a tweener that reads its start value through the getter
// when it starts and writes start + (end - start) x ease through the setter each frame. T1 is the
// tweened type (T2 is taken as the same), the options type only tags it.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue, endValue;
        internal bool isFrom;
        readonly Func<T1, T1, float, T1> mLerp;
        readonly Func<T1, T1, T1> mAdd;
        readonly Func<T1, T1, float> mDistance;

        /// <param name="lerp">value between a and b at t (t may leave 0..1 with Back eases)</param>
        /// <param name="add">a + b, for relative tweens</param>
        /// <param name="distance">distance from a to b, for speed-based tweens</param>
        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration,
            Func<T1, T1, float, T1> lerp, Func<T1, T1, T1> add, Func<T1, T1, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            mLerp = lerp;
            mAdd = add;
            mDistance = distance;
        }

        /// <summary>From(): jumps to the end value now and tweens back to the value it had.</summary>
        internal void MakeFrom(bool relative)
        {
            T1 current = getter();
            T1 from = relative && mAdd != null ? mAdd(current, endValue) : endValue;
            endValue = current;
            startValue = from;
            isFrom = true;
            isRelative = false;
            setter(from);
        }

        internal override void OnStartup()
        {
            if (!isFrom)
            {
                startValue = getter();
                if (isRelative && mAdd != null) endValue = mAdd(startValue, endValue);
            }
            if (isSpeedBased && mDistance != null && duration > 0f)
            {
                // For a speed-based tween, duration holds the speed in units per second.
                duration = mDistance(startValue, endValue) / duration;
            }
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            if (!active) return this;
            startValue = newStartValue is T1 s ? s : (T1)Convert.ChangeType(newStartValue, typeof(T1));
            endValue = newEndValue is T1 e ? e : (T1)Convert.ChangeType(newEndValue, typeof(T1));
            if (newDuration >= 0f) duration = newDuration;
            startupDone = true;
            isFrom = true; // the values are set: the start is not read again
            ResetPosition(true);
            return this;
        }

        internal override void ApplyLocal(float local, int loop)
        {
            setter(mLerp(startValue, endValue, Eased(local)));
        }
    }
}
