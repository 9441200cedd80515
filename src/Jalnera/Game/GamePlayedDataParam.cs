namespace Jalnera.Game
{
    /// <summary>
    /// Results of one game run, handed on from the game prefab. usedTime is in seconds and
    /// timeStartStamp is kept as a string.
    /// </summary>
    public struct GamePlayedDataParam
    {
        /// <summary>
        /// 正确次数
        /// </summary>
        public int dataCorrect;

        /// <summary>
        /// 错误次数
        /// </summary>
        public int dataMistake;

        /// <summary>
        /// 星星
        /// </summary>
        public int star;

        /// <summary>
        /// 得分
        /// </summary>
        public float score;

        /// <summary>
        /// 用时(单位：秒)
        /// </summary>
        public float usedTime;

        /// <summary>
        /// 开始时间戳
        /// </summary>
        public string timeStartStamp;
    }
}
