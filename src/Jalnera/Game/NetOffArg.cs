/*
 * Pooled argument holding a text and confirm, cancel and hide callbacks for a window whose bundle
 * name is built from "ui_net_off_page". CreateMessage takes an instance from Pooling and fills it,
 * Clean hands it back to Pooling, and Revert clears every field.
 */
using System;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// Obsolete
    /// </summary>
    public class NetOffArg : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityEngine.Events.UnityAction onCancel;
        public UnityEngine.Events.UnityAction onConfirm;
        public UnityEngine.Events.UnityAction onBoxInvisable;
        public string mContent;

        /// <summary>
        /// Always reads as empty, and the setter discards the value.
        /// </summary>
        public string UIName { get => string.Empty; set => _ = value; }
        /// <summary>
        /// Computed on each read from Consts.GetUIABName; the setter discards the value.
        /// </summary>
        public string UIABName { get => Consts.GetUIABName("ui_net_off_page", true); set => _ = value; }
        public Action<INotice> LoadedCallBack { get; set; }

        public static NetOffArg CreateMessage(string content, UnityAction confirmAction = null, UnityAction cancelAction = null)
        {
            // onBoxInvisable is not set here; the caller assigns it on the returned instance.
            NetOffArg e = Pooling<NetOffArg>.From(null);
            e.mContent = content;
            e.onConfirm = confirmAction;
            e.onCancel = cancelAction;
            return e;
        }

        public void Revert()
        {
            onCancel = null;
            onConfirm = null;
            onBoxInvisable = null;
            mContent = string.Empty;
        }

        public void Clean()
        {
            Pooling<NetOffArg>.To(this, null);
        }
    }
}
