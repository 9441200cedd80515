// Stand-in for DOTween's DG.Tweening.Sequence (DOTween is not on this machine): a timeline of tweens
// and callbacks. Appended and joined tweens leave the manager and are driven by the sequence
// (each from its own start time); callbacks fire when the timeline passes their time.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> mItems = new List<Item>();
        float mLastAppendStart;
        float mLastLocal = -1f;
        int mLastLoop = -1;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(float at, Tween t, bool isAppend)
        {
            if (t == null || t.sequenceParent != null) return;
            Core.TweenManager.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            mItems.Add(new Item { start = at, tween = t });
            float length = t.delay + (t.loops < 0 ? t.duration : t.FullDuration);
            if (isAppend) mLastAppendStart = at;
            if (at + length > duration) duration = at + length;
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            mItems.Add(new Item { start = at, callback = callback });
            if (at > duration) duration = at;
        }

        internal float LastAppendStart { get { return mLastAppendStart; } }

        internal override void ApplyLocal(float local, int loop)
        {
            if (duration > 0f && easeType != Ease.Linear) local = Eased(local) * duration;
            bool forward = true;
            if (loop != mLastLoop)
            {
                // A new loop runs from its start (or, going back in a yoyo, from its end).
                forward = !(loopType == LoopType.Yoyo && (loop & 1) == 1);
                mLastLocal = forward ? -1f : duration + 1f;
                mLastLoop = loop;
            }
            else
            {
                forward = local >= mLastLocal;
            }
            float last = mLastLocal;
            mLastLocal = local;
            int n = mItems.Count;
            for (int k = 0; k < n; k++)
            {
                var item = mItems[forward ? k : n - 1 - k];
                if (item.callback != null)
                {
                    bool passed = forward ? item.start > last && item.start <= local : item.start < last && item.start >= local;
                    if (passed) item.callback();
                    continue;
                }
                var t = item.tween;
                if (!t.active) continue;
                float tl = local - item.start - t.delay;
                if (tl < 0f && !t.startupDone) continue;
                t.GotoPosition(tl);
            }
        }

        internal override void ResetPosition(bool includeDelay)
        {
            position = 0f;
            isComplete = false;
            delayElapsed = includeDelay ? 0f : delay;
            for (int k = mItems.Count - 1; k >= 0; k--)
            {
                var t = mItems[k].tween;
                if (t != null && t.active) t.ResetPosition(true);
            }
            // The next step starts loop 0 afresh, so the callbacks at time 0 fire again.
            mLastLocal = -1f;
            mLastLoop = -1;
        }

        internal override void OnKilled()
        {
            foreach (var item in mItems)
            {
                if (item.tween != null && item.tween.active)
                {
                    item.tween.active = false;
                    item.tween.isPlaying = false;
                }
            }
        }
    }
}
