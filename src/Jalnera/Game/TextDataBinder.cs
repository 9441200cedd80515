/*
 * Copies a DataBinder's notified string into a UI Text. The listener is attached before Init, so
 * values notified during Init also reach the text; OnDestroy reclaims the binder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    [Serializable]
    public class TextDataBinder : MonoBehaviour
    {
        [SerializeField]
        DataBinder m_DataBinder = new DataBinder();
        [SerializeField]
        Text m_Text;

        private void Awake()
        {
            m_DataBinder.NotifyEvent.AddListener(OnDataChanged);
            m_DataBinder.Init();
        }

        private void OnDestroy()
        {
            Utils.Reclaim(m_DataBinder);
            m_DataBinder = null;
            m_Text = null;
        }

        void OnDataChanged(string value)
        {
            m_Text.text = value;
        }
    }
}
