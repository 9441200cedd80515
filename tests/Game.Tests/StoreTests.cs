using System.Collections.Generic;
using Host;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The store's cash back and the activities, from the start as a child's and a parent's taps reach them (the host's
	/// steps), against the game-server stand-in serving the host's data folder; logged in with the code that the server
	/// prints.</summary>
	public class StoreTests : HostTests, IObserver
	{
		readonly List<int> m_Notices = new List<int>();

		static ProfileProxy Profile => ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);

		/// <summary>What the modules' data tells its observers (the activity buttons' open and close notices among them).</summary>
		public void Notify(INotice body) => m_Notices.Add(body?.Name ?? 0);

		/// <summary>An answer of the server to the game's account (asked with the game's token).</summary>
		JToken Server(string action) => ServerResult($"{action}?user_id={Profile.UserId}&child_id={Profile.ChildID}");

		/// <summary>The store's banner opens the cash-back rules page; its buy button asks the parental gate, and past it the pay
		/// page offers the store's cash-back product (activity 7, which the store list leaves out); confirmed, the order is made
		/// for that product and taken into its activity, WeChat pays nothing and the page closes: the order stays unpaid, no hour
		/// is added, on the server or in the game.</summary>
		[Fact]
		public void BannerLeadsThroughTheRulesAndTheGateToACashBackOrderLeftUnpaid()
		{
			Start("start", "account", "login", "store", "gate", "banner", "rulesbuy", "gate");
			ConfirmPayPage pay = null;
			Assert.True(StandInHost.RunUntil(() => (pay = UIService<UIManager>.Instance.GetView<ConfirmPayPage>("ConfirmPayPage", false)) != null && pay.IsVisable, 10));
			Assert.Equal(("购买30课时", "¥399"), (((Text)Get(pay, "m_Title")).text, ((Text)Get(pay, "m_NowPrice")).text));

			Assert.True(Steps.Run("pay", 30));
			Purchaser order = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(Consts.PROXY_APP).Purchaser;
			Assert.Equal(7, order.ActivityID);
			Assert.NotEqual("", order.OrderId);
			Assert.False((bool)Server("v1/UserOrder/getIsPayer"));
			Assert.Equal(0, (int)Server("v1/common/getUserInfo")["course_total"]);
			Assert.Equal(0, Profile.UserOverview.course_total);
		}

		/// <summary>A guest's swipe to the left across the store's banner, at an ordinary speed (150 units over ten frames),
		/// moves it on to the next banner.</summary>
		[Fact]
		public void BannerSwipedToTheLeftMovesOnToTheNextBanner()
		{
			Start("start", "skip", "store");
			var banners = (CarouselComponent)Get(UIService<UIManager>.Instance.GetView<ShopPage>("ShopPage", false), "m_AdvertisePlay");
			Assert.True(StandInHost.RunUntil(() => (Get(banners, "m_CarouselItemCollections") as List<CarouselItem>)?.Count > 1, 10));
			var area = (RectTransform)Get(banners, "mTouchArea");
			area.sizeDelta = new Vector2(400, 100); // as wide as the prefab's banner
			banners.m_TweenCurve = new AnimationCurve(new Keyframe(0, 1, 0, 0)); // the prefab's snap curve
			var shown = new List<int>();
			banners.OnIndexChange += shown.Add;
			StandInHost.Drag(area.gameObject, new Vector2(-150, 0), 10);
			Assert.True(StandInHost.RunUntil(() => shown.Count > 0, 10));
			Assert.Equal(1, shown[0]);
		}

		/// <summary>The activities of the data's ActivityList reach the game at the login: it takes part in the one it creates (7),
		/// as the server then tells, and the activity buttons are told of them (70's, not taken part in: closed). Once a lesson
		/// is learnt, the guide that follows its report ends in the new-user offer, whose count-down (7's button) opens with the
		/// days left of the activity as the server gave them; the offer leads to the store. Destroyed, the count-down leaves the
		/// modules' data.</summary>
		[Fact]
		public void ActivityIsTakenPartInAndReachesItsButtonOnTheNewUserOffer()
		{
			Start("start");
			ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).Register(this);
			foreach (string step in new[] { "account", "login" }) Assert.True(Steps.Run(step, StepSeconds), step);
			Assert.True(StandInHost.RunUntil(() => m_Notices.Contains(Consts.PROXY_NOTICE_CLOSE_ACTIVITY_BTNS * 10000 + 70), 10));
			Assert.True(StandInHost.RunUntil(() => (int)Server("v1/Useractivity/getList")["7"]["status"] == 1, 10));
			Assert.Equal(0, (int)Server("v1/Useractivity/getList")["70"]["status"]);

			foreach (string step in new[] { "evacard", "answer", "result", "lesson" }) Assert.True(Steps.Run(step, StepSeconds), step);
			StandInHost.RealTime = false; // the lesson's videos and games pass in game time
			Assert.True(Steps.Run("play", 300));
			StandInHost.RealTime = true;
			Assert.True(Steps.Run("report", StepSeconds));
			Assert.True(Steps.Run("guide", StepSeconds));
			NewUserDiscountsPage offer = null;
			Assert.True(StandInHost.RunUntil(() => (offer = UIService<UIManager>.Instance.GetView<NewUserDiscountsPage>("NewUserDiscountsPage", false)) != null && offer.IsVisable, 10));
			var countDown = offer.GetComponentInChildren<SpecialCountDown>(true);
			Assert.True(StandInHost.RunUntil(() => countDown.gameObject.activeInHierarchy && ((Text)Get(countDown, "m_SurplusTimeText")).text == "剩余6天", 10));
			Assert.Contains(Consts.PROXY_NOTICE_OPEN_ACTIVITY_BTNS * 10000 + 7, m_Notices);
			Assert.True(Steps.Run("offer", StepSeconds));

			// the offer page destroyed: its count-down is no longer told of the activities
			UIService<UIManager>.Instance.DestroyView<IView>("NewUserDiscountsPage", true);
			IObserver gone = countDown;
			Assert.False(ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).HasObserver(ref gone));
		}
	}
}
