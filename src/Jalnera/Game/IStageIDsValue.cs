namespace Jalnera.Game
{
    /// <summary>
    /// 课程列表
    /// </summary>
    public interface IStageIDsValue
    {
        /// <summary>
        /// 当前课程ID
        /// </summary>
        string StageID { get; set; }

        /// <summary>
        /// 课程ID集合
        /// </summary>
        string[] StageIDs { get; set; }
    }
}
