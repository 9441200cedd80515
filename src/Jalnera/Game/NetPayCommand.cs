/*
 * Sends the payment and subscription requests and routes each reply to its result parser. Execute
 * picks the endpoint and fields for one of six sub commands from a NetPayNotice and sends them
 * under that sub code. ParseNetResut passes successful replies to the parser mapper, which is
 * built once on first use, and returns null for failures. The class also receives the profile's
 * login status, which decides whether an order is created for the user ID or for the device UUID.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Applications;
using Jalnera.Framework.ObjectPool;
using UnityEngine;

namespace Jalnera.Game
{
    public class NetPayCommand : NetCommand, INetLoginStatuReceiver
    {
        /// <summary>
        /// 创建托管订单 
        /// </summary>
        public const int SUB_CREATE_ORDER = 0x00;
        /// <summary>
        /// 支付托管订单
        /// </summary>
        public const int SUB_PAY_ORDER = 0x01;
        /// <summary>
        /// 查询托管订单
        /// </summary>
        public const int SUB_LOOKUP_ORDER = 0x02;

        /// <summary>
        /// 参加活动
        /// </summary>
        public const int SUB_ATTEND_ACTIVITY = 0x03;
        /// <summary>
        /// 领取奖励
        /// </summary>
        public const int SUB_RECEIVE_GIFT = 0x04;
        /// <summary>
        /// 是否订阅的玩家
        /// </summary>
        public const int SUB_IS_VIP_PLAYER = 5;

        /// <summary>
        /// Built lazily by InitNetResultParser and holds one parser type per sub command code.
        /// </summary>
        private NetResultParserMapper mResultParserMapper;

        private void InitNetResultParser()
        {
            // The null check limits registration to the first Execute; later calls reuse the same
            // mapper.
            if (mResultParserMapper == null)
            {
                mResultParserMapper = new NetResultParserMapper();
                mResultParserMapper.AddParser<NetCreateOrderResulltParser>(SUB_CREATE_ORDER);
                mResultParserMapper.AddParser<NetAttendActivityResulltParser>(SUB_ATTEND_ACTIVITY);
                mResultParserMapper.AddParser<NetReceivedGiftResultParser>(SUB_RECEIVE_GIFT);
                mResultParserMapper.AddParser<NetPayOrderResultParser>(SUB_PAY_ORDER);
                mResultParserMapper.AddParser<NetIsVIPUserResultParser>(SUB_IS_VIP_PLAYER);
                mResultParserMapper.AddParser<NetLookupOrderResultParser>(SUB_LOOKUP_ORDER);
            }
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            InitNetResultParser();
            NetPayNotice notice = param as NetPayNotice;
            PlayerLocalData localData = Singletons<PlayerLocalData>.Instance;
            ProfileProxy profileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(ApplicationProxys.Profile);
            //给profileproxy挂载登陆状态监听器,适用于非联网自动登陆的状态
            profileProxy.AddLoginStatuReceiver(this); 

            mCurrentSub = param.SubCommand;
            switch (mCurrentSub)
            {
                case SUB_CREATE_ORDER:
                    mNetCommandSender.Action = "v1/Subscribe/createOrder";
                    // Backslashes are removed from the items string, so [{\"id\":1}] is sent as
                    // [{"id":1}].
                    mNetCommandSender.AddFieldPOST("items", notice.Items.Replace("\\",""));
                    string userID = localData.PlayerInfo.user_id;
                    // user_id is sent only when the local player has one and the login status is
                    // true. Otherwise the device UUID identifies the buyer.
                    if (!string.IsNullOrEmpty(userID) && LoginedStatuReceiver)
                        mNetCommandSender.AddFieldPOST("user_id", userID);
                    else
                        mNetCommandSender.AddFieldPOST("device_uuid", Singletons<Services>.Instance.DiviceUUID);
                    break;

                case SUB_PAY_ORDER:
                    mNetCommandSender.Action = "v1/Subscribe/payOrder";
                    // The notice's UserId carries the order ID here.
                    mNetCommandSender.AddFieldPOST("user_order_id", notice.UserId);
                    mNetCommandSender.AddFieldPOST("pay_channel", notice.Channel);

                    // Channel must be an integer string, because int.Parse throws on anything
                    // else. Only the iOS channel adds the transaction ID as the receipt.
                    int channel = int.Parse(notice.Channel);
                    if(channel == (int)EPurchaseOrderType.IOS)
                    {
                        mNetCommandSender.AddFieldPOST("receipt", notice.TransactionId);
                    }

                    break;

                case SUB_LOOKUP_ORDER:
                    mNetCommandSender.Action = "v1/Subscribe/getOrderQuery";
                    // The order is looked up by serial_no, which is also taken from the notice's
                    // UserId.
                    mNetCommandSender.AddFieldPOST("serial_no", notice.UserId);
                    mNetCommandSender.AddFieldPOST("pay_channel", notice.Channel);
                    break;

                case SUB_ATTEND_ACTIVITY:
                    mNetCommandSender.Action = "v1/Subscribe/createActivity";

                    mNetCommandSender.AddFieldPOST("user_id", profileProxy.UserId);
                    // Activity requests use the profile's user ID and the store order ID, not the
                    // local player data.
                    mNetCommandSender.AddFieldPOST("user_order_id", notice.StoreOrderId);
                    mNetCommandSender.AddFieldPOST("activity_type", notice.ActivityId);

                    break;

                case SUB_RECEIVE_GIFT:
                    mNetCommandSender.Action = "v1/Subscribe/getGoodsGift";
                    mNetCommandSender.AddFieldPOST("user_order_id", notice.StoreOrderId);
                    break;

                case SUB_IS_VIP_PLAYER:
                    mNetCommandSender.Action = "v1/UserOrder/getIsPayer";
                    // The only GET field in this switch; the other sub commands post form fields.
                    mNetCommandSender.AddFieldGET("user_id", profileProxy.UserId);
                    break;

            }
            mNetCommandSender.CheckAndSendRequest(mCurrentSub, null);
        }

        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            PayDataInfo result = null;
            if (isOk)
            {
                // Failed replies skip every parser and return null. A parser result that is not a
                // PayDataInfo also becomes null.
                result = mResultParserMapper.CheckNetResult(mNetCommandSender, ref res, isOk) as PayDataInfo;
            }
            return result;
        }

        #region service property
        public override int Name
        {
            get
            {
                return AppNetCommandNames.NetPay;
            }
        }
        protected override int ResultName
        {
            get
            {
                return AppNetCommandNames.NetPayResult;
            }
        }
        #endregion


        #region INetLogin statu receiver
        /// <summary>
        /// Login status as an INetLoginStatuReceiver. SUB_CREATE_ORDER reads it to choose between
        /// user_id and device_uuid.
        /// </summary>
        public bool LoginedStatuReceiver
        {
            get; set;
        }
        #endregion
    }
}
