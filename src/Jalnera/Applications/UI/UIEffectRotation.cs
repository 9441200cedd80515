/*
 * Animates a transform's Euler angles from a start rotation to a target rotation, in local or
 * world space. Apply stores the frame delta in a TransformEffectProcessor, whose
 * TransformEffectUpdate calls back into EffectUpdater or DirectSet through Sender. When Vaild
 * turns false, the processor resets its clock, may call Release for auto-release, and fires the
 * completion event. SetInfo must run before updates so the curve, duration and start/end angles
 * are set.
 */
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.UI
{
    #region UI特效旋转
    public class UIEffectRotation : PartsUI<Transform>, IPartsEffect
    {
        public Vector3 StartEuler { get; set; }

        public Vector3 TargetEuler { get; set; }

        public override string EntitasComponentName => "UIEffects";

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        /// <summary>
        /// Most recent curve value, recomputed on every EffectUpdater call.
        /// </summary>
        private float mVal = 0;

        /// <summary>
        /// A struct stored in a field, so method calls on it update this field in place rather than
        /// a copy.
        /// </summary>
        private TransformEffectProcessor mEffectFields;



        public UIEffectRotation(Transform ui, bool isLocal = true) : base(ui, nameof(UIEffectRotation))
        {
            mEffectFields = new TransformEffectProcessor
            {
                isLocal = isLocal,
            };

            // Provisional start taken from the transform; SetInfo later replaces it with the
            // settings' start value.
            StartEuler = mEffectFields.isLocal ? ui.localEulerAngles : ui.eulerAngles;
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            // Lets the processor release this effect when it finishes with auto-release enabled.
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();
            mEffectFields.Reset();
            EffectCallbacks.Dispose();
        }

        public void SetInfo(EffectInfo info)
        {
            // The info must be a VectorEffectInfo, since the as-cast result is used unchecked
            // below.
            var info_ = info as VectorEffectInfo;
            mEffectFields.SetInfo(info_);
            mEffectFields.isLocal = info_.isLocal;

            // Either the settings' start is pushed onto the transform, or the transform's current
            // rotation is copied into the settings' start; in both branches StartEuler below then
            // matches the transform.
            if (info_.isApplyDefaultFromInfo)
                ApplyDefaultFromInfo(ref info_);
            else if (info_.applyValueTargetToInfo)
                ApplyValueTargetToInfo(ref info_);

            EffectCurve = info_.effectCurve;
            StartEuler = info_.start;
            TargetEuler = info_.end;
        }

        public void ResetEffect()
        {
            if (Target == null)
                return;
            if (mEffectFields.isLocal)
                Target.localEulerAngles = StartEuler;
            else
                Target.eulerAngles = StartEuler;
        }





        private void ApplyDefaultFromInfo(ref VectorEffectInfo effectInfo)
        {
            if (mEffectFields.isLocal)
                Target.localEulerAngles = effectInfo.start;
            else
                Target.eulerAngles = effectInfo.start;
        }

        private void ApplyValueTargetToInfo(ref VectorEffectInfo effectInfo)
        {
            if (mEffectFields.isLocal)
                effectInfo.start = Target.localEulerAngles;
            else
                effectInfo.start = Target.eulerAngles;
        }

        public void EffectUpdater(int time)
        {
            // Progress is elapsed time over total time, clamped to 0..1. Example: timeAddUp 0.5
            // and totalTime 2 give 0.25; with a linear curve, start (0,0,0) and target (0,90,0)
            // give (0,22.5,0).
            float progress = Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime);
            mVal = EffectCurve.Evaluate(progress);
            Vector3 newEuler = Vector3.zero;
            switch (mEffectFields.updateType)
            {
                case EffectInfo.UPDATE_TYPE_DEFAULT:
                default:
                    // Unclamped blend, so curve values outside 0..1 overshoot the range; the Lerp
                    // branch clamps instead.
                    newEuler = (TargetEuler - StartEuler) * mVal + StartEuler;
                    break;
                case EffectInfo.UPDATER_TYPE_LERP:
                    newEuler = Vector3.Lerp(StartEuler, TargetEuler, mVal);
                    break;
            }
            if (mEffectFields.isLocal)
                Target.localEulerAngles = newEuler;
            else
                Target.eulerAngles = newEuler;

            // The effect stays valid only while the time progress is below 1, whatever values the
            // curve takes along the way.
            Vaild = progress < 1f;
        }

        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            if (mEffectFields.isLocal)
                Target.localEulerAngles = TargetEuler;
            else
                Target.eulerAngles = TargetEuler;
            // Ending validity here makes the processor run its completion step in the same update.
            Vaild = false;
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void Stop()
        {
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }

    #endregion
}
