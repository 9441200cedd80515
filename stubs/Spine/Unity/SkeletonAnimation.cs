// Stand-in for Spine's Spine.Unity.SkeletonAnimation (the Spine runtime is not on this machine): the
// component that plays a skeleton in the scene. Its AnimationState moves on every frame by
// Time.deltaTime x timeScale (Update), so the tracks' events fire over frames. It draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour, ISkeletonAnimation
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The animation played on track 0 when it starts, and whether it loops.</summary>
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;

        // runtime state, not serialized (a copy builds its own when it wakes)
        [System.NonSerialized] Skeleton mSkeleton;
        [System.NonSerialized] AnimationState mState;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public AnimationState state { get { Initialize(false); return mState; } }
        public AnimationState AnimationState { get { return state; } }
        public Skeleton skeleton { get { Initialize(false); return mSkeleton; } }
        public Skeleton Skeleton { get { return skeleton; } }

        /// <summary>Setting it plays that animation on track 0 (with loop); null or empty clears the track.</summary>
        public string AnimationName
        {
            get
            {
                var entry = mState != null ? mState.GetCurrent(0) : null;
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                _animationName = value;
                if (mState == null) return;
                if (string.IsNullOrEmpty(value)) mState.ClearTrack(0);
                else mState.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Builds the skeleton and state from the data asset (again when overwrite is set).</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (mState != null && !overwrite) return;
            var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : new SkeletonData();
            mSkeleton = new Skeleton(data);
            mState = new AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName)) mState.SetAnimation(0, _animationName, loop);
        }

        /// <summary>Stops every track and puts the skeleton back in its setup pose.</summary>
        public void ClearState()
        {
            if (mState == null) return;
            mState.ClearTracks();
            mSkeleton.SetToSetupPose();
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        protected virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (mState == null) return;
            mState.Update(deltaTime * timeScale);
        }
    }
}
