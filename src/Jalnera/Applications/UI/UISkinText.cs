/*
 * Shows a separate skin Text in place of the theme's Text while the skin is active. UpdateSkin
 * shows m_Text, can copy the theme text into it, hides the theme Text and applies rect settings to
 * the theme Text once. ResetSkin reverses this: it clears the copied text, shows the theme Text
 * again and restores its transform through m_RectOffset. SetTheme must be called first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.UI
{
    [System.Serializable]
    public class UISkinText : IUISkin<Text>, ISkinAssetDef, ISkinRectTransform
    {
        #region Inspector Variables

        [SerializeField]
        private Text m_Text;

        [SerializeField]
        private bool m_IsTextFromTheme;

        [SerializeField]
        private RectTransformInfo m_RectOffset;
        #endregion

        private IUIPartTheme<Text> mUITheme;

        private bool IsSkinTFChanged { get; set; }

        public void SetTheme(IUIPartTheme<Text> theme)
        {
            mUITheme = theme;
        }

        public void ResetSkin()
        {
            Text target = mUITheme.GetUI();
            GExtension.Visible(m_Text, false);
            if (target != null) {
                if (m_IsTextFromTheme) {
                    m_Text.text = string.Empty;
                }
                GExtension.Visible(target, true);
                RectTransform rectTf = target.rectTransform;
                m_RectOffset.ResetTFFromRaw(ref rectTf);
            }
            IsSkinTFChanged = false;
        }

        public void UpdateSkin()
        {
            Text target = mUITheme.GetUI();
            GExtension.Visible(m_Text, true);
            if (target != null) {
                // The copy happens on every UpdateSkin, so later changes to the theme Text carry
                // over. With m_IsTextFromTheme off, m_Text keeps its own content.
                if (m_IsTextFromTheme) {
                    m_Text.text = target.text;
                }
                GExtension.Visible(target, false);
            }
            // This call sits outside the null check because CheckRectTransform skips a null target
            // itself and leaves the one-time flag unset. The rect step then runs on the first
            // update that finds a target.
            CheckRectTransform(target);
        }

        private void CheckRectTransform(Text target)
        {
            if (!IsSkinTFChanged) {
                if (target != null) {
                    IsSkinTFChanged = true;
                    RectTransform rectTf = target.rectTransform;
                    m_RectOffset.InitRaw(ref rectTf);
                    m_RectOffset.CheckRectOffset(ref rectTf);
                    m_RectOffset.CheckRectScale(ref rectTf);
                }
            }
        }

        public void SetAssetDef(AssetDef skinDef)
        {
        }

        public void SetRectOffset(Vector2 sizeDelta, Vector2 anchoredPosition)
        {
            m_RectOffset.applyOffset = true;
            m_RectOffset.sizeDelta = sizeDelta;
            m_RectOffset.anchoredPosition = anchoredPosition;
        }

        public void SetRectScale(Vector2 localScale)
        {
            m_RectOffset.applyLocalScale = true;
            m_RectOffset.localScale = localScale;
        }
    }
}
