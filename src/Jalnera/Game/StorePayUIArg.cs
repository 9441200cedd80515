/*
 * Describes the pooled arguments for opening the store's ConfirmPayPage UI with the StoreItem
 * being paid for. The UI and asset-bundle names are fixed: their setters discard values. Clean
 * returns the instance to the StorePayUIArg pool.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    public class StorePayUIArg : IUIEventArg, IPoolItem 
    {
        public StoreItem SubmitItem;

        /// <summary>
        /// Assignments are ignored; the getter always yields "ConfirmPayPage".
        /// </summary>
        public string UIName { get => "ConfirmPayPage"; set { } }
        public string UIABName { get => Consts.GetUIABName("ui_store_pay_page", true); set { } }
        public Action<INotice> LoadedCallBack { get; set; } = null;

        public void Clean()
        {
            Pooling<StorePayUIArg>.To(this);
        }

        public void Revert()
        {
        }

        public string UINameOverride { get; set; }
    }
}
