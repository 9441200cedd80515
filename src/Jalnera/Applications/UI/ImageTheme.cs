/*
 * Binds an Image to a UISkinImage settings block and passes the SkinTheme calls on to it.
 * InitTheme gives the block this theme, so the block can reach the Image through GetUI.
 * UpdateTheme asks the block to apply the skin, and DeactiveTheme resets the block after the base
 * deactivation. SetAssetDef changes which asset the block loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;
using Jalnera.Applications.Data;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.UI
{
    public class ImageTheme : SkinTheme, IUIPartTheme<Image>, ISkinAssetDef
    {

        #region Inspector Variables
        [SerializeField]
        private Image m_UI;
        [SerializeField]
        private UISkinImage m_SkinParam;
        #endregion

        public override void InitTheme()
        {
            // This must run before UpdateTheme, because UpdateSkin reads the Image through the
            // theme set here.
            m_SkinParam.SetTheme(this);
        }

        public override void UpdateTheme()
        {
            if (m_SkinParam != null) {
                m_SkinParam.UpdateSkin();
            }
        }

        public override void DeactiveTheme()
        {
            base.DeactiveTheme();
            m_SkinParam.ResetSkin();
        }

        public Image GetUI()
        {
            return m_UI;
        }

        public void SetUI(Image target)
        {
            m_UI = target;
        }

        public void SetAssetDef(AssetDef assetDef)
        {
            if (m_SkinParam != null) {
                m_SkinParam.SetAssetDef(assetDef);
            }
        }
    }
}
