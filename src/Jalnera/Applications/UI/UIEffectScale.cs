/*
 * Animates a transform's local scale from StartScale to TargetScale along a curve, using the same
 * TransformEffectProcessor pattern as the rotation effect. Apply feeds in the frame delta, the
 * processor handles delay, stop and completion, and EffectUpdater writes the scale. SetInfo must
 * receive a VectorEffectInfo before updates start. Purge disposes the callbacks, clears the
 * processor's references and releases the component.
 */
using Jalnera.Applications.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.UI
{
    #region UI特效缩放
    public class UIEffectScale : PartsUI<Transform>, IPartsEffect
    {
        public Vector3 StartScale { get; set; }

        public Vector3 TargetScale { get; set; }

        public override string EntitasComponentName => "UIEffects";

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        private TransformEffectProcessor mEffectFields;

        private float mVal;



        public UIEffectScale(Transform ui) : base(ui, nameof(UIEffectScale))
        {
            mEffectFields = new TransformEffectProcessor
            {
                isLocal = true,
            };

            StartScale = ui.localScale;
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();
            EffectCallbacks.Dispose();
            mEffectFields.Clean();
            // PartsUI.Release is guarded by IsReleased, so this runs the removal at most once even
            // if the effect already auto-released.
            Release();
        }

        public void SetInfo(EffectInfo info)
        {
            var info_ = info as VectorEffectInfo;
            mEffectFields.SetInfo(info_);

            // Same choice as in rotation: push the settings' start onto the transform, or copy the
            // current scale into the settings.
            if (info_.isApplyDefaultFromInfo)
                Target.localScale = info_.start;
            else if (info_.applyValueTargetToInfo)
                info_.start = Target.localScale;

            EffectCurve = info_.effectCurve;
            StartScale = info_.start;
            TargetScale = info_.end;
        }

        public void ResetEffect()
        {
            if (Target != null)
                Target.localScale = StartScale;
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            // Example: timeAddUp 1 of totalTime 4 gives 0.25; with a linear curve, scaling from 1
            // to 3 gives 1.5.
            mVal = EffectCurve.Evaluate(Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime));
            Vector3 newScale = Vector3.zero;
            switch (mEffectFields.updateType)
            {
                case EffectInfo.UPDATE_TYPE_DEFAULT:
                default:
                    newScale = (TargetScale - StartScale) * mVal + StartScale;
                    break;
                case EffectInfo.UPDATER_TYPE_LERP:
                    newScale = Vector3.Lerp(StartScale, TargetScale, mVal);
                    break;
            }

            // Unity's bool check is false for a destroyed object, so a target destroyed mid-effect
            // ends the effect as invalid without writing to it.
            if (!Target)
            {
                Debug.Log("Something gameObject is destoryed before we die.");
                Vaild = false;
                return;
            }
            Target.localScale = newScale;

            // Finishes once elapsed time reaches totalTime; the last frame first writes the curve
            // value at progress 1.
            Vaild = mEffectFields.timeAddUp < mEffectFields.totalTime;
        }

        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            Target.localScale = TargetScale;
            Vaild = false;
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
