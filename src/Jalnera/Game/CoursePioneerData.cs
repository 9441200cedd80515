/*
 * Holds what the course pioneer panel shows for one level: a picture, a title, a description and a
 * lesson total. The constructor reads the total from the missions proxy, the caller fills in the
 * text fields, and Dispose or Revert clear them so the object can be reused.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;

    public class CoursePioneerData : IDispose, IPoolItem
    {
        public Sprite imgSprite;
        public string courseTitle;
        public int courseCount;
        public string courseContent;

        public CoursePioneerData(int level, ref ProxyEnMissions proxy)
        {
            CourseCountInfo countInfo = proxy.GetCourseCountInfoByLevel(level);
            courseCount = countInfo.total;
        }

        /// <summary>
        /// Clears the sprite and the texts but keeps courseCount, which only the constructor sets.
        /// </summary>
        public void ResetData()
        {
            imgSprite = null;
            courseTitle = string.Empty;
            courseContent = string.Empty;
        }

        public void Dispose()
        {
            ResetData();
        }

        public void Revert()
        {
            ResetData();
        }
    }
}
