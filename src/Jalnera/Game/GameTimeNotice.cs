/*
 * Drives the game timer by sending this notice to the game-timer controller's COMMAND_GAME_TIME,
 * with one sub-command per call: 0 reads a time stamp, 1 starts timing and 2 stops it. Each method
 * reads its answer from timeStamp or usedTime after SendCommand returns, so those fields are where
 * the controller's result is taken from.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    using System;

    public class GameTimeNotice : Notice
    {
        public string timeStamp;
        public float usedTime;
        public bool isResetTime;
        public string gameid;
        public DateTime datatime;

        /// <summary>
        /// isReset is stored in isResetTime so the controller can see whether the start should
        /// reset the timer.
        /// </summary>
        public void StartTimer(bool isReset = true)
        {
            isResetTime = isReset;
            SetSubCommand(1);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, this);
        }

        /// <summary>
        /// The measured usedTime is copied to the caller before the instance can go back to
        /// the pool.
        /// </summary>
        public void EndTimer(ref float usedTimeValue, bool isReset = true)
        {
            isResetTime = isReset;
            SetSubCommand(2);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, this);
            usedTimeValue = usedTime;
            // The instance goes back to the pool only when isReset is true. With false, the caller
            // still owns it and can keep using it.
            if (isReset)
            {
                Pooling<GameTimeNotice>.To(this);
            }
        }

        /// <summary>
        /// Sub-command 0 asks for a time stamp, which is handed back through timeStampParam.
        /// </summary>
        public void GetTimeStamp(ref string timeStampParam)
        {
            SetSubCommand(0);
            Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, this);
            Pooling<GameTimeNotice>.To(this);
            timeStampParam = timeStamp;
        }
    }
}
