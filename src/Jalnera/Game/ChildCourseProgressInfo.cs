/*
 * Stores one lesson's progress record for a child and is reused through an object pool.
 * FillDataFromServer copies the server fields and marks the record as synced. SetDecs and
 * CheckLockStatu add a description and a lock flag from outside data. Revert returns every field
 * to its default before the record goes back to the pool.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 孩子某一课的学习进度（来自服务器的课程进度列表，一课一项，可回收到池）
    /// </summary>
    public class ChildCourseProgressInfo : IPoolItem
    {
        /// <summary>
        /// 课程里玩过的游戏类型，NONE 表示还没上过课
        /// </summary>
        public enum GAME_TYPE
        {
            NONE = 0,
        }

        public int level;
        public int word_id;
        public int word_sort;
        public string w_name = string.Empty;
        /// <summary>
        /// 课程类型（1：儿歌，4：绘本 ...）
        /// </summary>
        public int word_type;
        public int game_type;
        public int progress;
        public int rank;
        public int point_id;
        /// <summary>
        /// 课程的状态 0：未学习，1：已学习，2：正在学习
        /// </summary>
        public int status;
        /// <summary>
        /// 课时是否已消费 (1 为已消费)
        /// </summary>
        public int is_consume;

        /// <summary>
        /// 用服务器的一项课程进度填入字段
        /// </summary>
        public void FillDataFromServer(ref JSONObject item)
        {
            level = item.GetIntValue("level");
            word_id = item.GetIntValue("word_id");
            word_sort = item.GetIntValue("word_sort");
            w_name = item.GetStringValue("w_name");
            word_type = item.GetIntValue("word_type");
            game_type = item.GetIntValue("game_type");
            progress = item.GetIntValue("progress");
            rank = item.GetIntValue("rank");
            point_id = item.GetIntValue("point_id");
            status = item.GetIntValue("status");
            is_consume = item.GetIntValue("is_consume");
            // This flag is set only here and cleared only in Revert. It tells records filled from
            // the server apart from fresh pooled ones.
            IsSyncedFromServer = true;
        }

        /// <summary>
        /// 取本课的描述
        /// </summary>
        public void SetDecs(ILessonDecsDataOperater operater)
        {
            // With no operator, the description is empty rather than null.
            Decs = operater != null ? operater.GetLessonDecs(word_id) : string.Empty;
        }

        /// <summary>
        /// 主课之后、还没学完的课是锁住的
        /// </summary>
        public void CheckLockStatu(int mainLessonID)
        {
            // Example with mainLessonID 10: an unfinished lesson 12 is locked, a finished lesson
            // 12 is not, and lesson 8 is never locked.
            LockFlag = !IsCompleted && word_id > mainLessonID;
        }

        public void Revert()
        {
            // Every field is reset, including the derived properties, so a pooled record reused
            // later carries nothing over from its last lesson.
            level = word_id = word_sort = word_type = game_type = progress = rank = point_id = status = is_consume = 0;
            w_name = string.Empty;
            Decs = string.Empty;
            LockFlag = false;
            IsSyncedFromServer = false;
        }

        public bool IsCompleted
        {
            // Only the finish state counts. Status 2, "being learned", is not completed.
            get { return status == ProxyEnMissions.STATE_COURSE_FINISH; }
        }

        public bool IsConsumed
        {
            // Only exactly 1 counts as consumed. Any other value reads as not consumed.
            get { return is_consume == 1; }
        }

        /// <summary>
        /// 学习进度，即 progress
        /// </summary>
        public int LearndProgress
        {
            get { return progress; }
            set { progress = value; }
        }

        public bool LockFlag { get; private set; }

        public bool IsSyncedFromServer { get; private set; }

        public string Decs { get; private set; } = string.Empty;
    }
}
