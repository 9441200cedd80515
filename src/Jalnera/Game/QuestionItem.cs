/*
 * Shows one clickable question inside a SubjectBlock. Init copies the key, scroll position and
 * text from its parameters, then sizes the text rect to the measured text width. A click reports
 * the shown text and the scroll position to the OnClick handler. Init must run before Position is
 * used, because it caches the RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class QuestionItem : MonoBehaviour, IQuestionItem
    {
        [SerializeField] private Text m_Content;
        [SerializeField] private Button m_ClickBtn;
        [SerializeField] private RectTransform m_ContentRect;

        private string mKey;
        private float mScrollPos;
        private RectTransform mRect;
        private Action<string, float> onClick;
        float IQuestionItem.ItemScrollPos => this.mScrollPos;

        float IQuestionItem.ItemHeight => this.m_ContentRect.rect.height;

        string IQuestionItem.ItemKey => this.mKey;

        Vector2 IQuestionItem.Position
        {
            get
            {
                return this.mRect.anchoredPosition;
            }
            set
            {

                this.mRect.anchoredPosition = value;
            }
        }

        Transform IQuestionItem.Parent { set { this.transform.SetParent(value); this.transform.localScale = Vector3.one; } }

        Action<string, float> IQuestionItem.OnClick { set => this.onClick = value; }

        void IQuestionItem.Init(IQuestionParam questionParam)
        {
            this.mRect = this.transform as RectTransform;
            this.mKey = questionParam.ItemKey;
            this.mScrollPos = questionParam.ScrollPos;
            // Each Init call adds another listener, so calling Init twice reports each click
            // twice.
            this.m_ClickBtn.onClick.AddListener(this.BtnClick);
            this.m_Content.text = questionParam.ItemContent;
            // The text rect is placed 16 units in from the parent's left edge, with a width equal
            // to the measured text.
            m_ContentRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 16, CalculateLengthOfText(questionParam.ItemContent));
        }

        private void BtnClick()
        {
            this.onClick?.Invoke(this.m_Content.text, this.mScrollPos);
        }

        private int CalculateLengthOfText(string message)
        {
            int totalLength = 0;
            Font myFont = m_Content.font;
            // Glyphs must be in the font texture at this size and style before GetCharacterInfo
            // can report them. The width is the sum of the advances, so three characters with
            // advances 10, 11 and 9 measure 30.
            myFont.RequestCharactersInTexture(message, m_Content.fontSize, m_Content.fontStyle);
            CharacterInfo characterInfo;

            char[] arr = message.ToCharArray();

            foreach (char c in arr)
            {
                myFont.GetCharacterInfo(c, out characterInfo, m_Content.fontSize);
                totalLength += characterInfo.advance;
            }

            return totalLength;
        }
    }
}
