/*
 * Pooled open-request argument for the customer service page. Create takes an instance from the
 * pool and Clean returns it. The page and bundle names are fixed, and their setters ignore
 * assignments.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class CustomerServicePageArg : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public string UIName { get => "CustomerServicePage"; set { } }
        public string UIABName { get => Consts.GetUIABName("ui_customer_service_page", true); set { } }

        public Action<INotice> LoadedCallBack { get; set; }

        public static IUIEventArg Create()
        {

            return Framework.ObjectPool.Pooling<CustomerServicePageArg>.From(null);

        }

        public void Clean()
        {
            Framework.ObjectPool.Pooling<CustomerServicePageArg>.To(this, null);
        }

        public void Revert()
        {

        }
    }
}
