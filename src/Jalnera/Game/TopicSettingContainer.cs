/*
 * Decides whether the topic bar shows on several pages by checking which UI views are open and
 * sending the SetTopicsVisible notice through SetTopic. It also shows or hides the MainestPage
 * navigation windows. Each appoint reads its inputs from MethodParmsExtensions under its own
 * method name and releases them when done. The QR-page-to-login flags are queued by
 * SetTopicInWechatQRPageToLoginPage and handed out by GetTopicInWechatQRPageToLoginPage, which
 * share mWechatQRToLoginPageParam.
 */
using System;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System.Collections.Generic;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 主题条容器，设置主题条引入相关逻辑
    /// </summary>
    public class TopicSettingContainer : ContainerIOC
    {
        #region ContainerIOC
        /// <summary>
        /// Flags for the QR page to login page transition, refilled by each set call and read by
        /// the getter.
        /// </summary>
        private Queue<bool> mWechatQRToLoginPageParam = new Queue<bool>();

        public override void Start()
        {
            base.Start();
            Register<CommonValueNotice<Queue<bool>>,IValueHolder<Queue<bool>>>("GetWechatQRToLoginPageParamNotice",Pooling<CommonValueNotice<Queue<bool>>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, SetTopicInChildPage);
            SetAppoint<INotice>(this, SetTopicInParentUnlockPage);
            SetAppoint<INotice>(this, SetTopicInLearnOverWindow);
            SetAppoint<INotice>(this, SetTopicInWechatQRPageToLoginPage);
            SetAppoint<INotice>(this, HideMainestNavWindows);
            SetAppoint<INotice>(this, ShowMainestNavWindows);
            SetAppoint<IValueHolder<Queue<bool>>>(this, GetTopicInWechatQRPageToLoginPage);
        }
        #endregion

        #region Appoint
        private void SetTopicInChildPage<I>(ref I target) {
            string name = "SetTopicInChildPage";
            var hide = MethodParmsExtensions.GetVar(name, false);
            var uiMgr = UIService<UIManager>.Instance;
            var cashPage = uiMgr.GetView<CashBackPage>();
            var shopPage = uiMgr.GetView<ShopPage>();
            bool cashValid = cashPage !=null && cashPage.IsVisable;
            bool shopValid =  shopPage != null && shopPage.IsOpen;
            // An explicit hide sends false. Otherwise false is sent when the cash-back page is
            // visible or the shop is open, and true when neither is. Example: hide=false with the
            // shop open gives SetTopic(false).
            if (hide)
            {
                SetTopic(false);
            }    
            else
            {
                bool _hide = !cashValid && !shopValid;
                SetTopic(_hide);
            }
            MethodParmsExtensions.ReleaseVars(name);
        }
        private void SetTopicInParentUnlockPage<I>(ref I target)
        {
            string name = "SetTopicInParentUnlockPage";
            var hide = MethodParmsExtensions.GetVar(name, false);
            var setting = MethodParmsExtensions.GetVar<Action>(name, null);
            if (!hide){
                var uiMgr = UIService<UIManager>.Instance;
                var shopPage = uiMgr.GetView<ShopPage>();
                var parentCenter = uiMgr.GetView<ParentCenterPage>();
                var cashBackRulesPage = uiMgr.GetView<CashBackRulesPage>();
                // && binds tighter than ||, so each line adds one "page present and open or
                // visible" test. The setting callback runs only if hide is false and none of the
                // three tests holds.
                var _hide = shopPage != null && shopPage.IsOpen;
                _hide = _hide || parentCenter != null && parentCenter.IsOpen;
                _hide = _hide || cashBackRulesPage != null && cashBackRulesPage.IsVisable;
                if (!_hide && setting != null){
                    setting();
                }
            }
            MethodParmsExtensions.ReleaseVars(name);
        }

        private void SetTopicInLearnOverWindow<I>(ref I target) {
            string name = "SetTopicInLearnOverWindow";
            var uiMgr = UIService<UIManager>.Instance;
            var lessonsPage = uiMgr.GetView<LessonsPage>();
            // An open lessons page gives SetTopic(false); a missing or closed one gives
            // SetTopic(true). The name serves only to release this method's vars.
            bool hide = lessonsPage != null && lessonsPage.IsOpen;
            if (hide)
            {
                SetTopic(false);
            } else {
                SetTopic(true);
            }
            MethodParmsExtensions.ReleaseVars(name);
        }
        private void SetTopicInWechatQRPageToLoginPage<I>(ref I target) {
            string name = "SetTopicInWechatQRPageToLoginPage";
            // The queue is cleared first so it holds only this call's flags; GetVarCount gives how
            // many to read, and they are enqueued in the order GetVar returns them.
            mWechatQRToLoginPageParam?.Clear();
            var count = MethodParmsExtensions.GetVarCount(name);
            for (int i = 0; i < count; ++i)
            {
                var hide = MethodParmsExtensions.GetVar(name, false);
                mWechatQRToLoginPageParam.Enqueue(hide);
            }
            MethodParmsExtensions.ReleaseVars(name);
        }
        private void GetTopicInWechatQRPageToLoginPage<I>(ref I target)
        {
            var valueholder = (target as IValueHolder<Queue<bool>>);
            // The holder gets the field's queue and is written back through target so the caller
            // receives it.
            valueholder.SetValue(mWechatQRToLoginPageParam);
            target = (I)valueholder;
        }
        private void HideMainestNavWindows<I>(ref I target)
        {
            var pagemainest = UIService<UIManager>.Instance.GetView<MainestPage>();
            // ?. skips the call when no MainestPage view is returned.
            pagemainest?.HideMainestNavWindown();
        }
        private void ShowMainestNavWindows<I>(ref I target)
        {
            var pagemainest = UIService<UIManager>.Instance.GetView<MainestPage>();
            pagemainest?.ShowMainestNavWindown();
        }
        #endregion

        #region UI
        private void SetTopic(bool _shouldHide) {
            // Every topic decision ends here: the flag is attached as SetTopicsVisible and sent as
            // a Notice.
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var("SetTopicsVisible", _shouldHide), "Notice");
        }
        #endregion

    }
}
