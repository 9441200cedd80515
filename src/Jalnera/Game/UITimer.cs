using System;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// One-shot UI timer: after SetTime and StartTextShow it calls the handler once the time has
    /// passed; CancelTimer stops it without calling the handler.
    /// </summary>
    public class UITimer
    {
        private FramesTimer mTimer;
        private float mTime;
        private Action mOnTime;

        public static UITimer Create()
        {
            return new UITimer();
        }

        public void SetTime(float time, Action onTime)
        {
            mTime = time;
            mOnTime = onTime;
        }

        public void StartTextShow()
        {
            CancelTimer();
            mTimer = new FramesTimer(mTime, 1, false);
            mTimer.Start(OnTime);
        }

        public void CancelTimer()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer = null;
            }
        }

        private void OnTime()
        {
            mTimer = null;
            Action handler = mOnTime;
            mOnTime = null;
            handler?.Invoke();
        }
    }
}
