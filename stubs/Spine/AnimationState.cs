// Stand-in for Spine's Spine.AnimationState and Spine.TrackEntry (the Spine runtime is not on this
// machine): tracks of animations played over time. Update(deltaTime) moves each track on; a track
// entry fires Complete each time it has played its animation through (every loop when looping; once for
// a 0-length one), first on the entry, then on the state. A non-looping entry then holds its last frame
// until it is replaced or its track cleared.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        readonly SkeletonData mData;
        readonly List<TrackEntry> mTracks = new List<TrackEntry>();
        float mTimeScale = 1f;

        public AnimationState(SkeletonData data)
        {
            mData = data;
        }

        public float TimeScale { get { return mTimeScale; } set { mTimeScale = value; } }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < mTracks.Count ? mTracks[trackIndex] : null;
        }

        /// <summary>Replaces what the track plays, from its start.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetCurrent(trackIndex, new TrackEntry(mData.FindOrAddAnimation(animationName), loop));
        }

        /// <summary>Plays nothing on the track; after mixDuration the track is cleared.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = SetCurrent(trackIndex, new TrackEntry(new Animation("<empty>", 0f), false));
            entry.trackEnd = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < mTracks.Count) mTracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            mTracks.Clear();
        }

        TrackEntry SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (mTracks.Count <= trackIndex) mTracks.Add(null);
            mTracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Moves every track on by deltaTime (times TimeScale).</summary>
        public void Update(float deltaTime)
        {
            deltaTime *= mTimeScale;
            for (int i = 0; i < mTracks.Count; i++)
            {
                var entry = mTracks[i];
                if (entry == null) continue;
                float before = entry.trackTime;
                entry.trackTime += deltaTime;
                float duration = entry.animation.duration;
                int doneBefore = Completions(before, duration, entry.loop), doneNow = Completions(entry.trackTime, duration, entry.loop);
                // A handler may set another animation on the track: the old entry then stops firing.
                for (int c = doneBefore; c < doneNow && i < mTracks.Count && mTracks[i] == entry; c++)
                {
                    entry.OnComplete();
                    if (Complete != null) Complete(entry);
                }
                if (i < mTracks.Count && mTracks[i] == entry && entry.trackTime >= entry.trackEnd) ClearTrack(i);
            }
        }

        static int Completions(float time, float duration, bool loop)
        {
            if (duration <= 0f) return time > 0f ? 1 : 0;
            int n = (int)(time / duration);
            return loop ? n : System.Math.Min(n, 1);
        }
    }

    public class TrackEntry
    {
        public event AnimationState.TrackEntryDelegate Complete;

        public Animation animation;
        internal readonly bool loop;
        public bool Loop { get { return loop; } }
        internal float trackTime, trackEnd = float.MaxValue;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        internal void OnComplete() { if (Complete != null) Complete(this); }

        public override string ToString() { return animation.name; }
    }
}
