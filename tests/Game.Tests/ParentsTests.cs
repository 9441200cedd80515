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
		/// asking, the right one lets the store show the two products of its table; leaving the gate without the answer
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
			Assert.True(StandInHost.RunUntil(() => content.GetComponentsInChildren<ShopItemBase>().Length == 2, 10));
			Assert.Equal(new[] { "149", "399" }, content.GetComponentsInChildren<ShopItemBase>().Select(i => i.Price));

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
			Assert.Equal(0, ApplicationExtensions.GetDataProxy<ProfileProxy>(200).UserOverview.course_total);
			Assert.Equal(0, (int)ServerResult("v1/common/getUserInfo?")["course_total"]);
		}

		/// <summary>Past the gate, the centre's setting panel shows the blocks and items of its config (en_setting), and each item
		/// opens its page, as the centre's (the store and sign-in from the parents' setting: the store asks the gate
		/// again, sign-in shows the record); the game-time page lists the config's times.</summary>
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
		}

		/// <summary>Sign-in, once a day: the user overview's sign-in entrance shows the growth card (day 1, nothing learned
		/// yet); the sign-in page opened on the main page (not from the parents' setting) signs the child in, with the day's
		/// configured stars as its reward, and shows day 1's share card; opened again the same day, the server refuses (5003)
		/// and the page loads the record instead: one day signed, with its reward.</summary>
		[Fact]
		public void SignInWorksOnceADayAndRefusesTheSecond()
		{
			Start("start", "skip", "signin");
			var growth = View<GrowthRecordPage>(Consts.UI_PAGE_SIGN_IN);
			Assert.Equal("1", ((Text)Get(growth, "m_LearningDays")).text);
			growth.Close();
			for (int i = 0; i < 2; i++)
			{
				ViewLoader.CheckUpdateAndOpenView(UIArg.CreateArg("SignInPage", Consts.GetUIABName(Consts.KEY_AB_PAGE_SIGN_IN)), Consts.KEY_AB_PAGE_SIGN_IN, "SignInPage");
				SignInPage page = null;
				Assert.True(StandInHost.RunUntil(() => (page = View<SignInPage>("SignInPage")) != null && page.IsVisable, 10));
				var share = (ShareLearning)Get(page, "m_Share");
				if (i == 0)
				{
					var signCount = (Text)Get(share, "m_SignCount");
					Assert.True(StandInHost.RunUntil(() => signCount.text != "", 10));
					Assert.Equal("已坚持\n1天", signCount.text);
					Assert.True(share.IsVisable);
				}
				else
				{
					Assert.True(StandInHost.RunUntil(() => Get(page, "mRecords") != null, 10));
					var records = (SignItem[])Get(page, "mRecords");
					Assert.Single(records);
					Assert.Equal("1", records[0].Reward.Star); // day 1's stars in signin_details
					Assert.Equal(1, ((SignLine)Get(page, "m_Signline")).SignInTotalDays);
				}
				page.Close();
				StandInHost.Frame();
			}
		}

		/// <summary>The lock page (the lock screen bundle's prefab, in front of the camera), once it is shown.</summary>
		static Transform LockPage() => Camera.main.transform.Find("lockscreen(Clone)");

		/// <summary>Play time running out: a logged-in child's parent sets the game time to one minute in the centre; at the
		/// next start the game fetches it, a game counts it down, and once it is used up the lock page is shown, the time
		/// left (0) sent to the server and the six-hour lock kept.</summary>
		[Fact]
		public void PlayTimeRunsOutToTheLockScreen()
		{
			string player = Path.Combine(Path.GetTempPath(), "parents-tests-" + Guid.NewGuid().ToString("N")); // kept across the reset
			try
			{
				StartIn(player, "start", "account", "login", "parents", "gate", "game_time", "settime");
				Application.Quit();
				TestWorld.Reset();

				StartIn(player, "start");
				LockGame lockGame = UnityEngine.Object.FindObjectsOfType<LockGame>()[0];
				Assert.True(StandInHost.RunUntil(() => lockGame.time == 60, 10));

				Pooling<GameTimeNotice>.From().StartTimer(); // a game's start (its foundation, on its ready notice): its play is timed
				StandInHost.RealTime = false; // the minute passes in game time
				Assert.False(StandInHost.RunUntil(() => LockPage() != null, 55));
				Assert.True(StandInHost.RunUntil(() => LockPage() != null, 10));
				StandInHost.RealTime = true;
				Assert.True(StandInHost.RunUntil(() => lockGame.time == 0, 10)); // the server's time left, after the lock sent it
				Assert.Equal(6 * 3600, ApplicationExtensions.GetDataProxy<ProfileProxy>(200).LockResidueTime);
			}
			finally
			{
				TestWorld.Reset();
				Directory.Delete(player, true);
			}
		}
	}
}
