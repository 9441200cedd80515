namespace Jalnera.Game
{
    /// <summary>
    /// 课时明细的一条记录（课时列表返回的 course_detail_list 中的一项）；服务器以字符串给出各值
    /// </summary>
    [System.Serializable]
    public class HourDetailResult : GameServerResult
    {
        /// <summary>
        /// 获得/使用课时的时间
        /// </summary>
        public string create_time;

        /// <summary>
        /// 课时数
        /// </summary>
        public string course_num;

        /// <summary>
        /// 课时来源/去向的类型
        /// </summary>
        public string type;

        /// <summary>
        /// 课时的使用状态：0 正常，1 已锁定，2 待转正，3 已转正，4 已过期
        /// </summary>
        public string status;

        /// <summary>
        /// 关联的课（word id），0 表示没有
        /// </summary>
        public string course_ids;
    }
}
