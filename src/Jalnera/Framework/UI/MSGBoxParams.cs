/*
 * Carries the text, theme, sender and callbacks for one message box. Dispose resets the strings to
 * empty and the references to their defaults.
 */
using System;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Framework.UI
{
    public class MSGBoxParams : IDispose
    {
        public bool isOverrideSorting;
        public bool isShowCloseBtn;
        public string title;
        public string content;
        public string confirmLabel = string.Empty;
        public string cancelLabel = string.Empty; 
        public object sender;
        public UIThemeDef themeDef;

        public UnityAction confirm;
        public UnityAction cancel;
        public UnityAction onMessageBoxClose;

        /// <summary>
        /// Dispose leaves isOverrideSorting and isShowCloseBtn unchanged, so a reused instance
        /// keeps its previous flag values unless they are set again.
        /// </summary>
        public void Dispose()
        {
            sender = default;
            title = String.Empty;
            content = String.Empty;
            confirmLabel = String.Empty;
            cancelLabel = String.Empty;
            themeDef = default;
            confirm = default;
            cancel = default;
            onMessageBoxClose = default;
        }
    }
}
