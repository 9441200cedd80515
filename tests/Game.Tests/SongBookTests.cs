using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Children's songs and picture books, reached from the start as the host starts the game
	/// (example/Host's start scene and a child's taps) against the game-server stand-in serving the host's data folder.</summary>
	public class SongBookTests : HostTests
	{
		protected override float StepSeconds => 40;

		/// <summary>Runs a second of frames on the wall clock, for the server's answers to what the pages asked, then on
		/// game time.</summary>
		static void GameTimeAfterAnswers()
		{
			StandInHost.RunSeconds(1);
			StandInHost.RealTime = false;
		}

		/// <summary>A guest's song menu has each song's pictures and the first four songs and the alphabet song open: a locked song's buy button asks
		/// to buy; the first song's prelusion, roles (each reporting its controller) and shots play it to its end with its
		/// lyrics, replay and next shown; the next song then opens with its own title.</summary>
		[Fact]
		public void SongPlaysWithLyricsToItsEndAndTheNextOpens()
		{
			Start("start", "skip", "songs", "songmenu");
			GameTimeAfterAnswers(); // the songs play on game time
			Assert.True(Steps.Run("locked", 40));
			var menu = UnityEngine.Object.FindObjectsOfType<ChildrenSongMenuPage>()[0];
			var datas = (SongMenuData[])Get(menu, "mDatas");
			Assert.DoesNotContain(datas, d => d.ImageSprite == null || d.AlphabetSprite == null); // from the menu bundle's dependencies
			var locks = datas.Select(d => d.UnLook).ToArray();
			Assert.Equal(27, locks.Length);
			Assert.Equal(22, locks.Count(l => l)); // rotated by two: the 26th and the alphabet song come first
			Assert.False(locks[1] || locks[2] || locks[5]);

			Assert.True(Steps.Run("song", 40));
			var scene = IOCManager.Emit<ChildrenSongPlaySceneData>("GetChildrenSongPlaySceneData", null, "GetChildrenSongPlaySceneDataNotice");
			Assert.Equal((5, "Twinkle Twinkle"), (scene.SongStartID, scene.SongTitleInfo.song_title)); // the first level-2 lesson's song
			var shot = UnityEngine.Object.FindObjectsOfType<AdmireModeShotPage>()[0];
			Assert.Equal("How I wonder what you are", ((Text)Get(shot.songLyrics, "m_CurWordText")).text);
			var roles = IOCManager.Emit<List<RoleInstrumentController>>("GetSkeletons", null, "GetRoleInstrumentControllerNotice");
			Assert.Equal(new[] { "sing_1", "sing_2" }, roles.Select(r => r.singerAudioSource.clip.name).OrderBy(n => n));
			Assert.True(shot.shotAnimation.nextSongBtn.gameObject.activeSelf);

			Assert.True(Steps.Run("nextsong", 40));
			Assert.Equal((6, "Row Your Boat"), (scene.SongStartID, scene.SongTitleInfo.song_title));
		}

		/// <summary>A lyric's highlight on a screen wider than the lyrics' basis (the text scaled up) grows over the whole scaled word.</summary>
		[Fact]
		public void LyricHighlightCoversTheScaledWord()
		{
			var mask = new GameObject("Mask").AddComponent<RectTransform>();
			var word = new GameObject("Word").AddComponent<RectTransform>();
			word.sizeDelta = new Vector2(100, 40);
			word.localScale = Vector3.one * 2;
			var effect = new LyricsEffectColorable();
			effect.SetRectTF(ref mask, ref word);
			TestWorld.Set(effect, "mWaitAniDuration", 1f); // longer than the delay: no wait character
			effect.StartRunning(0, 0.5f);
			StandInHost.RunSeconds(1);
			Assert.Equal(220f, mask.sizeDelta.x);
		}

		/// <summary>The book menu shows the books' covers; book 1 is auto-played through its pages, then followed: each page's
		/// narration, then the child's recording scored (the first one stopped at once, its words red, one star; the others
		/// three), the book's total saved for its stars; back to the menu, the book left of it opens with its own cover and
		/// pages, followed and scored the same way; on the child's next start, book 1's cover shows its total's stars.</summary>
		[Fact]
		public void TwoBooksAreReadAutoPlayedAndFollowedWithScores()
		{
			Start("start", "skip", "picbook");
			var items = (List<PicbookItem>)Get(UnityEngine.Object.FindObjectsOfType<PicbookSelectPage>()[0], "bookItems");
			Assert.Equal(new[] { "pb_1_0_huan", "pb_2_0_huan", "pb_3_0_huan", "pb_4_0_huan", "pb_5_0_huan" },
				items.Select(i => ((PicbookItemDataShower)Get(i, "m_PicbookItemDataShower")).GetTopImage().name).OrderBy(n => n));

			GameTimeAfterAnswers(); // the books are read on game time
			Assert.True(Steps.Run("book", 40));
			var page = UnityEngine.Object.FindObjectsOfType<PicbookMainPage>()[0];
			Assert.True(Steps.Run("autoplay", 60));
			var autoPanel = (PicbookPanelCom)Get(Get(page, "m_AutoPlayCom"), "m_PicPanelCom");
			Assert.Equal(("3/3", "The ball goes up"), (autoPanel.m_CardIndex.text, autoPanel.m_CardContent.text));

			Assert.True(Steps.Run("followread", 60));
			var missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
			Assert.Equal(7, missions.TotalOnePicbookReadingScore[1]); // 1 + 3 + 3
			Assert.Equal(7, PlayerPrefs.GetInt(ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).ChildID + "1"));

			StandInHost.RealTime = true; // the select page asks the server again
			Assert.True(Steps.Run("book2", 40));
			GameTimeAfterAnswers();
			var second = UnityEngine.Object.FindObjectsOfType<PicbookMainPage>()[0];
			Assert.NotSame(page, second);
			Assert.Equal("pb_5_0_huan", ((Image)Get(Get(second, "m_PicbookMenuCom"), "m_Fengmian_Logo")).sprite.name);
			Assert.True(Steps.Run("followread", 60));
			Assert.Equal("The cat eats the fish", ((PicbookPanelCom)Get(Get(second, "m_FollowReadCom"), "m_PicPanelCom")).m_CardContent.text);
			Assert.Equal(7, missions.TotalOnePicbookReadingScore[5]);

			// on the child's next start, the first book's cover shows the stars of its total (7 of its 9: two)
			Restart("start", "picbook");
			var first = ((List<PicbookItem>)Get(UnityEngine.Object.FindObjectsOfType<PicbookSelectPage>()[0], "bookItems")).Find(i => i.bookIndex == 1);
			Assert.Equal(2, ((Image[])Get(first, "m_HightStar")).Count(s => s.gameObject.activeSelf));
		}

		/// <summary>Book 1 followed: its first page read and scored (three stars), then on the second page the child swipes
		/// back to the first and, from it, out of the book; the first page's score is the book's total. The books' data is then
		/// let go.</summary>
		[Fact]
		public void SwipingAwayFromAReadPageKeepsItsScore()
		{
			Start("start", "skip", "picbook");
			GameTimeAfterAnswers();
			Assert.True(Steps.Run("book", 40));
			var page = UnityEngine.Object.FindObjectsOfType<PicbookMainPage>()[0];
			var read = page.GetComponentInChildren<PicbookFollowReadCom>(true);
			Assert.True(StandInHost.RunUntil(() => Get(Get(page.GetComponentInChildren<PicbookMenuCom>(true), "m_ToModuleShowerCallbacker"), "mModuleDataList") != null, 40));
			StandInHost.Tap(Array.Find(page.GetComponentsInChildren<Button>(), b => b.name == "FollowReadButton").gameObject);
			foreach (int index in new[] { 3, 2 }) // on the second page once it is in, then on the first: a swipe to the right
			{
				Assert.True(StandInHost.RunUntil(() => (int)Get(read, "indexInList") == index && (bool)Get(read, "canSlider"), 60));
				StandInHost.Drag(read.gameObject, new Vector2(300, 0), 1);
			}
			Assert.True(StandInHost.RunUntil(() => !read.misFollowRead, 20));
			Assert.Equal(3, ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).TotalOnePicbookReadingScore[1]);
			Singletons<PicturebookData>.Instance.Dispose(); // the books' data let go, with no lesson's books loaded
		}
	}
}
