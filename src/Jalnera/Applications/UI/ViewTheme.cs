/*
 * Groups the SkinTheme components that make up one theme of a view. ActiveTheme runs InitTheme and
 * then UpdateTheme on each one in list order, then raises m_ViewThemeInitedEvent. DeactiveTheme
 * deactivates each entry that is not null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Applications.UI
{
    public class ViewTheme : MonoBehaviour
    {
        #region Inspector Variables
        [SerializeField]
        private ViewThemeInited m_ViewThemeInitedEvent = new ViewThemeInited();

        [SerializeField]
        private List<Interfaces.SkinTheme> m_SkinThemes;
        #endregion

        public void ActiveTheme()
        {
            for (int i = 0, length = m_SkinThemes.Count; i < length; i++) {
                // InitTheme comes first because skins such as ImageTheme give themselves to their
                // settings block there, before the update reads them.
                m_SkinThemes[i].InitTheme();
                m_SkinThemes[i].UpdateTheme();
            }
            m_ViewThemeInitedEvent.Invoke();
        }

        public void DeactiveTheme()
        {
            for (int i = 0, length = m_SkinThemes.Count; i < length; i++) {
                if (m_SkinThemes[i] != null) {
                    m_SkinThemes[i].DeactiveTheme();
                }
            }
        }
    }

    [Serializable]
    public class ViewThemeInited : UnityEvent { }
}
