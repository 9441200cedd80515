/*
 * Fills the introduction subpage with its introduction, objective and recommended-age texts. For
 * level 1 only, the objective and recommendation blocks are moved to vertical positions stored in
 * the first m_ContentItemPos entry; for other levels their positions are not touched. Dispose
 * destroys this component immediately, and OnDestroy clears the references.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;

    public class ThirdNavIntroduction : MonoBehaviour, IDispose
    {
        [SerializeField] private Text m_IntroductionText;
        [SerializeField] private Text m_ObjectiveText;
        [SerializeField] private Text m_RecommendText;
        [SerializeField] private RectTransform m_SliderContent;
        [SerializeField] private RectTransform m_Intro;
        [SerializeField] private RectTransform m_Objective;
        [SerializeField] private RectTransform m_Recommand;
        /// <summary>
        /// Only element 0 is read, and only its x and y, which serve as the y positions of the
        /// objective and recommendation blocks for level 1.
        /// </summary>
        [SerializeField] private Vector4[] m_ContentItemPos;

        /// <summary>
        /// level is the current level id; when it is 1, m_ContentItemPos must hold at least one
        /// entry.
        /// </summary>
        public void SetIntroductionContent(IntroductionContentData _data, int level)
        {
            m_IntroductionText.text = _data.IntroductionText;
            m_ObjectiveText.text = _data.ObjectiveText;
            m_RecommendText.text = _data.RecommendText;

            if (level == 1)
            {
                m_Objective.anchoredPosition = new Vector2(0, m_ContentItemPos[0].x);
                m_Recommand.anchoredPosition = new Vector2(0, m_ContentItemPos[0].y);
            }
        }

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        private void OnDestroy()
        {
            m_IntroductionText = null;
            m_ObjectiveText = null;
            m_RecommendText = null;
            m_SliderContent = null;
            m_Intro = null;
            m_Objective = null;
            m_Recommand = null;
        }
    }
}
