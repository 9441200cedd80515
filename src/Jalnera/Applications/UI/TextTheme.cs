/*
 * Binds a Text to a UISkinText block and passes the SkinTheme calls on to it. UpdateTheme gives
 * the block this theme again before each update, so the block has the theme whenever UpdateSkin
 * runs. DeactiveTheme resets the block after the base deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;
using Jalnera.Applications.Data;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.UI
{
    public class TextTheme : SkinTheme, IUIPartTheme<Text>, ISkinAssetDef
    {
        #region Inspector Variables

        [SerializeField]
        private Text m_UI;

        [SerializeField]
        private UISkinText m_SkinParam;
        #endregion

        public override void InitTheme()
        {
            m_SkinParam.SetTheme(this);
        }

        public override void UpdateTheme()
        {
            if (m_SkinParam != null) {
                m_SkinParam.SetTheme(this);
                m_SkinParam.UpdateSkin();
            }
        }

        public override void DeactiveTheme()
        {
            base.DeactiveTheme();
            m_SkinParam.ResetSkin();
        }

        public void SetAssetDef(AssetDef skinDef)
        {
        }

        public Text GetUI()
        {
            return m_UI;
        }

        public void SetUI(Text target)
        {
        }
    }
}
