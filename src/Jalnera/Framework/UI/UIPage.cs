/*
 * Panel whose kind is sealed to Page, so AddPanel parents it under the page container and
 * UIManager tracks it on the back stack. An optional back button calls Close, wired in Init and
 * unhooked in Purge.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.UI
{
    public abstract class UIPage : IView
    {
        [SerializeField]
        protected Button m_btnGoBack;
        protected virtual void BeforePageClose()
        {
            Close();
        }
        protected override void Init()
        {
            base.Init();
            if (m_btnGoBack != null)
            {
                m_btnGoBack.onClick.AddListener(BeforePageClose);
            }
        }
        protected override void Purge()
        {
            base.Purge();
            if (m_btnGoBack != null) { m_btnGoBack.onClick.RemoveAllListeners(); }
            m_btnGoBack = null;
        }
        public sealed override UIKind PanelKind { get { return UIKind.Page; } }
    }
}
