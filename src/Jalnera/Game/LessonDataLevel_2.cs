/*
 * Holds the level-2 lesson items and hands item creation, config filling, lookup and step progress
 * to one LessonDataOperater, passing itself so the operator can work on this holder's list and
 * steps.
 */
using System.Collections.Generic;
using Jalnera.Applications.UI;

namespace Jalnera.Game
{
    public class LessonDataLevel_2 : ILessonDataHolder<IItemData>, ILessonDataCreater
    {
        private LessonDataOperater mChecker;

        public LessonDataLevel_2() 
        {
            LessonSteps = new List<int>
            {
                5,
                1,
                7
            };
            Level = 2;
            mChecker = new LessonDataOperater();
            LessonData = new List<IItemData>();
        }

        public void CreateAndAddLessonData(int IDValue)
        {
            var ShareItem = mChecker.CreateViewItemData(IDValue, this);
            LessonData.Add(ShareItem);
            // The item is already in the list; isReview is 0 when the operator's PointID is
            // nonzero, else 1, and is set before ShouldUpdateQuickLesson receives the item.
            ShareItem.isReview = mChecker.PointID != 0 ? 0 : 1;
            mChecker.ShouldUpdateQuickLesson(ref ShareItem);
        }

        public void FillLessonConfigData(int IDValue, ref ModelConfigBase dataSource)
        {
            // IDValue of zero or below leaves dataSource unchanged.
            if(IDValue > 0) mChecker.SetLessonData(IDValue, ref dataSource, this);
        }

        public void FirstLesson()
        {}

        public void LessonStart(ref IItemData selected) => 
            mChecker.CommonLessonProgress(ref selected);

        /// <summary>
        /// Counts only items added through CreateAndAddLessonData, so it is zero after
        /// construction.
        /// </summary>
        public int LessonTotal => LessonData.Count;

        public int GetStepProcess(IProxyMission proxy) => 
            mChecker.GetCurrentLessonStepProcess<IItemData>(proxy, this);
        public IItemData GetLessonData(int lessonID) => 
            mChecker.SearchLessonData(lessonID, this);

        public List<int> LessonSteps { get; }

        public int Level { get; }

        public int LessonLeft { get; set; }
        public List<IItemData> LessonData { get; }
    }
}
