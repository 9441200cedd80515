// Stand-in for DOTween's DG.Tweening.TweenExtensions (DOTween is not on this machine): controls of a
// live tween. A null or killed tween is left alone.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.Kill(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.isPlaying)
            {
                t.isPlaying = false;
            }
            return t;
        }

        internal static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isPlaying && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        /// <summary>Back to the start (delay included) and playing.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.ResetPosition(includeDelay);
            t.isPlaying = true;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        /// <summary>For a coroutine to yield: it waits until the tween is complete or killed.</summary>
        public static UnityEngine.CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }

        sealed class WaitForTween : UnityEngine.CustomYieldInstruction
        {
            readonly Tween mTween;
            public WaitForTween(Tween t) { mTween = t; }
            public override bool keepWaiting { get { return mTween.IsActive() && !mTween.isComplete; } }
        }
    }
}
