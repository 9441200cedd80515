/*
 * Alpha effect that fades a list of Images from AlphaBegin to AlphaEnd along an AnimationCurve
 * over time. SetInfo takes an AlphaEffectInfo, passes it to a TransformEffectProcessor and stores
 * the curve and the alpha range. Apply hands the frame's time to that processor, whose timeAddUp
 * and totalTime EffectUpdater then reads to find progress. Each update writes the resulting alpha
 * to every image. DirectSet jumps straight to the end value, and Stop and Proceed pause and resume
 * the processor.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// 透明度特效
    /// </summary>
    public class UIEffecteAlpha : PartsUI<Transform>, IPartsEffect
    {
        public override string EntitasComponentName => "UIEffects";
        public float AlphaBegin { get; set; }
        public float AlphaEnd { get; set; }

        public AnimationCurve EffectCurve { get; set; }
        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public List<Image> AlphableImages { get; set; }

        float mVal;
        Color mColor;
        Image mImageItem;
        private TransformEffectProcessor mEffectFields;

        public UIEffecteAlpha(Transform ui) : base(ui, "UIEffectAlpha")
        {
            // The processor is pointed back at this effect: Sender, the shared callbacks object
            // and Release as its auto-release hook.
            mEffectFields = new TransformEffectProcessor()
            {
                isLocal = true
            };
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();
            AlphableImages = null;
            EffectCallbacks.Dispose();
            mEffectFields.Clean();
            Release();
        }

        public void UpdateImagesColor(float value)
        {
            // A null list counts as empty. Only the alpha channel changes; each image keeps its
            // RGB.
            for (int i = AlphableImages == null ? 0 : AlphableImages.Count, j = 0; j < i; ++j)
            {
                mImageItem = AlphableImages[j];
                mColor = mImageItem.color;
                mColor.a = value;
                mImageItem.color = mColor;
            }
            // Drops the scratch reference so the last image is not held between updates.
            mImageItem = null;
        }

        #region 特效公共接口

        public void SetInfo(EffectInfo info)
        {
            var alphaInfo = info as AlphaEffectInfo;

            mEffectFields.SetInfo(alphaInfo);

            // When the info asks for it, the images take the start alpha immediately, before the
            // first update.
            if (alphaInfo.isApplyDefaultFromInfo)
            {
                UpdateImagesColor(alphaInfo.alphaBegin);
            }
            // The curve and range are stored after the processor gets the info; EffectUpdater
            // reads them on each update.
            EffectCurve = alphaInfo.effectCurve;
            AlphaEnd = alphaInfo.alphaEnd;
            AlphaBegin = alphaInfo.alphaBegin;
        }

        public void ResetEffect()
        {
            UpdateImagesColor(AlphaBegin);
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            // Progress is clamped to 0..1, so for example timeAddUp 300 against totalTime 200
            // evaluates the curve at 1.
            mVal = EffectCurve.Evaluate(Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime));

            // updateType 1 uses Lerp, which clamps the curve value to 0..1. Any other type uses
            // plain arithmetic, so a curve going past 1 pushes alpha past AlphaEnd. With begin 0,
            // end 1 and a curve value of 1.2, Lerp gives 1 and the formula gives 1.2.
            var val = mEffectFields.updateType == 1
                ? Mathf.Lerp(AlphaBegin, AlphaEnd, mVal)
                : (AlphaEnd - AlphaBegin) * mVal + AlphaBegin;
            UpdateImagesColor(val);

            // The effect stays valid until its total time has passed, whatever values the curve
            // takes along the way.
            Vaild = mEffectFields.timeAddUp < mEffectFields.totalTime;
        }

        public void Apply(int time)
        {
            // The frame time becomes the processor's delta before it runs its update.
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            UpdateImagesColor(AlphaEnd);
            // Jumping to the end leaves the effect invalid, just as a completed run does.
            Vaild = false;
        }
        #endregion

        public void Stop()
        {
            mEffectFields.isStop = true;
        }


        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }
}
