/*
 * Pooled UI argument that names the redeem code widget and its asset bundle. Both name setters
 * discard what they are given. Create takes an instance from the pool and Clean returns it, so a
 * caller must not use the instance after Clean. Revert resets nothing.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public class RedeemCodeWidgetArg : IUIEventArg, IPoolItem
    {
        public string UIName { get => "RedeemCodeWidget"; set {} }

        public string UIABName { get=> "ui_redeemcode_widget".GetUIABName();set {} }
        public Action<INotice> LoadedCallBack { get; set; }
        public string UINameOverride { get; set; }

        public static RedeemCodeWidgetArg Create()
        {
            return Pooling<RedeemCodeWidgetArg>.From();
        }

        public void Clean()
        {
            Pooling<RedeemCodeWidgetArg>.To(this);
        }

        public void Revert()
        {

        }
    }
}
