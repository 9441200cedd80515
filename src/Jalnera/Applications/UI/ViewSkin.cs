/*
 * Switches a view between named themes. InitTheme builds a map from name to ViewTheme out of the
 * inspector list. Setting ThemeName deactivates the current theme, looks up the new one by name
 * and activates it. UpdateTheme activates the current theme again, and does nothing while no name
 * or no theme is set.
 */
using System;
using UnityEngine;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;
using System.Collections.Generic;

namespace Jalnera.Applications.UI
{
    public class ViewSkin : MonoBehaviour, IUITheme
    {
        #region Inspector Variables
        [SerializeField]
        private string m_ThemeName;

        [SerializeField]
        private List<ViewSkinInfo> m_ViewThemes;
        #endregion

        //当前显示的ThemeUI
        private ViewTheme mCurrentiewTheme;

        //所有ThemeUI
        private KeyValueList<string, ViewTheme> mViewThemeMap;

        private void OnDestroy()
        {
            Utils.Reclaim(ref m_ViewThemes, true, false);
            Utils.Reclaim(ref mViewThemeMap, true, false);
            m_ThemeName = string.Empty;
            mCurrentiewTheme = null;
        }

        public void InitTheme()
        {
            if (mViewThemeMap == null) {
                mViewThemeMap = new KeyValueList<string, ViewTheme>();
            }
            else {
                // On a repeat InitTheme the existing map is emptied, so themes removed from
                // m_ViewThemes do not linger.
                mViewThemeMap.Clear(false);
            }

            for (int i = 0, length = m_ViewThemes.Count; i < length; i++) {
                string themeName = m_ViewThemes[i].name;
                mViewThemeMap[themeName] = m_ViewThemes[i].theme;
            }
        }

        public void UpdateTheme()
        {
            if (m_ThemeName.IsNullOrEmpty())
                return;

            if (mCurrentiewTheme == null)
                return;

            mCurrentiewTheme.ActiveTheme();
        }

        private void ThemeChange()
        {
            // The map is built the first time a theme is chosen, so ThemeName can be set before
            // InitTheme is called.
            if (mViewThemeMap == null) {
                InitTheme();
            }
            // The old theme is deactivated before its reference is replaced, because afterwards it
            // can no longer be reached.
            DeactiveTheme();
            mCurrentiewTheme = mViewThemeMap[m_ThemeName];
            UpdateTheme();
        }

        public void DeactiveTheme()
        {
            if (mCurrentiewTheme != null) {
                mCurrentiewTheme.DeactiveTheme();
            }
        }

        public string ThemeName
        {
            get
            {
                return m_ThemeName;
            }

            set
            {
                // Assigning the same non-empty name is ignored. A null or empty name always goes
                // through ThemeChange, where UpdateTheme returns early.
                if (!value.IsNullOrEmpty() && value == m_ThemeName) {
                    return;
                }
                m_ThemeName = value;
                ThemeChange();
            }
        }
    }

    [System.Serializable]
    public class ViewSkinInfo
    {
        public string name;
        public ViewTheme theme;
    }
}
