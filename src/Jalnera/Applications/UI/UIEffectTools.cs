/*
 * Drives time-based transform effects. TransformEffectProcessor accumulates frame time, holds back
 * updates during an initial delay, and asks its Sender effect to update or jump to its end. On
 * completion it resets its clock, optionally runs the auto-release callback, and fires onComplete
 * from TransformEffectCallbacks.
 */
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Applications.UI
{
    #region Transform Effect
    public class TransformEffectCallbacks : IDispose
    {
        public EffectStartEvent onStart;
        public EffectCompleteEvent onComplete;


        public TransformEffectCallbacks() : base()
        {
            onStart = new EffectStartEvent();
            onComplete = new EffectCompleteEvent();
        }

        /// <summary>
        /// Both events are null afterwards, so Dispose expects one call per instance.
        /// </summary>
        public void Dispose()
        {
            onStart.RemoveAllListeners();
            onComplete.RemoveAllListeners();
            onStart = null;
            onComplete = null;
        }
    }

    public struct TransformEffectProcessor
    {
        public IPartsEffect Sender { get; set; }

        public Action OnCheckAutoRelease { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; set; }



        public int updateType;
        public int deltaTime;
        public bool isLocal;
        public bool isStop;
        public bool isAutoRelease;
        public bool isDirectSet;
        public float delayStartTime;
        public float timeAddUp;
        public float totalTime;

        public bool IsInDelay => delayStartTime > 0f;


        public void Clean()
        {
            Sender = null;
            OnCheckAutoRelease = null;
            EffectCallbacks = null;
        }

        public void SetInfo<T>(T info) where T : EffectInfo
        {
            updateType = info.updaterType;
            totalTime = info.totalTime;
            delayStartTime = info.delayStartTime;
            isAutoRelease = info.isAutoReleaseEffect;
            isDirectSet = info.isDirectSet;
        }

        /// <summary>
        /// Only timeAddUp is cleared. The delay already consumed by CheckDelayTime stays at zero,
        /// so a rerun starts without delay until SetInfo loads it again.
        /// </summary>
        public void Reset(Action onCheckAutoRelease = null)
        {
            timeAddUp = 0f;
            if (isAutoRelease && onCheckAutoRelease != null)
                onCheckAutoRelease.Invoke();
        }

        public bool CheckDelayTime()
        {
            // Example with delay 0.5 and 200 ms frames: 0.2 and 0.4 still return true. At 0.6 the
            // overflow 0.1 stays as elapsed time, the delay becomes 0, and the effect updates in
            // that same frame.
            if (IsInDelay && timeAddUp >= delayStartTime)
            {
                timeAddUp -= delayStartTime;
                delayStartTime = 0f;
            }
            return IsInDelay;
        }

        public void TransformEffectUpdate()
        {
            if (!Sender.Vaild || isStop)
                return;

            if (isDirectSet)
                Sender.DirectSet();
            else
            {
                // deltaTime is scaled by 0.001 before being added, so it is in thousandths of the
                // unit used by totalTime and delayStartTime.
                timeAddUp += deltaTime * 0.001f;
                if (CheckDelayTime())
                    return;
                Sender.EffectUpdater(deltaTime);
            }


            if (!Sender.Vaild)
            {
                // The clock is reset and auto-release runs before onComplete, so listeners see
                // timeAddUp at 0 and possibly an already released effect.
                Reset(OnCheckAutoRelease);
                EffectCallbacks?.onComplete?.Invoke(Sender);
            }
        }
    }


    #endregion

}
