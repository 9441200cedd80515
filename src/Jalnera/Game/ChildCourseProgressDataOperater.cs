/*
 * Keeps course progress per level and the counts derived from it. SetProxy must run first: it
 * sizes the per-level array from the proxy's AllLevelCount and adds one zeroed CourseCountInfo per
 * level. AddChildCourseProgressData stores a level's list and returns the replaced list's entries
 * to the pool. It then recounts totals and learned entries, syncs mission data on the last level
 * and notifies the proxy. Levels are 1-based everywhere and stored at index level - 1.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Jalnera.Framework.Cores.Notices;


namespace Jalnera.Game
{
    #region Child
    public class ChildCourseProgressDataOperater : ICourseProgressDataOperater
    {
        #region Private Fields
        ProxyEnMissions mProxy;
        /// <summary>
        /// One list per level at index level - 1; a slot stays null until that level's data is
        /// added.
        /// </summary>
        List<ChildCourseProgressInfo>[] mAllLevelCourseProgress;
        #endregion
        #region Public Methods
        public void Dispose()
        {
            var level = CourseProgressDatasSize();
            if (level > 0)
            {
                for (int i = 0; i < level; ++i)
                {
                    if (null != mAllLevelCourseProgress[i])
                    {
                        CleanCourseProgressByLevel(i);
                    }
                }
                Utils.Reclaim(ref mAllLevelCourseProgress);
            }
        }

        private void CleanCourseProgressByLevel(int indexForLevel)
        {
            List<ChildCourseProgressInfo> ml = mAllLevelCourseProgress[indexForLevel];
            // Each entry goes back to the pool before the list itself is reclaimed.
            for (int i = ml.Count - 1; 0 <= i; --i)
            {
                Pooling<ChildCourseProgressInfo>.To(ml[i]);
            }
            Utils.Reclaim(ref ml, false);
        }

        public void SetData(ref IProxyGame proxy)
        {
        }

        public void SetProxy(ProxyEnMissions proxy)
        {
            mProxy = proxy;
            int levelCount = proxy.AllLevelCount;
            mAllLevelCourseProgress = new List<ChildCourseProgressInfo>[levelCount];
            int size = CourseProgressDatasSize();
            // CourseCountInfo gets one entry per level, matching the array length.
            CourseCountInfo = new List<CourseCountInfo>(size);
            for (int i = 0; i < size; ++i)
            {
                mAllLevelCourseProgress[i] = null;
                CourseCountInfo.Add(new CourseCountInfo
                {
                    total = 0,
                    learned = 0,
                    progress = 0,
                });
            }
        }

        /// <param name="level">index = level - 1</param>
        public void AddChildCourseProgressData(int level, List<ChildCourseProgressInfo> list)
        {
            // There is no bounds check, so level must lie in 1..AllLevelCount.
            int indexForLevel = level - 1;
            // Entries of a list already stored for this level are returned to the pool before that
            // list is replaced.
            if (null != mAllLevelCourseProgress[indexForLevel])
            {
                CleanCourseProgressByLevel(indexForLevel);
            }
            // The caller's list is stored by reference, not copied.
            mAllLevelCourseProgress[indexForLevel] = list;
            SetCourseInfoTotal(indexForLevel, list.Count);
            UpdateCourseInfoLearnd(indexForLevel, ref list);
            // Totals are recomputed after this level's count changes. The learned count set above
            // does not update AllLearnd or CourseCountRest; only SetCourseCountRest writes those.
            UpdateCourseTotalCount();
            SyncCurrentMissionData(level);
            mProxy.Notify(Consts.PROXY_NOTICE_UPDATE_COURSE_PRGRESS);
        }

        public void CheckCourseLockFlag(int level)
        {
            // Entries are checked in list order against the level's main lesson ID. The loop stops
            // at the first entry whose LockFlag ends up true, so later entries are left as they
            // were.
            int mainLessonID = mProxy.GetMissionDataByLevel(level).GetMainLessonIDInt();
            //增加副歌单元解锁标识设置
            var progressData = GetChildCourseProgressData(level);
            for (int i = 0, imax = progressData.Count; i < imax; ++i)
            {
                ChildCourseProgressInfo info = progressData[i];
                info.CheckLockStatu(mainLessonID);
                if (info.LockFlag) break;
            }
        }

        void SyncCurrentMissionData(int level)
        {
            //已经是最后一课了
            if (level == mProxy.AllLevelCount)
            {
                // The notice is borrowed from the pool and returned right after Notify.
                var notice = Pooling<CommonValueNotice<int>>.From();
                notice.SetValue(level);
                notice.Notify(mProxy, Consts.PROXY_NOTICE_SYNC_CURRENT_MISSION_DATA);
                Pooling<CommonValueNotice<int>>.To(notice);
            }
        }

        void SetCourseInfoTotal(int index, int total)
        {
            // The entry is read, changed and written back, which is required when CourseCountInfo
            // is a value type.
            CourseCountInfo info = CourseCountInfo[index];
            info.total = total;
            CourseCountInfo[index] = info;
        }

        void UpdateCourseInfoLearnd(int index, ref List<ChildCourseProgressInfo> list)
        {
            int len = list.Count;
            CourseCountInfo info = CourseCountInfo[index];
            info.learned = 0;
            for (int i = 0; i < len; ++i)
            {
                // learned is recounted from the IsCompleted flags; 3 completed entries out of 8
                // give learned 3.
                if (list[i].IsCompleted) {
                    ++info.learned;
                }
            }
            CourseCountInfo[index] = info;
        }

        #endregion
        #region Predicates
        public List<ChildCourseProgressInfo> GetChildCourseProgressData(int level)
        {
            int len = CourseProgressDatasSize();
            // Level is clamped to 1..size, so with 5 levels 0 becomes 1 and 9 becomes 5. With no
            // levels the shared empty list is returned, and a level never added returns null.
            level = UnityEngine.Mathf.Max(1, level);
            level = UnityEngine.Mathf.Min(len, level);

            if (0 >= len) return mCourseProgressInfosEmpty;
            int index = level - 1;
            return mAllLevelCourseProgress[index];
        }

        public ChildCourseProgressInfo GetCourseProgressDataByID(int level, int wordID)
        {
            ChildCourseProgressInfo kl = null;

            var list = GetChildCourseProgressData(level);
            var count = list.Count;
            // Returns the first entry whose word_id matches, or null.
            for (int i = 0; i < count; ++i)
            {
                kl = list[i];
                if (wordID == kl.word_id)
                {
                    break;
                }
                else
                {
                    kl = null;
                }
            }
            return kl;
        }

        public int CourseProgressDatasSize()
        {
            // Capacity: the number of level slots, filled or not.
            if (null == mAllLevelCourseProgress) return 0;
            return mAllLevelCourseProgress.Length;
        }

        /// <summary>
        /// Counts only the level slots that currently hold a list.
        /// </summary>
        public int CourseProgressDatasRealSize()
        {
            int rsize = 0;
            if (null != mAllLevelCourseProgress)
            {
                var imax = mAllLevelCourseProgress.Length;
                for (var i = 0; i < imax; ++i)
                {
                    if (null != mAllLevelCourseProgress[i])
                    {
                        ++rsize;
                    }
                }
            }
            return rsize;
        }
        #region CourseCount API

        public void UpdateCourseTotalCount()
        {
            var size = CourseProgressDatasSize();
            CourseCountInfo info;
            // Sum of total over all levels.
            TotalCourseCount = 0;
            for (int i = 0; i < size; ++i)
            {
                info = CourseCountInfo[i];
                TotalCourseCount += info.total;
            }
        }

        public void CourseLearnd(int level)
        {
            // Levels outside 1..CourseCountInfo.Count are ignored.
            if (level < 1 || level > CourseCountInfo.Count) return;
            SetCourseCountRest(level);
            UpdateCourseTotalCount();
        }

        /// <summary>
        /// Adds one learned course to the level, then recomputes AllLearnd over all levels and
        /// CourseCountRest from the current TotalCourseCount. Example: totals 10 and 8, learned 3
        /// and 2; learning one in level 1 gives AllLearnd 6 and CourseCountRest 12.
        /// </summary>
        public void SetCourseCountRest(int level)
        {
            int index = level - 1;
            var info = CourseCountInfo[index];
            ++info.learned;
            CourseCountInfo[index] = info;
            AllLearnd = 0;
            for (int i = 0, imax = CourseCountInfo.Count; i < imax; ++i)
            {
                info = CourseCountInfo[i];
                AllLearnd += info.learned;
            }
            CourseCountRest = TotalCourseCount - AllLearnd;
        }
        #endregion

        public List<bool> GetChildrenSongsCourseData(int level)
        {
            var rlist = GetChildCourseProgressData(level);
            var len = rlist.Count;
            var songlist = new List<bool>(len);
            ChildCourseProgressInfo kl;
            for (int i = 0; i < len; ++i)
            {
                kl = rlist[i];
                // Only entries with word_type 1 are included, in list order, so the result can be
                // shorter than the level list.
                if (1 == kl.word_type)
                {
                    songlist.Add(kl.IsCompleted);
                }
            }
            return songlist;
        }


        /// DEBUG ONLY Courese Info
        public List<CourseCountInfo> CourseCountInfo { get; private set; }
        public int AllLearnd { get; private set; }
        public int TotalCourseCount { get; private set; }
        public int CourseCountRest { get; private set; }

        public int ChilidSongUnlockCount
        {
            get; private set;
        }
        #endregion
        #region Private Methods

        #endregion

        #region Private Fields

        /// <summary>
        /// Shared empty result returned when no levels exist; a caller that modifies it changes it
        /// for every later call.
        /// </summary>
        List<ChildCourseProgressInfo> mCourseProgressInfosEmpty = new List<ChildCourseProgressInfo>();
        #endregion
    }
    #endregion
}
