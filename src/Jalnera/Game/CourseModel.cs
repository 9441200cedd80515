/*
 * Models a lesson course for the screens: main-page titles, the mission record the server sends,
 * the recommended lesson's progress and the sign-in summary. MissionData is the shared record.
 * LearndLessonData copies its level, lesson and finish state into a LessonViewItemData that it
 * creates once, fills the rest from ProxyEnMissions' course progress, and posts the item as a
 * pooled notice. LearndSiginData takes the study days, finish values and course images from the
 * same record and removes backslashes from the image links. LessonOverviewData keeps two title
 * strings, filled from either a lesson view item or a course progress entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;


namespace Jalnera.Game
{
	public class LessonOverviewData
    {
		string mLevelTitle;
		string mLessonMainTitle;
		string mLessonScecondTitle;

        /// <summary>
        /// Returns the lesson's sort number as a string. UpdateRecommendLessonInfo prefixes it with
        /// "lesson " for the main page.
        /// </summary>
        public string GetLessonMainTitleForMainest()
		{
			return mLessonMainTitle;
		}

		public string GetLessonSecondTitleForMainest()
		{
			return mLessonScecondTitle;
		}

        /// <summary>
        /// The main title gets the sort ID rather than the name, and the second title gets the
        /// lesson name. For a lesson with level 2 and sort 15, mLevelTitle becomes "2" and the main
        /// title becomes "15".
        /// </summary>
        public void UpdateDataFromLessonViewItem(ILessonViewItemData raw)
        {
            mLevelTitle = raw.GetLessonLevel().ToString();
            mLessonMainTitle = raw.GetLessonSortID().ToString();
            mLessonScecondTitle = raw.GetLessonName();
        }

        /// <summary>
        /// Fills the same three strings as UpdateDataFromLessonViewItem, here from a progress
        /// entry. level goes to the level title, word_sort to the main title and w_name to the
        /// second title.
        /// </summary>
        public void UpdateDataFromCourseProgressData(ChildCourseProgressInfo data)
        {
            mLevelTitle = data.level.ToString();
            mLessonMainTitle = data.word_sort.ToString();
            mLessonScecondTitle = data.w_name;
		}
	}

	/// <summary>
	/// Plain mission record with public fields. ProxyEnMissions replaces the whole instance when a
	/// new level's record arrives, so its fields are never merged.
	/// </summary>
	public class MissionData{
		public int gameType;
		public string[] gameIDs;
		public string[] stageIDs;
		public string[] wordIDs;
		public string[] stageSubjectIDS;
		public string groupID = string.Empty;
		public int level;
		public int gameRelateId;
		public int curWordId;
		public int nextWordId;
		public int finish_per;
		public int finish;
		public int word_type;
		public string nextWordName = string.Empty;
		public int study_days;
		public List<CourseStatuImage> courseStatuImage;

		/// <summary>
		/// 绘本先记录一个lassonid
		/// </summary>
		public void SetLastWordID()
		{
			// Needs a non-null wordIDs array with at least one entry. Unlike GetMainLessonID, it
			// does not check for null.
			LastWordID = wordIDs [0];
		}
		public string GetMainLessonID ()
		{
			// A null word list gives an empty string, which GetMainLessonIDInt and
			// ProxyEnMissions.GetMainLessonID turn into 1.
			if (wordIDs == null) {
				return string.Empty;
			}
			return wordIDs [0];
		}

		public int GetMainLessonIDInt() 
		{
			string _value = GetMainLessonID();
			if (!string.IsNullOrEmpty(_value))
			{
				// int.Parse throws FormatException when the first word ID is not a plain integer.
				return int.Parse(_value);
			}
			return 1;
		}

		public string LastWordID {
			get;
			private set;
		}
	}

	public class LearndLessonData
	{
		/// <summary>
		/// Values of Isfinish: 1 means today's lesson is finished.
		/// </summary>
		public enum FinishFlag
		{
			FINISHED = 1,
		}

		/// <summary>
		/// 只要创建对象的时，会同时创建一个对应的Renderer
		/// </summary>
        LessonViewItemData mItemRenderer;

        public int Isfinish
        {
            get;
            private set;
        }

        public int LevelLearnd
        {
            get;
            private set;
        }

        public int LessonLearnd
        {
            get;
            private set;
        }

		public bool IsCommitUpdateOnInit
		{
			get;
			private set;
		}

		public bool IsCourseInfoInvalid
		{
			get;
			private set;
		}

		/// <summary>
		/// Copies level, current word and finish state from the record, then fills the view item
		/// and asks UpdateItemRenderer to complete it from the course progress data.
		/// </summary>
		public void SetRecommendData(MissionData data)
		{
			LevelLearnd = data.level;
			LessonLearnd = data.curWordId;
			Isfinish = data.finish;

			if (mItemRenderer == null)
			{
				// The item is created once and reused, so later calls overwrite the same
				// LessonViewItemData that earlier notices carried.
				mItemRenderer = new LessonViewItemData();
			}

            if (LessonLearnd == 0)
            {
                // The alert does not stop the method. With curWordId 0 the item is still filled,
                // and UpdateItemRenderer then returns early because LessonLearnd is 0.
                UIUtils.OpenAlert("错误", "推荐课数据有误");
            }
            
            mItemRenderer.configID = LessonLearnd;
			mItemRenderer.level = LevelLearnd;
			mItemRenderer.lessonID = LessonLearnd;
			mItemRenderer.finish = data.finish;
			mItemRenderer.finish_per = data.finish_per;
			mItemRenderer.nextWord = data.nextWordId;
			mItemRenderer.wordType = data.word_type;
			mItemRenderer.nextWordName = data.nextWordName;
			UpdateItemRenderer();
		}

		/// <summary>
		/// 强制刷新课程的进度
		/// 	在下一课流程需要创建一个新学习进度
		/// </summary>
		public void UpdateItemRenderer()
		{
			// Nothing is looked up until a recommended level and lesson have been set, both
			// non-zero.
			if (mItemRenderer == null || LevelLearnd == 0 || LessonLearnd == 0)
			{
				return;
			}
			var ProxyGame = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			var courseInfo = ProxyGame.GetChildCourseByLessonID(LevelLearnd, LessonLearnd);
			// IsCourseInfoInvalid takes the entry's IsSyncedFromServer value. The renderer is
			// completed and committed only when that value is true. When GetChildCourseByLessonID
			// finds no match, it returns a new empty info.
			IsCourseInfoInvalid = courseInfo.IsSyncedFromServer;
			if (IsCourseInfoInvalid)
			{
                mItemRenderer.progress = courseInfo.progress;
                mItemRenderer.lessonName = courseInfo.w_name;
                mItemRenderer.sortID = courseInfo.word_sort;
                mItemRenderer.rank = courseInfo.rank;
                mItemRenderer.gameType = courseInfo.game_type;
                //是否是锁住的课程，第一级，第一课，默认解锁
                mItemRenderer.IsUnlockLesson = courseInfo.IsCompleted || !courseInfo.LockFlag;
                // Records whether any receiver took the item, as reported by
                // CommitFromItemRenderer.
                IsCommitUpdateOnInit = CommitFromItemRenderer();
			}
		}

        /// <summary>
        /// 将课程信息投递给相应管理者
        /// </summary>
        public bool CommitFromItemRenderer()
        {
            // Borrows a notice from the pool and sends it named NOTICE_UPDATE_MAINEST_COURSE_ITEM,
            // carrying the shared item.
            var not = Pooling<CommonValueNotice<LessonViewItemData>>.From(null);
            not.SetValue(mItemRenderer);
            not.SetNoticeName(Consts.NOTICE_UPDATE_MAINEST_COURSE_ITEM);
            not.Send(int.MaxValue, false);
            // The received flag is read before the notice is handed back, because after Pooling.To
            // the instance belongs to the pool again.
            bool ret =  not.IsRecivedNotice;
            Pooling<CommonValueNotice<LessonViewItemData>>.To(not, null);
            return ret;
        }

        /// <summary>
        /// Both this and GetRecommendLevel read the player's local data singleton, not the values
        /// set by SetRecommendData.
        /// </summary>
        public bool IsTodayLessonFinish()
		{
			return Singletons<PlayerLocalData>.Instance.PlayerInfo.is_today_learnd;
		}


        public int GetRecommendLevel()
		{
			return Singletons<PlayerLocalData>.Instance.PlayerInfo.level_prev_learnd;
		}
    }

	public class LearndSiginData
	{
		public string Head
		{
			get;
			private set;
		}

		public int Is_finish
		{
			get;
			private set;
		}

		public int LearnedDay
		{
			get;
			private set;
		}

		public int Finish_Per
		{
			get;
			private set;
		}

		public List<CourseStatuImage> course_img
		{
			get;
			private set;
		}

		/// <summary>
		/// course_img keeps the same List reference as data.courseStatuImage, so UpdateImgUrl
		/// changes the mission record's images as well.
		/// </summary>
		public void SetLearndSiginData(MissionData data)
		{
			Is_finish = data.finish;
			course_img = data.courseStatuImage;
			LearnedDay = data.study_days;
			Finish_Per = data.finish_per;
			UpdateImgUrl();
		}

		void UpdateImgUrl()
		{
			// Requires a non-null image list. Each entry has both its share and small links
			// rewritten by ReplaceUrl.
			for (int i = 0; i < course_img.Count; i++)
			{
				CourseStatuImage temObj = course_img[i];
				string newStrShare = ReplaceUrl(temObj.share_pic);
				temObj.share_pic = newStrShare;
				string newStrSmall = ReplaceUrl(temObj.small_pic);
				temObj.small_pic = newStrSmall;
				// The element is written back into the list, so the change holds whether
				// CourseStatuImage is a class or a struct.
				course_img[i] = temObj;
			}
		}

		string ReplaceUrl(string old)
        {
            string temStr = old ?? string.Empty;
            // Backslashes are removed from the links; a null link becomes an empty string.
            if (old != null && old.Contains("\\"))
            {
                temStr = old.Replace("\\", "");
            }
            return temStr;
        }
	}
}
