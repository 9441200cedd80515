namespace Jalnera.Game
{
    /// <summary>
    /// 进入视频课状态的参数
    /// </summary>
    public class MissionGameVideoStateParam : MissionFSMParam
    {
        /// <summary>
        /// 课程级别
        /// </summary>
        public int level;

        /// <summary>
        /// 课（word id）
        /// </summary>
        public string currentWord;

        /// <summary>
        /// 是否体验课
        /// </summary>
        public bool isExperience;

        /// <summary>
        /// 体验课的类型
        /// </summary>
        public int experienceLessonType;

        public override void Revert()
        {
            base.Revert();
            level = 0;
            currentWord = null;
            isExperience = false;
            experienceLessonType = 0;
        }
    }
}
