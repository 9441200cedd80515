/*
 * View contract for one lesson cell. It takes a LessonViewItemData through SetDataSource, and
 * UpdateCellOnViewDataByItemData applies that data to the view. It sets titles, score, button
 * label and indexed progress mark titles, and toggles the purchase icon, avatar, lock and active
 * state. SetScore accepts either an int or a ready-made string.
 */
using Jalnera.Applications.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public interface ILessonCellView
    {
        void RestView();

        void SetDynamicMask();

        void UpdateProgressMark(int progress);

        void SetMainTitle(string value);

        void SetSecondTitle(string value);

        void SetScore(int score);

        void SetScore(string score);

        void UpdateCellOnViewDataByItemData();

        void SetLessonButtonLabel(string value);

        void SetProgressMarksTitles(int index, string title);

        void SetSetProgressMarksTitlesColor(int index);

        void SetDataSource(LessonViewItemData source);

        bool PurchaseIconVisible { set; }

        bool TeachAvatarVisible { set; }

        bool IsUnlock { get; set; }

        bool ViewActive { set; }

        string ViewTypeName { get; }

        int ProgressMaskCount { get; }        

        void SetReviewProgress();

        LessonsCellOnViewComponent LessonsCellOnViewComponent { get; }
    }
}
