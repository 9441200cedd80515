/*
 * Data for one row of the lesson list, either a level card or a lesson; the lesson state is
 * derived from lessonID and progress. The learn checks decide whether a row may be opened, and
 * IsCurrentAndStuding compares the row with the current lesson of the mission proxy.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 课程列表里一项的数据：级别卡（level*）或一课（lesson*）。
    /// progress：-1 开始课程，0 未学习，1 已学完（有报告），2 正在学习
    /// </summary>
    public class LessonViewItemData : ILessonViewItemData, ISlideData
    {
        #region 课
        public int dataIndex;
        public int index;
        public int configID;
        public int lessonID;
        public int level;
        public int sortID;
        public string lessonName;
        public string lessonDecs;
        public int wordType;
        public int gameType;
        /// <summary>
        /// Holds -1, 0, 1 or 2 as listed above; HasReport tests for 1 and IsInProgress tests for 2.
        /// </summary>
        public int progress;
        public int rank;
        public int finish;
        public int finish_per;
        public int nextWord;
        public string nextWordName;
        /// <summary>
        /// 1 为复习课
        /// </summary>
        public int isReview;
        #endregion

        #region 级别卡
        public int levelIndex;
        public string levelTitle2;
        public string levelDesc2;
        public string levelTitleWrapDown;
        public string titleColorBit;
        public string subTitleColorBit;
        public int titleType;
        /// <summary>
        /// 1 为已开放的级别
        /// </summary>
        public int isLevelOpened;
        /// <summary>
        /// 1 为显示推荐标记
        /// </summary>
        public int recommendMarkVisible;
        public ClickLevelItem onLevelItemClick;
        #endregion

        /// <summary>
        /// 课程是否已解锁
        /// </summary>
        public bool IsUnlockLesson { get; set; }

        /// <summary>
        /// 已解锁的级别可点击
        /// </summary>
        public bool isLevelUnlock;

        /// <summary>
        /// 开始课程（lessonID 为 0 的那一项）
        /// </summary>
        public bool IsBeginnerLesson
        {
            get { return lessonID == 0; }
        }

        /// <summary>
        /// 学完的课有学习报告
        /// </summary>
        public bool HasReport
        {
            get { return progress == 1; }
        }

        public bool IsInProgress
        {
            get { return progress == 2; }
        }

        /// <summary>
        /// 开始课程和已解锁的课可以学
        /// </summary>
        public bool ShouldLearn()
        {
            // The beginner lesson can always be learned, whatever IsUnlockLesson says.
            return IsBeginnerLesson || IsUnlockLesson;
        }

        /// <summary>
        /// 开始课程直接学习，不检查课时是否已消费
        /// </summary>
        public bool ShouldDirectLearn()
        {
            // True only for lessonID 0, so an unlocked lesson gives false here even though
            // ShouldLearn is true for it.
            return IsBeginnerLesson;
        }

        /// <summary>
        /// 是服务器当前的课并且正在学习
        /// </summary>
        public bool IsCurrentAndStuding()
        {
            // The progress test comes first, so rows that are not in progress skip the proxy
            // lookup.
            if (!IsInProgress) return false;
            ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // No proxy, or an empty word list, means there is no current lesson to match against.
            if (proxy == null || proxy.Words == null || proxy.Words.Length == 0) return false;
            // A local copy is needed because this cannot be passed by ref inside a class.
            LessonViewItemData self = this;
            return LessonDataOperater.IsCurrentLesson(ref proxy, ref self);
        }

        /// <summary>
        /// These getters return the lesson fields unchanged.
        /// </summary>
        public int GetLessonLevel()
        {
            return level;
        }

        public int GetLessonSortID()
        {
            return sortID;
        }

        public string GetLessonName()
        {
            return lessonName;
        }
    }
}
