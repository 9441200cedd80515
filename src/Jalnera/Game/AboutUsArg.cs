/*
 * Pooled UI event argument that opens the about-us page. The page name and asset bundle name are
 * fixed, and their setters ignore any value. Create takes an instance from the pool, Clean returns
 * it to the pool, and Revert resets the override and the callback.
 */
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Game
{
    public class AboutUsArg : IUIEventArg, IPoolItem
    {
        public string UINameOverride
        {
            get; set;
        }

        public string UIName
        {
            get
            {
                return "AboutUsPage";
            }
            // The empty setter keeps the fixed page name from being overwritten through the
            // interface.
            set { }
        }

        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_about_us_page");
            }
            set { }
        }
       
       public Action<INotice> LoadedCallBack { get; set; }
        public static AboutUsArg Create()
        {
            return Pooling<AboutUsArg>.From();
        }

        public void Clean()
        {
            Pooling<AboutUsArg>.To(this);
        }

        public void Revert()
        {
            UINameOverride = string.Empty;
            LoadedCallBack = null;
        }
    }
}
