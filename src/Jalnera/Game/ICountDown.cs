/*
 * Holds SurplusTime, ActivityType and IsSpecial; SecondToTime turns a second count into a days
 * string.
 */
namespace Jalnera.Game
{
    public interface ICountDown
    {
        int SurplusTime { get; set; }

        int ActivityType { get; set; }

        bool IsSpecial { get; set; }

        /// <summary>
        /// 秒转天数
        /// </summary>
        /// <param name="s">秒数</param>
        /// <returns>天数字符串</returns>
        string SecondToTime(int s);
    }

}
