/*
 * Carries the data for the pooled MessageBox UI. The CreateMessage overloads take an instance from
 * the MessageArg pool and fill in a text or texture body, a title, confirm and cancel callbacks,
 * and button labels, using defaults when strings are empty. The caller then sets the remaining
 * fields. When the box is done, Clean returns the instance to the pool and Revert resets the
 * per-message fields for reuse. The UI asset-bundle name, UI name and theme flag come from
 * property initializers and are used by whatever opens the UI for this arg.
 */
using Jalnera.Applications.Data;
using Jalnera.Applications.UI;
using Jalnera.Framework.Tools;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Game
{
    public class MessageArg : IUIEventArg, IPoolItem
    {
        public bool isShowCloseBtn;

        public string title;
        public string content;
        public bool isOverrideSorting;

        public string cancelContent;
        public string confirmContent;

        public string UIThemeName;

        public Texture2D contentTexture;

        public AssetDef backgroundAsset;

        public UnityAction onMessageBoxClose;

        /// <summary>
        /// Pairs the confirm action (Success) with the cancel action (Failed). Revert reclaims it,
        /// so it must be non-null by then, as it is after any CreateMessage.
        /// </summary>
        public CommonResponser<UnityAction, UnityAction> responser = null;
        
        public static MessageArg CreateMessage(string content, string title = "", UnityAction confirmAction = null, UnityAction cancelAction = null, 
        string confirmContent = "", string cancelContent = "")
        {
            var msg = Pooling<MessageArg>.From();
            // An empty or null title becomes "prompt", and empty button labels become "confirm"
            // and "cancel". For example, CreateMessage("Saved?") gives title "prompt" with buttons
            // "confirm" and "cancel" and no callbacks.
            msg.title = title.IsNullOrEmpty() ? "prompt" : title;
            msg.content = content;
            msg.responser = new CommonResponser<UnityAction, UnityAction> { Success = confirmAction, Failed = cancelAction };
            msg.confirmContent = confirmContent.IsNullOrEmpty() ? "confirm" : confirmContent;
            msg.cancelContent = cancelContent.IsNullOrEmpty() ? "cancel" : cancelContent;
            return msg;
        }

        public static MessageArg CreateMessage(Texture2D content, string title = "", UnityAction confirmAction = null, UnityAction cancelAction = null,
        string confirmContent = "", string cancelContent = "")
        {
            // This overload sets contentTexture but leaves content as the pooled instance holds
            // it, which is empty after a Revert.
            var msg = Pooling<MessageArg>.From();
            msg.title = title.IsNullOrEmpty() ? "prompt" : title;
            msg.contentTexture = content;
            msg.responser = new CommonResponser<UnityAction, UnityAction> { Success = confirmAction, Failed = cancelAction };
            msg.confirmContent = confirmContent.IsNullOrEmpty() ? "confirm" : confirmContent;
            msg.cancelContent = cancelContent.IsNullOrEmpty() ? "cancel" : cancelContent;
            return msg;
        }

        /// <summary>
        /// Clears only the per-message fields. UIABName, UIName, ApplyTheme, LoadedCallBack and
        /// UINameOverride keep their values across pool reuse.
        /// </summary>
        public void Revert()
        {
            responser.Reclaim();
            responser = null;
            contentTexture = null;
            onMessageBoxClose = null;
            backgroundAsset = null;
            content = string.Empty;
            title = string.Empty;
            cancelContent = string.Empty;
            confirmContent = string.Empty;
            UIThemeName = string.Empty;
            isShowCloseBtn = false;
            isOverrideSorting = false;
        }

        public void Clean()
        {
            Pooling<MessageArg>.To(this);
        }

        public Action<INotice> LoadedCallBack { get; set; }
        public string UINameOverride { get; set; }
        public string UIABName { get; set; } = Consts.GetUIABName("ui_message_box", true);
        public string UIName { get; set; } = "MessageBox";
        public bool ApplyTheme { get; set; } = true;
    }
}
