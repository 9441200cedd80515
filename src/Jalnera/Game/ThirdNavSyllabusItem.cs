/*
 * Slide unit that shows a syllabus title and content, copied from a ThirdNavItemData by
 * UpdateSyllabusData. ThirdNavItemData is the plain slide data holding those two strings.
 */
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ThirdNavSyllabusItem : SlideUnit
    {
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Content;
        public void UpdateSyllabusData(ThirdNavItemData _data)
        {
            m_Title.text = _data.title;
            m_Content.text = _data.content;
        }
    }

    public class ThirdNavItemData : ISlideData
    {
        public string title;
        public string content;
    }
}
