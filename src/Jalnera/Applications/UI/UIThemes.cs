/*
 * Themes that connect a UI element to a skin. InitTheme hands the theme to its skin, and
 * UpdateTheme does the same and then asks the skin to update, skipping when no skin is assigned.
 * CommonTheme also resets its skin on deactivation and lets code replace its target object.
 */
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    public class ButtonTheme : SkinTheme, IUIPartTheme<Button>, ISkinAssetDef
    {
        [SerializeField]
        private Button m_UI;

        [SerializeField]
        private UISkinButton m_CurrentSkin;

        public override void InitTheme()
        {
            // No null check here, unlike UpdateTheme, so the skin must be assigned before
            // InitTheme.
            m_CurrentSkin.SetTheme(this);
        }

        public override void UpdateTheme()
        {
            if (m_CurrentSkin != null)
            {
                m_CurrentSkin.SetTheme(this);
                m_CurrentSkin.UpdateSkin();
            }
        }

        public void SetAssetDef(AssetDef skinDef)
        {
        }

        public Button GetUI() => m_UI;

        /// <summary>
        /// Empty, so the button comes only from the serialized field.
        /// </summary>
        public void SetUI(Button target)
        {
        }
    }

    public class CommonTheme : SkinTheme, IUIPartTheme<GameObject>, ISkinAssetDef
    {
        [SerializeField]
        private GameObject m_UI;

        [SerializeField]
        private UISkinCommon m_SkinParam;

        public override void InitTheme()
        {
            m_SkinParam.SetTheme(this);
        }

        public override void UpdateTheme()
        {
            if (m_SkinParam != null)
            {
                m_SkinParam.SetTheme(this);
                m_SkinParam.UpdateSkin();
            }
        }

        public override void DeactiveTheme()
        {
            base.DeactiveTheme();
            // Runs after the base deactivation and requires an assigned skin.
            m_SkinParam.ResetSkin();
        }

        public void SetAssetDef(AssetDef skinDef)
        {
        }

        public GameObject GetUI() => m_UI;

        public void SetUI(GameObject target)
        {
            m_UI = target;
        }
    }
}
