/*
 * Displays the course pioneer panel: a title, a localized lesson-count line and a description, all
 * taken from a CoursePioneerData. Dispose destroys only this component, immediately, and OnDestroy
 * drops the text and image references.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;

    public class ThirdNavCoursePioneer : MonoBehaviour, IDispose
    {
        [SerializeField] private Image m_PioneerImg = null;
        [SerializeField] private Text m_PioneerTitle = null;
        [SerializeField] private Text m_PioneerCourse = null;
        [SerializeField] private Text m_PioneerContent = null;

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        private void OnDestroy()
        {
            m_PioneerImg = null;
            m_PioneerTitle = null;
            m_PioneerCourse = null;
            m_PioneerContent = null;
        }

        public void SetCoursePioneer(CoursePioneerData _data)
        {
            m_PioneerTitle.text = _data.courseTitle;
            string loc = "third_nav_course_des".ToLocalsLanguage();
            // The localized third_nav_course_des label comes first, and the lesson total is
            // appended to it through Append.
            m_PioneerCourse.text = loc.Append(_data.courseCount.ToString());
            m_PioneerContent.text = _data.courseContent;
        }
    }
}
