/*
 * Shows a purchase confirmation panel and turns pay notices into UI results. Init registers the
 * page with the app proxy, keeps the proxy's Purchaser, and shows only the pay toggles the
 * Purchaser reports as valid. OnOpen reads the StoreItem from a StorePayUIArg, hands it to the
 * Purchaser, fills the price texts and slides the buy info panel up. OnConfirm sends a one-item
 * order through a pooled pay notice. Replies reach Notify, which routes them by notice name to
 * handlers that show a tip, add to the cached course total, or close the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Jalnera.Game;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using Jalnera.Applications;
using Jalnera.Applications.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 购买二次确认购买面板
    /// 1、自动弹性动画弹出
    /// </summary>
    public class ConfirmPayPage : UIPage, IObserver
    {
        /// <summary>
        /// OnOpen overwrites this with the submitted item's StoreId each time, so the default of 1
        /// holds only until the first open.
        /// </summary>
        public int StoreID { get; set; } = 1;   //默认值，1

        /// <summary>
        /// OnConfirm sends this as the order item's type; nothing on this page changes it.
        /// </summary>
        public int ActiveType { get; set; } = 1;

        [SerializeField]
        private bool m_IsDebugPayment;
        [SerializeField]
        private Toggle m_WechatPayButton;
        [SerializeField]
        private Toggle m_AliPayButton;
        [SerializeField]
        private Toggle m_ApplePay;
        [SerializeField]
        private Button m_ConfirmButton;

        [SerializeField]
        private Text m_Title;
        [SerializeField]
        private Text m_NowPrice;
        [SerializeField]
        private Text m_OriginalPrice;
        [SerializeField]
        private Text m_SummitPrice;
        [SerializeField]
        private Text m_Describe;
        [SerializeField]
        private RectTransform m_BuyInfo;
        [SerializeField]
        private GameObject m_PayInfoObj;
        /// <summary>
        /// Set in Init; OnOpen, the toggles and the pay callbacks all use it, so they depend on
        /// Init having run first.
        /// </summary>
        Purchaser mPurchaser;
        /// <summary>
        /// Guards UpdateOverviewsForCourse so a purchase adds to the course total at most once per
        /// open; OnOpen resets it.
        /// </summary>
        bool mIsOverviewsUpdated;

        protected override void Init()
        {
            base.Init();
            var pr = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(Consts.PROXY_APP);
            // Registers this page as an observer with the app proxy; incoming notices are handled
            // in Notify.
            pr.Register(this);

            mPurchaser = pr.Purchaser;
            mPurchaser.Init();

            // Listeners are only added to toggles that are shown. Apple Pay gets no listener, so
            // selecting it never calls SetOrderType.
            if (mPurchaser.IsWechatPayValid())
            {
                m_WechatPayButton.gameObject.SetActive(true);
                m_WechatPayButton.onValueChanged.AddListener(OnWechatPay);
            }
            else
            {
                m_WechatPayButton.gameObject.SetActive(false);
            }

            if (mPurchaser.IsAliyPayValid())
            {
                m_AliPayButton.gameObject.SetActive(true);
                m_AliPayButton.onValueChanged.AddListener(OnAliPay);
            }
            else
            {
                m_AliPayButton.gameObject.SetActive(false);
            }

            if (mPurchaser.IsApplePayValid())
            {
                m_ApplePay.gameObject.SetActive(true);
            }
            else
            {
                m_ApplePay.gameObject.SetActive(false);
            }
            // The pay info object is only ever hidden here; nothing on this page shows it again.
            if (!mPurchaser.IsVisiblePayInfo())
            {
                m_PayInfoObj.SetActive(false);
            }
            m_ConfirmButton.onClick.AddListener(OnConfirm);
        }

        protected override void Purge()
        {
            base.Purge();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);       
            // Reset on each open so a payment made after reopening can add its course count again.
            mIsOverviewsUpdated = false;
            var argstore = arg as StorePayUIArg;
            var store = argstore.SubmitItem;
            // An item with ActivityId 7 always hides Apple Pay. Any other item shows it again when
            // the Purchaser reports it valid, which undoes a hide left over from an earlier open.
            if (store.ActivityId == 7)
            {
                m_ApplePay.gameObject.SetActive(false);
            }
            else if (mPurchaser.IsApplePayValid())
            {
                m_ApplePay.gameObject.SetActive(true);
            }
            StoreID = store.StoreId;
            // Passed by ref so the Purchaser holds the submitted item for the order and callbacks
            // that follow.
            mPurchaser.SetStoreInfo(ref store);
            InitOrderInfo(argstore.SubmitItem);
            // Moves the panel's anchored Y to 0 over 0.28 s with linear easing. OnClose snaps it
            // back to -504, so every open slides in from the same place.
            TweenUtils.AnchoredYTo(m_BuyInfo, 0.0f, 0.28f, EaseType.Linear);
            // Returns the arg only after its SubmitItem has been read; the arg is not touched
            // after this line.
            argstore?.Clean();
            // OnConfirm disables the button once an order is sent; reopening the page enables it
            // again.
            m_ConfirmButton.interactable = true;
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // If the lessons page is open, let it slide again.
            var view = UIService<UIManager>.Instance.GetView<LessonsPage>();
            if (view != null)
            {
                view.AllowSlider();
            }
            m_BuyInfo.anchoredPosition = new Vector2(0, -504);
        }


        private void InitOrderInfo(StoreItem arg)
        {
            m_Title.text = string.Format("购买{0}课时", arg.Num);
            m_NowPrice.text = string.Format("¥{0}", arg.OriginalPrice);
            m_OriginalPrice.text = string.Format("原价：{0}", arg.Price);
            m_SummitPrice.text = string.Format("¥{0}", arg.OriginalPrice);
            m_Describe.text = arg.StoreDescr;
        }

        /// <summary>
        /// Only selection events act. Deselecting leaves the last channel in place.
        /// </summary>
        private void OnWechatPay(bool isselect)
        {
            if (isselect)
                mPurchaser.SetOrderType(PayChannel.WechatApp);
        }

        private void OnAliPay(bool isselect)
        {
            if (isselect)
                mPurchaser.SetOrderType(PayChannel.AliyApp);
        }

        private void OnConfirm()
        {
            // Borrows a pooled notice, sends an order for one unit of StoreID with ActiveType, and
            // returns the notice to the pool. The channel passed here is PayChannel.WechatApp.
            var pool = Pooling<NetPayNotice>.From();
            pool.CreateOrder(new ItemsOrderInfo[] { new ItemsOrderInfo() { store_id = StoreID, num = 1, type = ActiveType } },
                 PayChannel.WechatApp);
            Pooling<NetPayNotice>.To(pool);
            m_ConfirmButton.interactable = false;
        }

        /// <summary>
        /// On network success the page closes. Otherwise it shows the server's ret_msg when the
        /// result parses, or a fixed tip when it doesn't, and the page stays open.
        /// </summary>
        private void OnPayOrderCallback(ref INotice param)
        {
            var re = param as NetResultNotice;
            if (re.IsNetSuccess)
            {
                Close();
                return;
            }

            var orderdata = re.GetNetResult<PayDataInfo>();
            if (orderdata != null)
            {
                UIUtils.ShowTip(orderdata.ret_msg, 1.0f);
            }
            else
            {
                UIUtils.ShowTip("支付订单异常", 1.0f);
            }
        }

        private void UpdateOverviewsForCourse()
        {
            if (mIsOverviewsUpdated)
            {
                return;
            }
            mIsOverviewsUpdated = true;
            var overview = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UserOverview;
            // Adds the Purchaser's Num to the locally cached total first, then UpdateData is
            // called with the proxy and the overview notice id.
            overview.course_total += mPurchaser.Num;
            var px = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            overview.UpdateData(ref px, Consts.PROXY_NOTICE_GET_OVERVIEW_FROM_SERVER);
        }

        private void OnWechatCompletionCallback(string result)
        {
            var obj = JSONObject.Create(result);
            var code = obj.GetStringValue("errcode");
            // "0" adds the course count and closes. "-1" and "-2" close without adding. Any other
            // code leaves the page open.
            switch (code)
            {
                case "-1":
                case "-2":
                    Close();
                    break;
                case "0":
                    UpdateOverviewsForCourse();
                    Close();
                    break;
            }

        }

        private void OnAlipayCompletionCallback(string result)
        {
            var obj = JSONObject.Create(result);
            var code = obj.GetStringValue("resultStatus");
            // "9000" adds the course count but leaves the page open; every other status closes it.
            switch (code)
            {
                case "9000":
                    UpdateOverviewsForCourse();
                    break;
                default:
                    Close();
                    break;
            }
        }

        public void Notify(INotice body = null)
        {
            // A null body maps to Int32.MaxValue, which matches no case, so a null notice does
            // nothing.
            int name = body == null ? Int32.MaxValue : body.Name;
            switch (name)
            {
                case Consts.PROXY_NOTICE_PAY_ORDER_CHECKED:
                    OnPayOrderCallback(ref body);
                    break;
                case Consts.PROXY_NOTICE_PAYED_WECHAT:
                    // The WeChat and Alipay notices carry their result string through
                    // IValueHolder<string>.
                    var wx = body as IValueHolder<string>;
                    OnWechatCompletionCallback(wx.GetValue());
                    break;
                case Consts.PROXY_NOTICE_PAYED_ALIY:
                    var ali = body as IValueHolder<string>;
                    OnAlipayCompletionCallback(ali.GetValue()); break;
            }
        }
    }
}
