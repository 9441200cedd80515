/*
 * Holds lesson data of type T for one level on top of the creator. It offers lookup by lesson id,
 * the full data and step lists, remaining and total counts, start hooks for the first or a
 * selected lesson, and step progress for a mission proxy.
 */
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程数据管理
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ILessonDataHolder<T> : ILessonDataCreater
    {
        void FirstLesson();

        void LessonStart(ref T selected);

        int GetStepProcess(IProxyMission proxy);

        /// <summary>
        /// 此节课剩余课程
        /// </summary>
        int LessonLeft { get; set; }

        /// <summary>
        /// 此阶段的课程总数
        /// </summary>
        int LessonTotal { get; }

        T GetLessonData(int lessonID);

        List<T> LessonData { get; }

        List<int> LessonSteps { get; }
    }

}
