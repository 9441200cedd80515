/*
 * Handles network loss during study. When a disconnect arrives while the network is down, it
 * registers a GameUpdater callback that polls until the connection is back and all game resources
 * are loaded. While offline it shows one alert at a time; closing the alert retries the repair, or
 * reopens the alert through CallLater if the network is still down. If the disconnect arrives
 * while the network is up, it opens a disconnect message box instead. mIsCheckingLoadingExeption
 * keeps further disconnect notices from starting a second poll.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.UI;
    using Jalnera.Framework.Interfaces;
    using UnityEngine.Events;

    public class NetStatuStudying : NetStateCustomized
    {

        public GameInstanceManager GameInsManager { get { return Singletons<GameInstanceManager>.Instance; } }

        bool mIsNetErrorPrompted = false;
        bool mIsCheckingLoadingExeption = false;


        public void CheckingLoadingExeption()
        {
            // Clearing the prompt flag lets the first poll open a new alert if the device is still
            // offline.
            mIsNetErrorPrompted = false;
            mIsCheckingLoadingExeption = true;
            Singletons<GameUpdater>.Instance.Add(CheckNetDisconnectInterval);
        }

        /// <summary>
        /// Three outcomes: connected and fully loaded ends polling and unregisters; connected but
        /// still loading after an alert calls the base repair; offline with no alert showing opens
        /// one.
        /// </summary>
        void CheckNetDisconnectInterval(int obj)
        {

            NetDistributer distributer = Singletons<NetDistributer>.Instance;
            GameInstanceManager gameInsMgr = GameInsManager;
            if (distributer.IsNetConnected)
            {
                if (gameInsMgr.IsAllResLoaded)
                {
                    mIsNetErrorPrompted = false;
                    mIsCheckingLoadingExeption = false;
                    Singletons<GameUpdater>.Instance.Remove(CheckNetDisconnectInterval);
                }
                else if (mIsNetErrorPrompted)
                {
                    mIsNetErrorPrompted = false;
                    base.TryFixNetError();
                }
            }
            else if (!mIsNetErrorPrompted)
            {
                // The handler sets mIsNetErrorPrompted, so later polls don't open more alerts
                // while this one is up.
                OnShowTipsWhenNetError(0);
            }
        }

        protected override void DisconnectHandler(INetErrorNotice obj)
        {
            // Ignored while a poll is running, so repeated disconnect notices don't register the
            // callback again.
            if (mIsCheckingLoadingExeption)
            {
                return;
            }

            if (Singletons<NetDistributer>.Instance.IsNetConnected)
            {
                ViewLoader.CheckUpdateAndOpenView("ui_message_box", "MessageDisconnectInStuding", OnViewOpen);
            }
            else
            {
                CheckingLoadingExeption();
            }
        }

        void OnShowTipsWhenNetError(int obj)
        {
            mIsNetErrorPrompted = true;
            // The alert's close callback decides whether to retry or to show the alert again.
            UIUtils.OpenAlert("提示", "网络连接出错，请检查当前设备网络连接", ReShowTipsWhenNetError);
        }

        void ReShowTipsWhenNetError(string str)
        {
            if (Singletons<NetDistributer>.Instance.IsNetConnected)
            {
                TryFixNetError();
            }
            else
            {
                // Still offline: reopens the alert on a later call. mIsNetErrorPrompted stays
                // true, so the poll won't open a second one.
                Singletons<GameUpdater>.Instance.CallLater(OnShowTipsWhenNetError);
            }
        }

        /// <summary>
        /// Builds a Var and VarEnd chain with the names SetUIArg and UIArgSender and the value
        /// DisconnectInStudingUIArgSender; the param argument is not read.
        /// </summary>
        void OnViewOpen(INotice param)
        {
            MethodParmsExtensions.VarEnd<IUIEventArg>(
                MethodParmsExtensions.Var<string>("SetUIArg", "DisconnectInStudingUIArgSender"),
                "UIArgSender", null, false);
        }

        /// <summary>
        /// Once all resources are loaded, committing the NetDistributer is used in place of the
        /// base repair.
        /// </summary>
        public override void TryFixNetError()
        {
            if (GameInsManager.IsAllResLoaded)
            {
                Singletons<NetDistributer>.Instance.Commit();
            }
            else
            {
                base.TryFixNetError();
            }
        }
    }
}
