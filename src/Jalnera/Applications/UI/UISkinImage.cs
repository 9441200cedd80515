/*
 * Replaces the sprite of the Image it reaches through a theme with one loaded from an asset
 * bundle, and adjusts that Image's RectTransform once per apply cycle. UpdateSkin sets
 * preserveAspect on every call. When an AssetDef is present, it loads the first source path from
 * the bundle path and runs the rect step. ResetSkin restores the transform through m_RectOffset
 * and arms the one-time rect step again. SetTheme must come before both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;
using Jalnera.Applications.Data;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.UI
{
    [System.Serializable]
    public class UISkinImage : IUISkin<Image>, ISkinAssetDef, ISkinRectTransform
    {
        #region Inspector Variables

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private AssetDef m_SkinDef;

        [SerializeField]
        private RectTransformInfo m_RectOffset;


        #endregion

        private string mAssetName;

        private bool IsSkinTFChanged { get; set; }

        private IUIPartTheme<Image> mUITheme;

        private Sprite mImageSpriteRaw;

        public void SetTheme(IUIPartTheme<Image> theme)
        {
            mUITheme = theme;
        }

        public void ResetSkin()
        {
            Image target = mUITheme.GetUI();
            RectTransform rectTf = target.rectTransform;
            m_RectOffset.ResetTFFromRaw(ref rectTf);
            IsSkinTFChanged = false;
        }

        public void UpdateSkin()
        {
            Image target = mUITheme.GetUI();
            target.preserveAspect = m_PreserveAspect;
            if (m_SkinDef != null) {
                // Only the first entry of sourcePaths is used, so the AssetDef needs at least one
                // entry.
                mAssetName = m_SkinDef.sourcePaths[0];
                mImageSpriteRaw = target.sprite;
                target.sprite = Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(m_SkinDef.ABPath, mAssetName);
                CheckRectTransform(target);
            }
        }

        private void CheckRectTransform(Image target)
        {
            // This runs only on the first UpdateSkin after construction or after ResetSkin. The
            // sprite is swapped on every update, but the offset and scale are applied once per
            // cycle.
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
            m_SkinDef = skinDef;
        }

        /// <summary>
        /// This is only stored. It is applied on the next UpdateSkin that has an AssetDef, and only
        /// if the one-time rect step has not already run.
        /// </summary>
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
