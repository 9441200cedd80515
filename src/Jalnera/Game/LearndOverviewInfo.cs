/*
 * Server result for the learning overview, turned into a MissionData that is written into the
 * mission proxy and into the local player info. Course images come separately and are appended one
 * at a time.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 学习总览（v1/Engame/getCourseStatus 的返回）：推荐的课、今天是否学完、学习天数和课程图片
    /// </summary>
    [System.Serializable]
    public class LearndOverviewInfo : GameServerResult
    {
        public int level;
        /// <summary>
        /// 当前的课（word id）
        /// </summary>
        public int word_id;
        public int next_word_id;
        public string next_word_name;
        public int word_type;
        /// <summary>
        /// 1 表示今天的课已学完
        /// </summary>
        public int is_finish;
        public int finish_per;
        public int study_days;
        /// <summary>
        /// 课程图片，由 NetCommonCommand 从 course_img 逐项加入
        /// </summary>
        [System.NonSerialized]
        public List<CourseStatuImage> course_img = new List<CourseStatuImage>();

        /// <summary>
        /// Creates the list again if it was set to null; course_img is left out of serialization,
        /// so this method is how it gets filled.
        /// </summary>
        public void AddCourseStatuImage(ref CourseStatuImage image)
        {
            if (course_img == null)
            {
                course_img = new List<CourseStatuImage>();
            }
            course_img.Add(image);
        }

        /// <summary>
        /// 由总览建出推荐课的任务数据
        /// </summary>
        public MissionData GetMissionDataFromInfo()
        {
            MissionData data = new MissionData();
            data.level = level;
            data.curWordId = word_id;
            // The word list holds only the current word: word_id 12 gives { "12" }.
            data.wordIDs = new string[] { word_id.ToString() };
            data.nextWordId = next_word_id;
            // Null strings become empty strings here, so the mission data carries no null name.
            data.nextWordName = next_word_name ?? string.Empty;
            data.word_type = word_type;
            data.finish = is_finish;
            data.finish_per = finish_per;
            data.study_days = study_days;
            // The image list is shared with this result, not copied; a null list is replaced by a
            // new empty one.
            data.courseStatuImage = course_img ?? new List<CourseStatuImage>();
            return data;
        }

        /// <summary>
        /// 课程代理：更新推荐课、学习记录和本地的学习信息
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            ProxyEnMissions missions = proxy as ProxyEnMissions;
            if (missions != null)
            {
                MissionData data = GetMissionDataFromInfo();
                // The local player info is updated before the two mission proxy parts, and both
                // parts get the same MissionData.
                Singletons<PlayerLocalData>.Instance.PlayerInfo.SetLearndInfo(this);
                missions.LearnOverviewData.SetRecommendData(data);
                missions.LearndSiginData.SetLearndSiginData(data);
            }
            // Runs for every proxy type, after the mission update when there is one.
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
