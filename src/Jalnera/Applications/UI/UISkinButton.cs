/*
 * Holds button skin settings set in the inspector and applies them to the Button it reaches
 * through a theme, so SetTheme must come before UpdateSkin. UpdateSkin first applies any pending
 * size, position or scale from m_RectOffset. Then, if the button uses sprite-swap transitions and
 * the sprite block is enabled, it copies the configured sprite states and normal sprite.
 * ButtonSkinCheckxterior is the read-only inspector block that holds those sprites and the enable
 * switch.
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
    public class UISkinButton : IUISkin<Button>, ISkinAssetDef, ISkinRectTransform
    {
        #region Inspector Variables

        [SerializeField]
        private RectTransformInfo m_RectOffset;

        [SerializeField]
        private ButtonSkinCheckxterior m_SkinCheckxterior;
        #endregion

        private IUIPartTheme<Button> mUITheme;

        public void SetTheme(IUIPartTheme<Button> theme)
        {
            mUITheme = theme;
        }

        public void ResetSkin()
        {
        }

        public void UpdateSkin()
        {
            Button target = mUITheme.GetUI();
            CheckRectTransform(ref target);
            Checkxterior(ref target);
        }

        private void Checkxterior(ref Button target)
        {
            // Buttons with color-tint or animation transitions are left unchanged, even when the
            // sprite block is enabled.
            if (target.transition == Selectable.Transition.SpriteSwap) {
                if (m_SkinCheckxterior.CanApply) {
                    target.spriteState = m_SkinCheckxterior.ButtonStates;
                    target.image.sprite = m_SkinCheckxterior.ButtonNormal;
                }
            }
        }

        private void CheckRectTransform(ref Button target)
        {
            RectTransform rectTf = target.transform as RectTransform;
            // Each pending change is applied once. The flag is cleared as the values are copied,
            // so later UpdateSkin calls leave the transform alone until SetRectOffset or
            // SetRectScale sets the flag again.
            if (m_RectOffset.applyOffset) {
                m_RectOffset.applyOffset = false;
                rectTf.sizeDelta = m_RectOffset.sizeDelta;
                rectTf.anchoredPosition = m_RectOffset.anchoredPosition;
            }
            if (m_RectOffset.applyLocalScale) {
                m_RectOffset.applyLocalScale = false;
                rectTf.localScale = m_RectOffset.localScale;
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

        /// <summary>
        /// This only stores the flag and the value; the scale reaches the transform on the next
        /// UpdateSkin.
        /// </summary>
        public void SetRectScale(Vector2 localScale)
        {
            m_RectOffset.applyLocalScale = true;
            m_RectOffset.localScale = localScale;
        }
    }

    [System.Serializable]
    public class ButtonSkinCheckxterior
    {
        #region Inspector Variables
        [SerializeField]
        private bool m_Apply;

        [SerializeField]
        private Sprite m_ButtonNormal;

        [SerializeField]
        private SpriteState m_ButtonSpriteStates;
        #endregion

        public bool CanApply
        {
            get { return m_Apply; }
        }

        public Sprite ButtonNormal
        {
            get { return m_ButtonNormal; }
        }

        public SpriteState ButtonStates
        {
            get { return m_ButtonSpriteStates; }
        }
    }
}
