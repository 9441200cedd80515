// Stand-in for Spine's Spine.Unity.SkeletonGraphic (the Spine runtime is not on this machine): the UI
// (canvas) version of SkeletonAnimation. Its AnimationState moves on every frame by Time.deltaTime (its
// unscaledTime set: Time.unscaledDeltaTime) x timeScale, so the tracks' events fire over frames. It draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic, ISkeletonAnimation
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        public bool unscaledTime;

        // runtime state, not serialized (a copy builds its own when it wakes)
        [System.NonSerialized] Skeleton mSkeleton;
        [System.NonSerialized] AnimationState mState;

        public AnimationState AnimationState { get { Initialize(false); return mState; } }
        public Skeleton Skeleton { get { Initialize(false); return mSkeleton; } }
        public SkeletonData SkeletonData { get { return Skeleton.data; } }

        /// <summary>Builds the skeleton and state from the data asset (again when overwrite is set).</summary>
        public void Initialize(bool overwrite)
        {
            if (mState != null && !overwrite) return;
            var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData() : new SkeletonData();
            mSkeleton = new Skeleton(data);
            mState = new AnimationState(data);
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        protected virtual void Update()
        {
            if (mState != null) mState.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
        }
    }
}
