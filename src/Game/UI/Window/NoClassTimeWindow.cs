/*
 * Shows a window offering a free class or a class purchase. OnOpen copies three callbacks from a
 * NoClassTimeWindowParam. The button handlers run those callbacks, and every OnClose also runs the
 * close-page callback. Purge removes button listeners and drops the callbacks. CloseHandler
 * refuses to close while a SharesWidget view exists.
 */
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Window
{
    public class NoClassTimeWindow : UIWindow
    {
        #region UI变量
        [SerializeField] Button freeClassBtn;
        [SerializeField] Button buyClassBtnIOS;
        [SerializeField] Button buyClassBtn;
        #endregion

        UnityEngine.Events.UnityAction _mFreeClass;
        UnityEngine.Events.UnityAction _mBuyClass;
        UnityEngine.Events.UnityAction _mOnClosePage;




        protected override void Init()
        {
            base.Init();

            freeClassBtn.onClick.AddListener(FreeClass);
            buyClassBtn.onClick.AddListener(BuyClass);
        }


        /// <summary>
        /// Closing first means the close-page callback runs before the buy callback.
        /// </summary>
        void BuyClass()
        {
            OnClose();
            _mBuyClass?.Invoke();
        }
        void FreeClass()
        {
            // A user who is not logged in gets the window closed before the free-class callback. A
            // logged-in user keeps it open while the callback runs.
            if (!PlayerLocalData.Instance.IsLogined)
            {
                OnClose();
            }
            _mFreeClass?.Invoke();
        }

        protected override void Purge()
        {
            base.Purge();

            freeClassBtn.onClick.RemoveAllListeners();
            buyClassBtn.onClick.RemoveAllListeners();

            if (buyClassBtnIOS != null)
            {
                buyClassBtnIOS.onClick.RemoveAllListeners();
            }

            _mFreeClass = null;
            _mBuyClass = null;
            _mOnClosePage = null;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            _mOnClosePage?.Invoke();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Any other arg type, or null, leaves the callbacks from an earlier open in place, or
            // null after Purge.
            if (arg is NoClassTimeWindowParam p)
            {
                _mFreeClass = p.FreeClassFunc;
                _mBuyClass = p.BuyClassFunc;
                _mOnClosePage = p.OnClosePageFunc;
            }
        }


        public void CloseHandler()
        {
            /// unity分享界面打开时，shareWidget的子预制体界面还没加载出来，在这里添加判断
            if (UIService<UIManager>.Instance.GetView<SharesWidget>() != null)
            {
                Singletons<Tester>.Instance.Log(-1, "NoClassWindow Can't be close because sharePage is open ");
                return;
            }
            else
            {
                Close();
            }
        }
    }
}
