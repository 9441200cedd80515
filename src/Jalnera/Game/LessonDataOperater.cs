/*
 * Turns lesson configuration rows into LessonViewItemData entries and handles starting or finding
 * a lesson. A holder that also acts as ILessonDataCreater calls SetLessonData, which reads the
 * row's level. Only when that level matches the creator's level does it load the other fields into
 * this object's properties and call back into the creator, which builds the item from those
 * properties through CreateViewItemData. Selecting a lesson goes through CommonLessonProgress to a
 * LessonStateTransitor.
 */
namespace Jalnera.Game
{
    using Framework.UI;
    using Jalnera.Applications;
    using Jalnera.Applications.UI;
	using Jalnera.Framework;
	using Jalnera.Framework.Interfaces;
	using Jalnera.Framework.ObjectPool;
	using Jalnera.Framework.Tools;
    using UnityEngine;

	public class LessonDataOperater
	{
		/// <summary>
		/// Created on first use by CommonLessonProgress and reused for every later lesson start
		/// through this object.
		/// </summary>
		private LessonStateTransitor StudyProcessCommiter { get; set; }
		public string ID { get; private set; } = string.Empty;
		public string LessonName { get; private set; } = string.Empty;
		public string LessonDesc { get; private set; } = "这里是描述 This is Desc";
		public int PointID { get; private set; }
		public int SortIndex { get; private set; }
		// 单词分类
		public int WordType { get; private set; }

		/// <summary>
		/// Compares only the first entry of Words with configID as text, so a configID of 12
		/// matches a Words[0] of "12".
		/// </summary>
		public static bool IsCurrentLesson(ref ProxyEnMissions proxyEnMissions, ref LessonViewItemData data)
		{
			return proxyEnMissions.Words[0] == data.configID.ToString();
		}

		/// <summary>
		/// Reads the properties that SetLessonData filled, so it must run after them; IDValue fills
		/// the index, lesson and config IDs alike, and SortIndex fills both index and sortID.
		/// </summary>
		public LessonViewItemData CreateViewItemData(int IDValue, ILessonDataCreater creater)
		{
			var _data = new LessonViewItemData
			{
				dataIndex = IDValue,
				lessonID = IDValue,
				level = creater.Level,
				wordType = WordType,
				configID = IDValue,
				index = SortIndex,
				sortID = SortIndex,
				lessonName = LessonName,
				lessonDecs = LessonDesc
			};

			return _data;
		}

		public void ShouldUpdateQuickLesson(ref LessonViewItemData itemData)
		{
			// int.Parse throws if the main lesson ID is not numeric text; on a match the
			// quick-enter entry is refreshed from this item.
			var proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			// 左上角自动计算的
			var quickLesson = proxyEnMissions.GetEvaluationMissionData().GetMainLessonID();
			// 主推荐课程单独获取数据刷新
			if (int.Parse(quickLesson) == itemData.lessonID)
			{
				proxyEnMissions.QuickEnterLesson.UpdateDataFromLessonViewItem(itemData);
			}
		}

		public void SetLessonData(int IDValue, ref ModelConfigBase dataSource, ILessonDataCreater creater)
		{ 
			ID = IDValue.ToString();
			int level = 0;
			dataSource.GetValue(ref level, ID, "level");
			// Rows of another level change only ID and add no item.
			if (level == creater.Level)
			{
                int pointID = 0;
                int sortIndex = 0;
                int wordType = 1;
                string lessonName = string.Empty;
                string lessonDecs = string.Empty;
                SortIndex = dataSource.GetValue(ref sortIndex, ID, "word_sort");
                PointID = dataSource.GetValue(ref pointID, ID, "point_id");
                WordType = dataSource.GetValue(ref wordType, ID, "word_type");
                LessonName = dataSource.GetValue(ref lessonName, ID, "w_name");
                LessonDesc = dataSource.GetValue(ref lessonDecs, ID, "decs");
				creater.CreateAndAddLessonData(IDValue);
			}
		}

		public void CommonLessonProgress(ref IItemData item)
		{
			if (StudyProcessCommiter == null)
				StudyProcessCommiter = new LessonStateTransitor();

			var data = item as LessonViewItemData;
			int progress = data.progress;
			ProxyEnMissions proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			//未到第一首的，可能是第一首课程补考
			if (progress == 0 ||
				// 表示是第一首课程，可以播放状态
				progress == 2)
			{
				// Progress 2 always starts the lesson, progress 0 starts it only for the current
				// lesson, and any other progress does nothing here.
				bool shouldPlay = true;

				if (progress == 0)
				{
					// 当前课程
					shouldPlay = IsCurrentLesson(ref proxyEnMissions, ref data);
				}

				if (shouldPlay)
				{
					StudyProcessCommiter.lessonData = data;
					StudyProcessCommiter.Commit(ref proxyEnMissions);
				}

				Jalnera.Framework.Tools.Singletons<Tester>.Instance.Log(40,
					!shouldPlay, "Config id is empty");
			}
		}

		public int GetCurrentLessonStepProcess<T>(IProxyMission proxy, ILessonDataHolder<T> lessonDataHolder) {
			int level = lessonDataHolder.Level;
            bool flag = proxy != null && proxy.Level == level;
			Jalnera.Framework.Tools.Singletons<Tester>.Instance.Log(-1,
				!flag, "error: Lesson view data is null. level is " + lessonDataHolder.Level);
			if (!flag)
			{
				return 0;
			}
			// IndexOf gives -1 for a game type not in LessonSteps, and that is raised to 0; with
			// steps {5, 1}, type 1 gives 1 while types 5 and 3 both give 0.
			int index = lessonDataHolder.LessonSteps.IndexOf(proxy.GameType);
			return Mathf.Max(0, index);
		}

		public IItemData SearchLessonData(int lessonID, ILessonDataHolder<IItemData> lessonDataHolder)
		{
			LessonViewItemData _lesson = null;
			var lessons = lessonDataHolder.LessonData;
			for (int i = lessonDataHolder != null ? lessons.Count : 0, j = 0; j < i; j++)
			{
				_lesson = lessons[j] as LessonViewItemData;
				if (_lesson.lessonID == lessonID)
				{
					break;
				}
			}
			return _lesson;
		}
	}
}
