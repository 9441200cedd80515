using Jalnera.Framework.Objects;
using Jalnera.Framework.UI;
using Jalnera.Framework.UI.Layout;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Display data for one track slot. IsReward shows the reward count badge; HasReceive marks a
    /// reward already attached to a lesson.
    /// </summary>
    public class LessonData : ISlideData
    {
        public bool IsReward;
        public int rewardNum;
        public bool HasReceive;
        public string lessonName;
        public Sprite bgSprite;
        public int[] bg_index = new int[10];
        public string[] nums = new string[10];
    }
    /// <summary>
    /// Countdown parts parsed with JsonUtility, so the field names must match the server counter
    /// keys.
    /// </summary>
    public class SurplusTimeInfo {
        public int day;
        public int hour;
        public int min;
        public int sec;
    }
}
