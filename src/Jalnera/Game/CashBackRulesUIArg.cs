/*
 * Pooled open-argument for the cash-back rules page. The page and bundle names are fixed, and
 * their setters ignore assignments. Clean returns the instance to the pool, and Revert clears the
 * loaded callback before reuse.
 */
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using System;
using Jalnera.Applications;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class CashBackRulesUIArg : IUIEventArg, IPoolItem
    {
        public string UIName
        {
            get
            {
                return "CashBackRulesPage";
            }
            set { }
        }
        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_cash_back_rules_page");
            }
            set { }
        }
        public Action<INotice> LoadedCallBack
        { get; set; }

        public void Clean()
        {
            Pooling<CashBackRulesUIArg>.To(this);
        }

        public void Revert()
        {
            LoadedCallBack = null;
        }
        public string UINameOverride { get; set; }
    }
}
