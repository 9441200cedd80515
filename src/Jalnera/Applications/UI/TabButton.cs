/*
 * Links a tab button to the panel it belongs to and to the page it shows. On Awake, if the
 * assigned view is a tabs panel, the button registers itself with that panel and sends its clicks
 * there as a page change by index. The assigned page becomes TabContent, which UITabs reads when
 * it builds its page list.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;

namespace Jalnera.Applications.UI
{
    public class TabButton : MonoBehaviour, ITabButton
    {
        #region Inspector Variables
        //与当前按钮绑定的tab页面
        public TabableContent tabPage;

        //tab页面所在的TabsPanel
        public IView tabsPanel;

        [SerializeField]
        private int m_Index;

        [SerializeField]
        private Button m_Button;

        #endregion

        private ITabsPanel mTabsPanel;

        private void Awake()
        {
            if (tabsPanel is ITabsPanel) {
                mTabsPanel = (tabsPanel as ITabsPanel);
                ITabButton tb = this;
                mTabsPanel.AddTabButton(tb);
                m_Button.onClick.AddListener(OnTabButtonClick);
            }
            if (tabPage != null) {
                TabContent = tabPage;
            }
        }

        private void OnTabButtonClick()
        {
            // The flag is set before the change so the panel can tell a click-driven change apart;
            // UITabs clears it in OnTransitionEnd.
            mTabsPanel.IsChangeByTabButton = true;
            mTabsPanel.ChangePage(m_Index);
        }

        private void OnDestroy()
        {
            if (m_Button != null) {
                m_Button.onClick.RemoveAllListeners();
                m_Button = null;
            }
        }

        public int TabIndex
        {
            get { return m_Index; }
        }

        public Button Button
        {
            get { return m_Button; }
        }

        public ITabableContent TabContent { get; private set; }
    }
}
