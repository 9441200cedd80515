using System;
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Applications.SDK.StandIns;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 12: a purchase through Purchaser, with the platform SDKs the game gets from SDKManager.</summary>
	public class SdkTests : IObserver, IDisposable
	{
		readonly List<int> mNotices = new List<int>();
		readonly List<string> mLog = new List<string>();

		public SdkTests()
		{
			TestWorld.Restart(new NetIOC(), new VoiceInputContainer());
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			TestWorld.Restore();
		}

		void OnLog(string text, string stack, LogType type) => mLog.Add(text);

		public void Notify(INotice body = null) => mNotices.Add(body.Name);

		[Fact]
		public void PurchaseRecordsTheOrderEventAndStaysUnpaidAfterTheStoreSDKAnswers()
		{
			var proxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(ApplicationProxys.ApplicatoinData);
			proxy.Register(this);
			// ConfirmPayPage: the purchase starts (a desktop has the WeChat channel) with the chosen item
			var purchaser = proxy.Purchaser;
			purchaser.Init();
			var store = new StoreItem { StoreId = 3, Num = 10, ActivityId = 0 };
			purchaser.SetStoreInfo(ref store);
			// the server stand-in's answers as NetPayCommand hands them on: the order, then its pay parameters (unpaid)
			var created = JSONObject.Create("{\"user_order_id\":\"7\"}");
			new NetCreateOrderResulltParser().CheckResult(ref created, true);
			var pay = JSONObject.Create("{\"user_order_id\":\"7\",\"pay_channel\":\"0\",\"pay_status\":0,\"trade_state\":\"NOTPAY\"}");
			new NetPayOrderResultParser().CheckResult(ref pay, true);

			var analytics = (TalkingDataSDKStandIn)Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
			var created_event = Assert.Single(analytics.Events);
			Assert.Equal(AppStatisticsEvents.PurchaseWillReceiveGift, created_event.Id);
			Assert.Equal(new object[] { 3, 0, 10, (int)PayChannel.WechatApp }, created_event.Parameters.Values);
			// WeChat Pay answered (cancelled); only the server's order lookup may report the payment
			Assert.Equal("7", purchaser.OrderId);
			Assert.Contains(mLog, line => line.StartsWith("Payment returned from the SDK: {\"errcode\":-2"));
			Assert.Contains(Consts.PROXY_NOTICE_PAY_ORDER_CHECKED, mNotices);
			Assert.DoesNotContain(Consts.PROXY_NOTICE_PAYED_WECHAT, mNotices);
			Assert.DoesNotContain(Consts.PROXY_NOTICE_PAYED_ALIY, mNotices);
		}
	}
}
