/*
 * Notice that stores the arguments of PlaySuccessAnim in its fields, tags itself with
 * SuccessAnimCommand's play sub-command, and sends itself through the NoticeManager singleton.
 */
using UnityEngine.Events;
using UnityEngine.Video;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class SuccessAnimNotice : Notice
    {
        public UnityAction m_SuccessComplete { get; set; }
        public int starNum;
        public int gameType;
        public bool isShowBalloon = false;
        public bool isExperience = false;

        /// <summary>
        /// With the defaults, starNum is 0, so the command picks a random 1 to 3 stars, and
        /// gameType is 1.
        /// </summary>
        public void PlaySuccessAnim(UnityAction action = null
            , bool _isShowBalloon = false,int _starNum = 0,
            bool _isExperience = false, int _gameType = 1
            )
        {
            this.isShowBalloon = _isShowBalloon;
            this.m_SuccessComplete = action;
            starNum = _starNum;
            this.isExperience = _isExperience;
            this.gameType = _gameType;
            // The sub-command must be set before sending, because the command switches on it.
            SetSubCommand(SuccessAnimCommand.SUB_PLAY_SUCCESS_ANIM);
            Singletons<NoticeManager>.Instance.SendCommand(
                120,
                1038,
                this
                );
        }

        /// <summary>
        /// Resets only the balloon flag and the callback; starNum, gameType and isExperience keep
        /// their values until the next PlaySuccessAnim overwrites them.
        /// </summary>
        public override void Revert()
        {
            base.Revert();
            isShowBalloon = false;
            m_SuccessComplete = null;
        }
    }
}
