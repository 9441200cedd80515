/*
 * Pooled request notice that carries a word id and a level for the report-replay sub-command.
 * Revert clears both, so a reused notice carries no earlier request.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// 学习报告的重玩请求：要重玩的课（单词）与等级，由 NetGameCommand 发给服务器
    /// </summary>
    public class ReportNotice : Notice
    {
        /// <summary>
        /// 重玩课程的子命令
        /// </summary>
        public const int GAME_STATE_ACTION = NetGameCommand.SUB_SELECT_REPORT_LESSON;

        public string wordId;
        public int level;

        public override void Revert()
        {
            base.Revert();
            wordId = string.Empty;
            level = 0;
        }
    }
}
