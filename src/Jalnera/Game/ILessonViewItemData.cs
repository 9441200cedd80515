using Jalnera.Applications.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// List item data for a lesson cell.
    /// </summary>
    public interface ILessonViewItemData:IItemData
    {
        /// <summary>
        /// 获取等级
        /// </summary>
        /// <returns></returns>
        int GetLessonLevel();

        /// <summary>
        /// 获取课次
        /// </summary>
        /// <returns></returns>
        int GetLessonSortID();

        /// <summary>
        /// 获取课程名称
        /// </summary>
        string GetLessonName();

        /// <summary>
        /// True while the lesson is in progress.
        /// </summary>
        bool IsInProgress { get;}
    }
}
