/*
 * Advances play time for each started, unfinished video component every frame and decides when it
 * completes. OnExecute reloads its list from FinessECS when IsChanged is set. For each item it
 * puts the item and its player into shared fields that UpdateTime, CheckVideoComplete and the
 * completion helpers read, so those helpers work only inside that loop. A playing video that
 * reaches clip length minus CutOffTime is paused in cut-off mode, and the paused branch then
 * completes it after StayTime or at CompleteTiming.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace Jalnera.Applications.Containers
{
    public class VideoSystemContainer : Jalnera.AppointerIOC.IOC.ContainerIOC, IEntitasSystem
    {
        #region Global
        private bool mIsCutOff;
        private double mTime;
        private double mCutOffTime;
        private double mVideoEndTime;
        private double mVideoTotalTime;

        private VideoPlayer mPlayer;
        private VideoComponent mVideoCompItem;
        private List<IEntitasComponent> mVideoComps;
        #endregion

        #region ContainerIOCInterface
        public override void Start()
        {
            base.Start();

        }
        public override void Finish()
        {
            base.Finish();

            FinessECS.Active(this);
        }
        #endregion
        #region IEntitaSystem
        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (!IsActive)
                return;

            if (IsChanged)
                mVideoComps = FinessECS.GetComponents("VideoComponent");

            if (mVideoComps == null)
                return;

            for (int cacheCount = mVideoComps.Count, i = 0; i < cacheCount; i++)
            { 
                mVideoCompItem = mVideoComps[i] as VideoComponent;
                mPlayer = mVideoCompItem.Player;

                if (mPlayer == null)
                    continue;
                   
                if (!mVideoCompItem.IsStart || mVideoCompItem.IsComplete)
                    continue;

                if (!mVideoCompItem.IsPausing)
                {
                    UpdateTime();
                    CheckVideoComplete();
                    mVideoCompItem.Time = mTime;
                }
                else if (mVideoCompItem.IsPausing)
                {
                    // A paused item resumes from its stored time; only a cut-off pause keeps
                    // advancing it, so an ordinary pause freezes the clock while CompleteTiming is
                    // still checked against the frozen value.
                    mTime = mVideoCompItem.Time;
                    if (mVideoCompItem.IsCompletedInCutOffMode)
                    {
                        UpdateTime();
                        mVideoCompItem.Time = mTime;
                        VideoKeepStopAfterComplete();
                    }
                    CheckHasCompleteTimingItem(Complete);
                }
            }
        }
        #endregion

        #region Mathods
        private void UpdateTime()
        {
            // Example: a 10 s clip with CutOffTime 2 gives an end time of 8; a CutOffTime of 0
            // leaves the end at the clip length and disables cut-off mode.
            mVideoTotalTime = mPlayer.clip.length;
            mCutOffTime = mVideoCompItem.CutOffTime;
            mVideoEndTime = mVideoTotalTime - mCutOffTime;
            mIsCutOff = mCutOffTime > 0;

            mTime = mVideoCompItem.Time + Time.deltaTime;
            // While playing, reaching CompleteTiming only fires and clears OnComplete without
            // setting IsComplete; the paused branch uses Complete, which does set it, and the
            // clearing keeps the callback from firing twice.
            CheckHasCompleteTimingItem(InvokeComplete);
        }

        private void CheckHasCompleteTimingItem(System.Action willInvoke)
        {
            if (mVideoCompItem.HasCompleteTiming && mTime >= mVideoCompItem.CompleteTiming)
                if (willInvoke != null)
                    willInvoke.Invoke();
        }
        private void VideoKeepStopAfterComplete()
        {
            // Continuing the example, with ApplyStayTime set and StayTime 1 the item completes
            // once time reaches 9; without ApplyStayTime this check never completes it.
            if (mVideoCompItem.ApplyStayTime && mTime >= mVideoEndTime + mVideoCompItem.StayTime)
                Complete();
        }

        private void Complete() 
        {
            if (!mVideoCompItem.IsComplete)
            {
                mVideoCompItem.Time = 0;
                mVideoCompItem.IsComplete = true;
                InvokeComplete();
            }
        }

        private void InvokeComplete()
        {
            mVideoCompItem.OnComplete?.Invoke();
            mVideoCompItem.OnComplete = null;
        }
        private void CheckVideoComplete()
        {
            if (CanComplete) {
                // This is the computed property below, which also requires the player to still be
                // playing and a positive cut-off; the component's flag of the same name is set
                // inside.
                if (IsCompletedInCutOffMode) {
                    // Once paused here, later ticks take the pausing branch, which keeps advancing
                    // time for the stay-time and CompleteTiming checks.
                    mPlayer.Pause();
                    mVideoCompItem.IsPausing = true;
                    mVideoCompItem.IsCompletedInCutOffMode = true;
                }
                VideoKeepStopAfterComplete();
            }
        }
        #endregion


        public bool IsCompletedInCutOffMode { get { return CanComplete && mPlayer.isPlaying && mIsCutOff; } }
        /// <summary>
        /// The int truncation means an item cannot complete before a full second of time has
        /// accumulated, even when the end time is smaller.
        /// </summary>
        private bool CanComplete { get { return (int)mTime != 0 && (mTime >= mVideoEndTime); } }
        #region IEntitasSystem
        public string EntitasSystemName { get { return "VideoSystem"; } }

        public bool IsActive { get; set; }

        public bool IsChanged { get; set; }
        #endregion
    }
}
