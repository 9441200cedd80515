using System;
using System.IO;
using System.Linq;
using Host;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The parents' jobs, started as the host starts the game, reached by the host's steps: the parental gate in
	/// front of the store, a store order, the parents' centre's items, sign-in, the play time running out.</summary>
	public class ParentsTests : HostTests
	{
		static T View<T>(string name) where T : IView => UIService<UIManager>.Instance.GetView<T>(name, false);

		/// <summary>The store asks the parental gate first: its products stay hidden behind it; a wrong answer keeps the gate
		/// asking, the right one lets the store show the products of its table that a store list holds, on their cards: two big
		/// ones with their prices, a small one with its lessons and the lessons given; leaving the gate without the answer
		/// closes the store.</summary>
		[Fact]
		public void GateRefusesWrongAnswerAndLetsTheRightOneThroughToTheStore()
		{
			Start("start", "skip", "store");
			var shop = View<ShopPage>("ShopPage");
			var gate = View<ParentUnlockPage>("ParentUnlockPage");
			Assert.True(StandInHost.RunUntil(() => gate.IsVisable, 10));
			GameObject content = shop.transform.GetChild(0).gameObject;

			Assert.True(Steps.Run("wrong", 10));
			Assert.True(gate.IsVisable);
			Assert.False(content.activeSelf);

			Assert.True(Steps.Run("gate", 10));
			Assert.True(content.activeSelf);
			Assert.True(StandInHost.RunUntil(() => content.GetComponentsInChildren<ShopItemBase>().Length == 3, 10));
			Assert.Equal(new[] { "149", "399" }, content.GetComponentsInChildren<ShopItem_1>().Select(i => i.Price));
			Assert.Equal(new[] { "<size=45>20</size>\n课时", "<size=45>5</size>\n课时" },
				((Text[])Get(content.GetComponentInChildren<ShopItem_3>(), "m_LessonContents")).Select(t => t.text));

			shop.Close();
			StandInHost.Frame();
			Assert.True(Steps.Run("store", 30));
			Assert.True(StandInHost.RunUntil(() => gate.IsVisable, 10));
			StandInHost.Tap(((Button)Get(gate, "m_btnGoBack")).gameObject);
			Assert.True(StandInHost.RunUntil(() => !shop.IsOpen, 10));
			Assert.False(gate.IsVisable);
		}

		/// <summary>A logged-in child's parent buys the store's first product past the gate: the pay page's confirm makes the
		/// order on the server and has it paid by WeChat, which pays nothing; the server's lookup of the order tells it unpaid,
		/// the pay page closes, and no hour is added, in the game or on the server.</summary>
		[Fact]
		public void StoreOrderIsMadeAndLeftUnpaid()
		{
			Start("start", "account", "login", "store", "gate", "buy", "pay");
			string order = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(ApplicationProxys.ApplicatoinData).Purchaser.OrderId;
			Assert.Equal("NOTPAY", (string)ServerResult($"v1/Subscribe/getOrderQuery?serial_no={order}")["trade_state"]);
			Assert.Equal(0, ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).UserOverview.course_total);
			Assert.Equal(0, (int)ServerResult("v1/common/getUserInfo?")["course_total"]);
		}

		/// <summary>Past the gate, the centre's setting panel shows the blocks and items of its config (en_setting), and each item
		/// opens its page, as the centre's (the store and sign-in from the parents' setting: the store asks the gate
		/// again, sign-in shows the record); the game-time page lists the config's times; the redeem widget, closed, gives back
		/// the mask that it darkened.</summary>
		[Fact]
		public void CentreShowsItsConfigAndItsItemsOpenTheirPages()
		{
			Start("start", "skip", "parents", "gate");
			var setting = View<ParentCenterPage>("ParentCenterPage").GetComponentInChildren<ParentSetting>();
			Assert.Equal(new[] { "宝贝", "设置", "关于" }, new[] { "child", "setting", "about" }.Select(k => setting.GetBlock(k).BlockName));
			Assert.Equal("游戏时间", setting.GetItem("setting", "game_time").ItemName);
			string[] keys = { "child_info", "growth_record", "study_report", "sign_in", "shop", "redeem_code", "game_time", "language", "about_us", "feedback", "customer_service" };
			Assert.Equal(keys, setting.GetComponentsInChildren<IItemEntry>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.ItemKeyName));

			foreach (string key in keys)
			{
				Assert.True(Steps.Run(key, 30), key);
				IView page = UnityEngine.Object.FindObjectsOfType<IView>().Last(v => v.IsVisable && !(v is ParentUnlockPage) && !(v is NormalLoadingWidget));
				if (key == "game_time")
					Assert.Equal(new[] { "15", "1", "30", "60" }, page.GetComponentInChildren<Dropdown>().options.Select(o => o.text));
				if (key == "sign_in")
					Assert.True(StandInHost.RunUntil(() => !(bool)Get(page, "mIsAuto"), 10)); // the record is in
				if (key == "shop")
					View<ParentUnlockPage>("ParentUnlockPage").Close();
				page.Close();
				StandInHost.Frame();
			}

			// the redeem widget darkens the mask behind it and, closed, gives it back as it was
			StandInHost.RunSeconds(1); // the mask's fades done
			float mask = Singletons<UIRootBusiness>.Instance.Target.Mask.MaskAlpha;
			Assert.True(Steps.Run("redeem_code", 30));
			View<IView>("RedeemCodeWidget").Close();
			Assert.Equal(mask, Singletons<UIRootBusiness>.Instance.Target.Mask.MaskAlpha);
		}

		/// <summary>Sign-in, once a day: the user overview's sign-in entrance shows the growth card (day 1, nothing learned
		/// yet); its day's sign-in entrance opens the sign-in page, which signs the child in, with the day's configured stars
		/// as its reward, and shows day 1's share card; tapped again the same day, the server refuses (5003) and the page
		/// loads the record instead: one day signed, with its reward.</summary>
		[Fact]
		public void SignInWorksOnceADayAndRefusesTheSecond()
		{
			Start("start", "skip", "signin");
			var growth = View<GrowthRecordPage>(Consts.UI_PAGE_SIGN_IN);
			Assert.Equal("1", ((Text)Get(growth, "m_LearningDays")).text);
			growth.Close();
			for (int i = 0; i < 2; i++)
			{
				Assert.True(Steps.Run("dailysignin", 10));
				SignInPage page = View<SignInPage>("SignInPage");
				var share = (ShareLearning)Get(page, "m_Share");
				if (i == 0)
				{
					Assert.Equal("已坚持\n1天", ((Text)Get(share, "m_SignCount")).text);
					Assert.True(share.IsVisable);
					Assert.Null(Get(page, "mRecords"));
				}
				else
				{
					var records = (SignItem[])Get(page, "mRecords");
					Assert.Single(records);
					Assert.Equal("1", records[0].Reward.Star); // day 1's stars in signin_details
					var line = (SignLine)Get(page, "m_Signline");
					Assert.Equal(1, line.SignInTotalDays);
					var points = (SignPoint[])Get(line, "mSignPoints");
					Assert.True(points[points.Length / 2].IsSigned); // the middle point is day 1's
				}
				StandInHost.Tap(((Button)Get(page, "m_btnGoBack")).gameObject); // its back button
				Assert.True(StandInHost.RunUntil(() => !page.IsVisable, 10));
			}
		}

		/// <summary>The lock page (the lock screen bundle's prefab, in front of the camera), once it is shown.</summary>
		static Transform LockPage() => Camera.main.transform.Find("lockscreen(Clone)");

		/// <summary>The game-time page confirmed with the time that it shows first (its list's first entry, 15 minutes) sets
		/// that time.</summary>
		[Fact]
		public void GameTimeShownFirstIsTheOneSet()
		{
			Start("start", "skip", "parents", "gate", "game_time");
			LockGame lockGame = UnityEngine.Object.FindObjectsOfType<LockGame>()[0];
			StandInHost.Tap(((Button)Get(View<ExtendGameTime>("ExtendGameTime"), "m_SetGameTIme")).gameObject);
			Assert.True(StandInHost.RunUntil(() => lockGame.time == 15 * 60, 10));
		}

		/// <summary>Play time, the server's: a child logging in from the evaluating pop-up gets its time from the server once
		/// logged in (a day, not the lock game's own 5 s); its parent sets it to one minute on the centre's game-time page (the
		/// server's time read back); a game played (the evaluation from the main page's card) counts it down, and only once it is
		/// used up the lock page is shown, the time left (0) sent to the server and the six-hour lock kept.</summary>
		[Fact]
		public void LoggedInChildsPlayTimeIsTheServersAndRunsOutToTheLockScreen()
		{
			Start("start", "account", "login");
			LockGame lockGame = UnityEngine.Object.FindObjectsOfType<LockGame>()[0];
			Assert.True(StandInHost.RunUntil(() => lockGame.time == 86400, 10));
			foreach (string step in new[] { "parents", "gate", "game_time", "settime" })
			{
				Assert.True(Steps.Run(step, 30), step);
				Assert.Null(LockPage()); // the time is not used up
			}
			Assert.True(StandInHost.RunUntil(() => lockGame.time == 60, 10));
			StandInHost.Tap(((Button)Get(View<ParentCenterPage>("ParentCenterPage"), "m_btnGoBack")).gameObject); // back to the main page
			Assert.True(Steps.Run("evacard", 30));

			StandInHost.RealTime = false; // the minute passes in game time
			Assert.False(StandInHost.RunUntil(() => LockPage() != null, 55));
			Assert.True(StandInHost.RunUntil(() => LockPage() != null, 10));
			StandInHost.RealTime = true;
			Assert.True(StandInHost.RunUntil(() => lockGame.time == 0, 10)); // the server's time left, after the lock sent it
			Assert.Equal(6 * 3600, ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).LockResidueTime);
		}
	}
}
