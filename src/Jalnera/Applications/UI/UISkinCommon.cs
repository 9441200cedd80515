/*
 * Applies an active state and rect settings, set in the inspector, to the GameObject it reaches
 * through a theme, and can undo them. SetTheme caches the object's RectTransform, and the later
 * calls depend on it. UpdateSkin applies the settings only once until ResetSkin runs. ResetSkin
 * restores the transform through m_RectOffset and puts back the activeSelf value captured when the
 * settings were applied.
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
    public class UISkinCommon : IUISkin<GameObject>, ISkinAssetDef, ISkinRectTransform
    {

        #region Inspector Variables

        [SerializeField]
        private bool m_ActiveSelf;

        [SerializeField]
        private RectTransformInfo m_RectOffset;
        #endregion

        private bool IsSkinTFChanged { get; set; }

        private bool mActiveSelfCached;

        private RectTransform mRectTF;

        private IUIPartTheme<GameObject> mUITheme;

        public void SetTheme(IUIPartTheme<GameObject> theme)
        {
            mUITheme = theme;
            mRectTF = (mUITheme.GetUI().transform as RectTransform);
        }

        public void ResetSkin()
        {
            // Nothing is restored if SetTheme never ran or if the object's transform is not a
            // RectTransform.
            if (mRectTF == null) {
                return;
            }
            m_RectOffset.ResetTFFromRaw(ref mRectTF);
            mRectTF.gameObject.SetActive(mActiveSelfCached);
            IsSkinTFChanged = false;
        }

        public void UpdateSkin()
        {
            if (!IsSkinTFChanged) {
                if (mRectTF != null) {
                    // The flag is set first, and InitRaw and the activeSelf capture both run
                    // before any change. As a result ResetSkin can put back the earlier state, and
                    // repeated UpdateSkin calls do nothing.
                    IsSkinTFChanged = true;
                    m_RectOffset.InitRaw(ref mRectTF);
                    m_RectOffset.CheckRectOffset(ref mRectTF);
                    m_RectOffset.CheckRectScale(ref mRectTF);
                    mActiveSelfCached = mRectTF.gameObject.activeSelf;
                    mRectTF.gameObject.SetActive(m_ActiveSelf);
                }
            }
        }

        public void SetAssetDef(AssetDef skinDef)
        {
        }

        public void SetRectOffset(Vector2 sizeDelta, Vector2 anchoredPosition)
        {
        }

        public void SetRectScale(Vector2 scale)
        {
        }
    }
}
