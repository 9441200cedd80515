/*
 * Mission proxy for lessons. It holds level, game type, group id, words and course counts, exposes
 * its mission data operator, and serves child course progress per level or per lesson id.
 * SetCurrentMissionData takes a next-step requester together with an operator. The remaining
 * methods sync recommendation and remaining-course data, while the properties expose overview,
 * recommended, quick-entry and sign-in data.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public interface IProxyMission : IProxyGame
    {
        int GetMainLessonID();

        void SetCurrentMissionData(GetNextStepRequester requster, IMissionDataOperater dataOperater);

        /// <summary>
        /// Current group words keyed by int id, replaced as a whole through the setter.
        /// </summary>
        KeyValueList<int, string> CurGroupWords { get; set; }

        IMissionDataOperater MissionDataOperater { get; }

        MissionData GetEvaluationMissionData();

        List<ChildCourseProgressInfo> GetChildCourseProgressData(int level);

        ChildCourseProgressInfo GetChildCourseByLessonID(int level, int lessonID);

        void UpdateRecommendLessonInfo();

        /// <summary>
        /// Takes an int course progress value to sync the recommendation data.
        /// </summary>
        void SyncRecomendData(int courseProgress);

        /// <summary>
        /// Syncs the remaining-course data for one level.
        /// </summary>
        void SyncCourseCountRest(int level);

        int GameType { get; set; }

        int Level { get; set; }

        int AllLevelCount { get; }

        string GroupID { get; }

        string[] Words { get; } 

        int AllCourseRest { get; }

        /// <summary>
        /// 获取总课次
        /// </summary>
        int TotalCourseCount { get; }

        /// <summary>
        /// 学习总览
        /// </summary>
        LearndLessonData LearnOverviewData { get; }

        /// <summary>
        /// 推荐课程
        /// </summary>
        LessonOverviewData RecommendLesson { get; }

        /// <summary>
        /// 快捷入口
        /// </summary>
        LessonOverviewData QuickEnterLesson { get; }

        /// <summary>
        /// 签到数据
        /// </summary>
        LearndSiginData LearndSiginData { get; }
    }
}
