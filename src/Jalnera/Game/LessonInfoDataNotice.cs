/*
 * Notice carrying one lesson's star count and rating.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程详情（本课星星数与评级），以通知 3101 发给学习报告
    /// </summary>
    public class LessonInfoDataNotice : Notice
    {
        public int starNum;
        public string rank;

        public override void Revert()
        {
            // Reset so that a reused notice starts with zero stars and an empty rank.
            base.Revert();
            starNum = 0;
            rank = string.Empty;
        }
    }
}
