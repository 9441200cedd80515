/*
 * Serializable button binders in which each UIButtonBinder forwards its Button's clicks to a
 * ButtonClickEvent configured in the inspector. ButtonsView needs Init to attach those listeners
 * and load the binders into an InfosMapper, and Dispose to reclaim both the list and the mapper.
 */
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Applications.View
{
    /// <summary>
    /// A concrete UnityEvent subclass so Unity can serialize the event and show it in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class ButtonClickEvent : UnityEvent { }


    [Serializable]
    public class UIButtonBinder : InfoBinder
    {
        public Button button;
        public Text buttonLabel;

        [SerializeField]
        ButtonClickEvent m_ClickEvent;

        public void InitEvents()
        {
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (button != null)
            {
                // The listener is removed before button is nulled, because after that there is no
                // reference left to remove it from.
                button.onClick.RemoveListener(OnClick);
            }
            button = null;
            buttonLabel = null;
            m_ClickEvent = null;
        }

        private void OnClick()
        {
            if(m_ClickEvent != null)
            m_ClickEvent?.Invoke();
        }
    }

    [Serializable]
    public class ButtonsView : IDispose
    {
        [SerializeField]
        List<UIButtonBinder> m_UIButtonBinders;

        InfosMapper<string, UIButtonBinder> mUIBinders
            = new InfosMapper<string, UIButtonBinder>();

        public void Dispose()
        {
            Utils.Reclaim(ref m_UIButtonBinders, true, true);
            Utils.Reclaim(mUIBinders);
            mUIBinders = null;
        }

        public void Init()
        {
            for (int i = m_UIButtonBinders.Count, j = 0; j < i; ++j)
            {
                m_UIButtonBinders[j].InitEvents();
            }
            // Listeners are attached before the binders are handed to the mapper.
            mUIBinders.Init(m_UIButtonBinders);
        }
    }
}
