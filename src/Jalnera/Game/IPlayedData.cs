using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// Record of one play sent to the server. IsSendServer guards against sending the same record
    /// twice.
    /// </summary>
    public interface IPlayedData : IChildIDValue, IUserIDValue, ILevelValue, IStageIDsValue
    {
        /// <summary>
        /// 是否分组
        /// </summary>
        bool IsGroup { get; set; }

        /// <summary>
        /// 是否已发过服务器
        /// </summary>
        bool IsSendServer { get; set; }

        /// <summary>
        /// 游戏类型：1-新学/2-复习/3-测评/4-儿歌
        /// </summary>
        int GameType { get; set; }

        /// <summary>
        /// 正确次数
        /// </summary>
        int RightCount { get; set; }

        /// <summary>
        /// 错误次数
        /// </summary>
        int ErrorCount { get; set; }

        /// <summary>
        /// 星星
        /// </summary>
        int Star { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        float Score { get; set; }

        /// <summary>
        /// 词汇游戏：无
        /// 句式游戏：句式id
        /// </summary>
        int GameRelateId { get; set; }

        /// <summary>
        /// 用时 
        /// </summary>
        float UsedTime { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        string GameID { get; set; }

        /// <summary>
        /// 游戏分组(如名牌组)
        /// </summary>
        string GroupID { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        string StartTime { get; set; }

        /// <summary>
        /// 词汇id集 
        /// </summary>
        List<WordData> WordList { get; set; }

        /// <summary>
        /// 句式id集 
        /// </summary>
        List<SubjectData> SubList { get; set; }
    }
}
