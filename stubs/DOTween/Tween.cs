// Stand-in for DOTween's DG.Tweening.Tween (DOTween is not on this machine): the base of tweeners and
// sequences. A playing tween waits its delay, then moves its position over duration x loops (loops -1:
// for ever), calling OnUpdate on every step and OnComplete at the end; with autoKill on
// (the default) it is killed when complete. The frames come from DG.Tweening.Core.TweenManager.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        public TweenCallback onUpdate, onComplete;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal System.Func<float, float> customEase;
        internal bool autoKill = true;
        internal bool isRelative, isSpeedBased, isIndependentUpdate;
        internal bool active = true, isPlaying = true, isComplete, startupDone;
        internal float delayElapsed, position;
        internal Sequence sequenceParent;

        protected Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Called by the manager each frame with the frame's time.</summary>
        internal void Step(float dt)
        {
            if (!active || !isPlaying) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            GotoPosition(position + dt);
        }

        /// <summary>Moves to a position (delay excluded, all loops included), firing the callbacks passed on the way.</summary>
        internal void GotoPosition(float to)
        {
            if (!active) return;
            if (!startupDone)
            {
                startupDone = true;
                OnStartup();
            }
            float full = FullDuration;
            if (to > full) to = full;
            if (to < 0f) to = 0f;
            if (duration > 0f && to > position)
            {
                int toLoop = LoopIndex(to);
                for (int l = LoopIndex(position); l < toLoop; l++)
                {
                    position = (l + 1) * duration;
                    // The very end is applied once, below (a setter sees the end value once, as in DOTween).
                    if (position < full) ApplyLocal(LoopLocal(l, duration), l);
                }
            }
            position = to;
            if (position < full) isComplete = false;
            int loop = duration > 0f ? LoopIndex(position) : 0;
            if (loops >= 0 && loop >= loops) loop = loops - 1;
            ApplyLocal(LoopLocal(loop, duration > 0f ? position - loop * duration : 0f), loop);
            if (onUpdate != null) onUpdate();
            if (!active) return;
            if (loops >= 0 && position >= full && !isComplete)
            {
                isComplete = true;
                if (sequenceParent == null) isPlaying = false;
                if (onComplete != null) onComplete();
                if (autoKill && sequenceParent == null && isComplete) Kill(false);
            }
        }

        int LoopIndex(float pos)
        {
            return duration > 0f ? (int)(pos / duration) : 0;
        }

        float LoopLocal(int loop, float local)
        {
            if (duration <= 0f) return 0f;
            if (local > duration) local = duration;
            return loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - local : local;
        }

        /// <summary>Done once, when the tween first runs after its delay (a tweener takes its start value here).</summary>
        internal virtual void OnStartup() { }

        /// <summary>Sets the tweened values for a time inside one loop.</summary>
        internal abstract void ApplyLocal(float local, int loop);

        internal float Eased(float local)
        {
            float t = duration > 0f ? local / duration : 1f;
            return customEase != null ? customEase(t) : EaseCurves.Evaluate(easeType, t);
        }

        /// <summary>Back to the start without firing callbacks (used by Restart).</summary>
        internal virtual void ResetPosition(bool includeDelay)
        {
            position = 0f;
            isComplete = false;
            delayElapsed = includeDelay ? 0f : delay;
            if (startupDone) ApplyLocal(0f, 0);
        }

        /// <summary>Jumps to the end, firing OnComplete (not for infinite loops).</summary>
        internal void Complete()
        {
            if (!active || loops < 0) return;
            delayElapsed = delay;
            GotoPosition(FullDuration);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled() { }
    }

    /// <summary>A tween of one value (see TweenerCore).</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>New start and end values (and duration when not negative); the tween goes back to its start and keeps playing.</summary>
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f);
    }
}
