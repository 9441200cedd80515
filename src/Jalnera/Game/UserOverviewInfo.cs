/*
 * Holds the user overview returned by the game server and, when applied to a ProfileProxy, stores
 * itself there and reports the course and reward totals before the base update runs.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 用户总览（v1/common/getUserInfo 的返回）：课时、奖励与推荐级别
    /// </summary>
    [System.Serializable]
    public class UserOverviewInfo : GameServerResult
    {
        /// <summary>
        /// 剩余课时数
        /// </summary>
        public int course_total;
        /// <summary>
        /// 奖励总数
        /// </summary>
        public int reward_total;
        /// <summary>
        /// 推荐级别，0 表示没有推荐
        /// </summary>
        public int nl_level;

        /// <summary>
        /// 还有课时可用
        /// </summary>
        public bool HasEnoughCourse
        {
            // Zero or a negative count both read as no courses left.
            get { return course_total > 0; }
        }

        /// <summary>
        /// 个人信息代理：保存总览并按绑定名（courseTotal, rewardTotal）通知数据变化
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            // Any other proxy type skips the profile step and only gets the base update.
            ProfileProxy profile = proxy as ProfileProxy;
            if (profile != null)
            {
                profile.UserOverview = this;
                profile.DataChanged(course_total.ToString(), reward_total.ToString());
            }
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
