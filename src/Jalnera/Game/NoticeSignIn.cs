/*
 * Sends sign-in requests to the network controller's COMMAND_NET_SIGNIN. Sub-command 1 signs a
 * child in to a course with word, duration, motto and reward. Sub-command 2 fetches the sign-in
 * record for a user and child. Each method sets the sub-command and fields and sends the instance
 * straight away; nothing here puts it back in the pool.
 */
using Jalnera.Framework.Cores.Notices;
namespace Jalnera.Game
{
    public sealed class NoticeSignIn : Notice
    {

        public string ChildId { get; private set; }
        public string UserId { get; private set; }
        public string TimeLength { get; private set; }
        public string WordId { get; private set; }
        public string MottoId { get; private set; }
        public int Reward { get; private set; }
        /// <summary>
        /// Duration arrives as a string and is passed on unchanged; only reward is numeric.
        /// </summary>
        public void SignInCourse(string userId, string childId, string wordId, string timeLength, string mottoId, int reward)
        {
            SetSubCommand(1);
            ChildId = childId;
            UserId = userId;
            WordId = wordId;
            TimeLength = timeLength;
            MottoId = mottoId;
            Reward = reward;
            NoticeMgr.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_SIGNIN, this);
        }

        /// <summary>
        /// Only ChildId and UserId are set, so WordId, TimeLength, MottoId and Reward keep any
        /// values from an earlier SignInCourse on this instance.
        /// </summary>
        public void GetRecord(string userId, string childId)
        {
            SetSubCommand(2);
            ChildId = childId;
            UserId = userId;
            NoticeMgr.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_SIGNIN, this);
        }

        public override int Name
        {
            get
            {
                return Consts.COMMAND_NET_SIGNIN;
            }
        }

    }
}
