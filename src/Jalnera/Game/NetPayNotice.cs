/*
 * Builds payment requests. Each public method fills the fields its request needs, then calls Call
 * with CONTROLLER_NET, COMMAND_NET_PAY and a NetPayCommand sub-command: create order, pay order,
 * look up order, attend activity or receive gift. Nothing here clears the fields, so a value set
 * by one method stays on the instance until another method overwrites it.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using System;

    public class NetPayNotice : Notice
    {
        public string Channel;
        public string Items;
        public string UserId;
        public string ActivityId;
        public string StoreOrderId;
        public string TransactionId;

        public void CreateOrder(ItemsOrderInfo[] items, PayChannel channel = PayChannel.WechatApp)
        {
            // Builds a JSON array with one object per item, in input order, each holding store_id,
            // num and type. An empty items array gives an empty JSON array.
            JSONObject itemsJson = new JSONObject(JSONObject.Type.ARRAY);
            for (int count = 0; count < items.Length; count++)
            {
                JSONObject itemJson = JSONObject.Create();
                itemJson.AddField("store_id", items[count].store_id);
                itemJson.AddField("num", items[count].num);
                itemJson.AddField("type", items[count].type);
                itemsJson.Add(itemJson);
            }
            Items = itemsJson.ToString();
            // The channel is sent as its enum number written as text, not as its name.
            Channel = ((int)channel).ToString();
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_CREATE_ORDER);
        }
        
        public void PayStoreOrder(string userId, PayChannel channel = PayChannel.WechatApp, string transactionid = "")
        {
            UserId = userId;
            Channel = ((int)channel).ToString();
            // TransactionId is replaced only for PayChannel.ApplePay. For other channels it keeps
            // whatever an earlier call left.
            if (channel == PayChannel.ApplePay)
            {
                TransactionId = transactionid;
            }
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_PAY_ORDER);
        }

        /// <summary>
        /// Sets the order and activity ids; Items, UserId and Channel keep their previous values.
        /// </summary>
        public void AttendActivity(string orderId, string activityId)
        {
            StoreOrderId = orderId;
            ActivityId = activityId;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_ATTEND_ACTIVITY);
        }

        public void ReceiveActivity(string orderId)
        {
            StoreOrderId = orderId;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_RECEIVE_GIFT);
        }

        /// <summary>
        /// Same fields as PayStoreOrder apart from TransactionId, sent with the lookup sub-command.
        /// </summary>
        public void LookupStoreOrder(string userId, PayChannel channel = PayChannel.WechatApp)
        {
            UserId = userId;
            Channel = ((int)channel).ToString();
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_NET_PAY, NetPayCommand.SUB_LOOKUP_ORDER);
        }
    }
}
