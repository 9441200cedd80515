/*
 * Drives the children's song feature as a notice container: Start registers pooled value-holder
 * notices and Finish binds the handler methods below, which other views call to pass values in or
 * read them out. A song is started by id or from the mission's current song, its JSON settings are
 * read from the config bundle, its song and role bundles are loaded, and then either the prelusion
 * page or the shot page opens. The shot animation and lyrics start only once both IsInfoReady and
 * IsShotReady are set. During play, skeleton and instrument choices arrive separately and are
 * paired in StartPlayInstrument. When a shot ends, the next unlocked song is chained or a purchase
 * page opens, and loaded bundle names are tracked so BackSongMenu and ChildrenSongFinish can
 * unload them.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Applications.UI;

namespace Jalnera.Game
{
	/// <summary>
	/// Per-song state is reset by ResetChildSongMessage (Purge then Clear), while mSongStartID,
	/// mPointIdIndex and mSelectedMode survive it so a replay or the next song can be reloaded from
	/// them.
	/// </summary>
	[ContainerInitPriority(2)]
	public class ChildrenSongIOC : ContainerIOC
	{
		/// <summary>
		/// Values of mSelectedMode: 0 picks the "positions" layout in SetPlaySceneData, 1 can hide
		/// the shot animation in SetIsPlayAdmireShotAnimation; both places compare the literals
		/// rather than these constants.
		/// </summary>
		public const int CHILDREN_SONG_ADMIRE = 0;

		public const int CHILDREN_SONG_OPERATER = 1;

		/// <summary>
		/// Used as the point index of the alphabet song; UpdateSongStartID wraps after index 25, so
		/// ordinary songs sit at positions 0 to 25.
		/// </summary>
		public const int CHILDREN_SONG_MAX_NUM = 26;

		/// <summary>
		/// Song id started by PlayAphabetSong; StartSong opens the shot page directly for it
		/// instead of the prelusion.
		/// </summary>
		public const int CHILDREN_SONG_ABC_ID = 27;

		/// <summary>
		/// Position of the current song in ProxyEnMissions.ChildSongPointIdList, -1 until
		/// GetPointIdIndex runs; CurrentSongIsUnlock checks the entry after it.
		/// </summary>
		private int mPointIdIndex = -1;

		/// <summary>
		/// One-based song id: entry mSongStartID - 1 of song_name_message holds its config names,
		/// and bundle paths use it as song_N.ab.
		/// </summary>
		private int mSongStartID = -1;

		/// <summary>
		/// Pending halves of one skeleton-to-instrument assignment; -1 means not chosen yet, and
		/// StartPlayInstrument waits until both are set.
		/// </summary>
		private int mSkeletonType = -1;

		private int mInstrumentType = -1;

		private int mSelectedMode = 0;

		/// <summary>
		/// Taken from the song's Admire_Index setting and handed to mAdmirePrelusionConfig in
		/// StartSong.
		/// </summary>
		private int mColorSequentialRules;

		private string mABurl;

		private string mSongName;

		private string mLyricsConfigName;

		private bool IsFromLesson = false;

		/// <summary>
		/// Readable through GetIsShowShotAnimation; recomputed in StartSong from the selected mode
		/// and hasTwoShotAnimation.
		/// </summary>
		private bool IsShowShotAnimation = true;

		/// <summary>
		/// Set once every added instrument type has a skeleton playing it.
		/// </summary>
		private bool hasTwoShotAnimation = false;

		/// <summary>
		/// Both flags must be true before StartAdmireShotAnimation sends its notices; SetSkeletons
		/// sets the first and ShotReady the second, in either order.
		/// </summary>
		private bool IsInfoReady = false;

		private bool IsShotReady = false;

		private bool IsExperience = false;

		private bool IsFromNavigation = false;

		/// <summary>
		/// Keeps SetSelectedSongId from starting a second song until Purge clears it.
		/// </summary>
		private bool IsPlaying = false;

		private bool mIsPlayWelcome = true;

		private Button mBackMainestBtn;

		private List<int> mPlaySkeletons = new List<int>();

		/// <summary>
		/// Instrument types in the order AddSkeletonType received them; a type's position here is
		/// the index StartPlayInstrument uses into mInstrumentsItems.
		/// </summary>
		private List<int> mInstrumentTypes = new List<int>();

		/// <summary>
		/// Instrument types currently held by some skeleton, so one type is not handed out twice.
		/// </summary>
		private List<int> mPlayInstrumentTypes = new List<int>();

		/// <summary>
		/// Every bundle name reported by the loaders, unloaded together by UnloadChildrenSongAB.
		/// </summary>
		private List<string> mLoadedABNames = new List<string>();

		/// <summary>
		/// Bundle of the song just left when auto-advancing, unloaded once the next song's
		/// prelusion starts.
		/// </summary>
		private List<string> mPrevLoadedABNames = new List<string>();

		/// <summary>
		/// Unlock flags indexed by point index, rebuilt on every check.
		/// </summary>
		private List<bool> mChildSongUnLookList = new List<bool>();

		private JSONObject m_SongJson;

		private JSONObject mCurrentSongJSON;

		private JSONObject mNameSettingJSON;

		private JSONObject mSkeletonParameter;

		private JSONObject mCurrentSongColorJSON;

		private JSONObject mChildrenSongSettingJSON;

		private InfoFromLesson mInfoFromLesson;

		private ProfileProxy mProfileProxy;

		private ProxyEnMissions mProxyEnMissions;

		private ChildrenSongSongTitleInfo mSongTitleInfo;

		private List<InstrumentsItem> mInstrumentsItems = new List<InstrumentsItem>();

		private List<RoleInstrumentController> mSkeletons = new List<RoleInstrumentController>();

		/// <summary>
		/// Skeleton id to the instrument type it currently plays.
		/// </summary>
		private Dictionary<int, int> m_PlaySkeletonsDic = new Dictionary<int, int>();

		/// <summary>
		/// Skeleton id to its controller, filled by SetSkeletonsDic.
		/// </summary>
		private Dictionary<int, RoleInstrumentController> mSkeletonsDic = new Dictionary<int, RoleInstrumentController>();

		private AssetBundlesManager m_AssetBundlesManager;

		private ChildrenSongSettingInfo mCurrentSongSettingInfo;

		private IUIAgent mUIAgentOpeningPage;

		private IUIAgent mUIAgentAdmireModeShot;

		private IUIAgent mUIAgentChilrenSongMenu;

		private IUIAgent mUIAgentChilrenSongScene;

		private IUIAgent mUIAgentAdmireModePrelusion;

		private IUIAgent mUIagentBackMenuBtn;

		#region 1.章节，课程相关

		private AdmirePrelusionConfig mAdmirePrelusionConfig = new AdmirePrelusionConfig();

		private ChildrenSongPlaySceneData mPlaySceneData = new ChildrenSongPlaySceneData();

		/// <summary>
		/// Fetched from the singleton on first use and cached.
		/// </summary>
		public AssetBundlesManager mAssetBundlesManager
		{
			get
			{
				if (m_AssetBundlesManager == null)
				{
					m_AssetBundlesManager = Singletons<AssetBundlesManager>.Instance;
				}
				return m_AssetBundlesManager;
			}
		}

		public ProxyEnMissions ProxyEnMissions
		{
			get
			{
				if (mProxyEnMissions == null)
				{
					mProxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
				}
				return mProxyEnMissions;
			}
		}

		public ProfileProxy ProfileProxy
		{
			get
			{
				if (mProfileProxy == null)
				{
					mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
				}
				return mProfileProxy;
			}
		}

		/// <summary>
		/// Registers one pooled notice per value type under the names views use to exchange data
		/// with the handlers bound in Finish.
		/// </summary>
		public override void Start()
		{
			base.Start();
			Register<CommonValueNotice<ChildrenSongPlaySceneData>, IValueHolder<ChildrenSongPlaySceneData>>("GetChildrenSongPlaySceneDataNotice", Pooling<CommonValueNotice<ChildrenSongPlaySceneData>>.Instance);
			Register<CommonValueNotice<AdmireModeShotAnimation>, IValueHolder<AdmireModeShotAnimation>>("ChildAdmireShotNotice", Pooling<CommonValueNotice<AdmireModeShotAnimation>>.Instance);
			Register<CommonValueNotice<AdmirePrelusionConfig>, IValueHolder<AdmirePrelusionConfig>>("GetChildrenSongConfigNotice", Pooling<CommonValueNotice<AdmirePrelusionConfig>>.Instance);
			Register<CommonValueNotice<List<RoleInstrumentController>>, IValueHolder<List<RoleInstrumentController>>>("GetRoleInstrumentControllerNotice", Pooling<CommonValueNotice<List<RoleInstrumentController>>>.Instance);
			Register<CommonValueNotice<Button>, IValueHolder<Button>>("GetButtonNotice", Pooling<CommonValueNotice<Button>>.Instance);
			Register<CommonValueNotice<List<InstrumentsItem>>, IValueHolder<List<InstrumentsItem>>>("GetInstrumentsNotice", Pooling<CommonValueNotice<List<InstrumentsItem>>>.Instance);
			Register<CommonValueNotice<InfoFromLesson>, IValueHolder<InfoFromLesson>>("GetInfoFromLessonNotice", Pooling<CommonValueNotice<InfoFromLesson>>.Instance);
		}

		/// <summary>
		/// Binds each handler to the value-holder type it reads or fills; the Get handlers mostly
		/// fill the holder with SetValue, the Set and Add handlers read it with GetValue, and
		/// GetBackMainestBtn reads it.
		/// </summary>
		public override void Finish()
		{
			base.Finish();
			SetAppoint<IValueHolder<int>>(this, AdmirePrelusionEnd);
			SetAppoint<IValueHolder<int>>(this, SetSelectedSongId);
			SetAppoint<IValueHolder<int>>(this, PlayAphabetSong);
			SetAppoint<IValueHolder<int>>(this, SetSkeletonType);
			SetAppoint<IValueHolder<int>>(this, AdmireShotAnimationEnd);
			SetAppoint<IValueHolder<int>>(this, SetInstrumentType);
			SetAppoint<IValueHolder<int>>(this, ReductionInstrument);
			SetAppoint<IValueHolder<int>>(this, SetSelectedSongMode);
			SetAppoint<IValueHolder<string>>(this, ShotReady);
			SetAppoint<IValueHolder<string>>(this, GetShotConfigName);
			SetAppoint<IValueHolder<string>>(this, GetLyricsConfigName);
			SetAppoint<IValueHolder<bool>>(this, GetIsFromLesson);
			SetAppoint<IValueHolder<bool>>(this, GetIsExperience);
			SetAppoint<IValueHolder<bool>>(this, ShowOpeningPage);
			SetAppoint<IValueHolder<bool>>(this, GetIsFromNavigation);
			SetAppoint<IValueHolder<bool>>(this, StartAdmireShotAnimation);
			SetAppoint<IValueHolder<Button>>(this, GetBackMainestBtn);
			SetAppoint<IValueHolder<List<RoleInstrumentController>>>(this, SetSkeletons);
			SetAppoint<IValueHolder<List<RoleInstrumentController>>>(this, GetSkeletons);
			SetAppoint<IValueHolder<AdmirePrelusionConfig>>(this, GetAdmirePrelusionConfig);
			SetAppoint<IValueHolder<ChildrenSongPlaySceneData>>(this, GetChildrenSongPlaySceneData);
			SetAppoint<IValueHolder<List<InstrumentsItem>>>(this, SetInstrumentsItems);
			SetAppoint<IValueHolder<int>>(this, AddSkeletonType);
			SetAppoint<IValueHolder<int>>(this, SetPainoSkeletonId);
			SetAppoint<IValueHolder<bool>>(this, CloseSongMenu);
			SetAppoint<IValueHolder<bool>>(this, BackSongMenu);
			SetAppoint<IValueHolder<bool>>(this, GetIsShowShotAnimation);
			SetAppoint<IValueHolder<InfoFromLesson>>(this, StartAssetLoadedFromLesson);
			SetAppoint<IValueHolder<bool>>(this, ChildrenSongFinish);
		}

		private void SetInstrumentsItems<I>(ref I target)
		{
			IValueHolder<List<InstrumentsItem>> val = target as IValueHolder<List<InstrumentsItem>>;
			mInstrumentsItems = val.GetValue();
		}

		/// <summary>
		/// Each call appends, so call order fixes the index StartPlayInstrument uses for a type;
		/// repeated types are kept.
		/// </summary>
		private void AddSkeletonType<I>(ref I target)
		{
			IValueHolder<int> val = target as IValueHolder<int>;
			mInstrumentTypes.Add(val.GetValue());
		}

		/// <summary>
		/// Resets flags and JSON caches and releases the opening, prelusion and scene page agents;
		/// the shot page, menu and back button agents have their own release paths.
		/// </summary>
		protected override void Purge()
		{
			base.Purge();
			IsShowShotAnimation = true;
			hasTwoShotAnimation = false;
			IsFromNavigation = false;
			IsInfoReady = false;
			IsShotReady = false;
			IsFromLesson = false;
			IsExperience = false;
			IsFromNavigation = false;
			IsPlaying = false;
			m_SongJson = null;
			mCurrentSongJSON = null;
			mNameSettingJSON = null;
			mSkeletonParameter = null;
			mCurrentSongColorJSON = null;
			mChildrenSongSettingJSON = null;
			
			// Each release marks the agent, sets Vaild and drops the reference, the same sequence
			// used wherever an agent is released here.
			if (mUIAgentOpeningPage != null)
			{
				mUIAgentOpeningPage.WillRelease = true;
				mUIAgentOpeningPage.Vaild = true;
				mUIAgentOpeningPage = null;
			}
			if (mUIAgentAdmireModePrelusion != null)
			{
				mUIAgentAdmireModePrelusion.WillRelease = true;
				mUIAgentAdmireModePrelusion.Vaild = true;
				mUIAgentAdmireModePrelusion = null;
			}
			if (mUIAgentChilrenSongScene != null)
			{
				mUIAgentChilrenSongScene.WillRelease = true;
				mUIAgentChilrenSongScene.Vaild = true;
				mUIAgentChilrenSongScene = null;
			}
			mPlaySceneData.Purge();
		}

		#endregion

		#region 2.行为代码

		private void ReleaseAdmireModeShot()
		{
			if (mUIAgentAdmireModeShot != null)
			{
				mUIAgentAdmireModeShot.WillRelease = true;
				mUIAgentAdmireModeShot.Vaild = true;
				mUIAgentAdmireModeShot = null;
			}
		}

		/// <summary>
		/// Empties the per-song skeleton and instrument collections; mSkeletonsDic must be empty
		/// before SetSkeletonsDic adds ids again.
		/// </summary>
		private void Clear()
		{
			mSkeletons.Clear();
			mInstrumentsItems.Clear();
			mInstrumentTypes.Clear();
			mPlayInstrumentTypes.Clear();
			mPlaySkeletons.Clear();
			m_PlaySkeletonsDic.Clear();
			mSkeletonsDic.Clear();
		}

		private void GetIsShowShotAnimation<I>(ref I target)
		{
			IValueHolder<bool> val = target as IValueHolder<bool>;
			val.SetValue(IsShowShotAnimation);
		}

		/// <summary>
		/// Records the mode, takes the mission's current song and preloads the menu, play scene and
		/// prelusion views; IsFromLesson is cleared, so StartSong later closes the menu for this
		/// path.
		/// </summary>
		private void SetSelectedSongMode<I>(ref I target)
		{
			mSelectedMode = (target as IValueHolder<int>).GetValue();
			mSongStartID = ProxyEnMissions.CurSongId;
			StopBGM();
			PreloadChildrenSongMenu();
			IsFromLesson = false;
		}

		/// <summary>
		/// The holder's value becomes IsExperience; when the opening page reports it opened,
		/// OpenOpeningPageBackForLesson takes over.
		/// </summary>
		private void ShowOpeningPage<I>(ref I target)
		{
			IValueHolder<bool> val = target as IValueHolder<bool>;
			IsExperience = val.GetValue();
			StopBGM();
			ShowOpeningPage(new Action<INotice>(OpenOpeningPageBackForLesson));
		}

		#endregion

		#region 3.课程中活动进入

		/// <summary>
		/// Loads the lesson's song bundle, the config bundle and four UI bundles in one
		/// auto-released batch, and OnStateAssetLoadedFromLesson runs when it completes. With
		/// LessonId 3 the song entry is en_children_songs/song_3.ab named song_3.ab.
		/// </summary>
		private void StartAssetLoadedFromLesson<I>(ref I target)
		{
			IValueHolder<InfoFromLesson> val = target as IValueHolder<InfoFromLesson>;
			mInfoFromLesson = val.GetValue();
			SimpleLoader simpleLoader = new SimpleLoader();
			simpleLoader.IsAutoRelease = true;
			simpleLoader.OnLoaded = OnStateAssetLoadedFromLesson;
			string text = "en_children_songs/".Append("song_", mInfoFromLesson.LessonId, ".ab");
			string name = "song_".Append(mInfoFromLesson.LessonId, ".ab");
			simpleLoader.AddABUpdate(text, name, false, false);
			simpleLoader.AddConfigUpdate("en_child_song_config/en_child_song_config.ab", Consts.SplitToResVersionName("en_child_song_config/en_child_song_config.ab", false), false, true);
			simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song"), Consts.TailWithDotAB("ui_children_song"), false, true);
			simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_opening"), Consts.TailWithDotAB("ui_children_song_opening"), false, true);
			simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_admire"), Consts.TailWithDotAB("ui_children_song_admire"), false, true);
			simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_play_scene"), Consts.TailWithDotAB("ui_children_song_play_scene"), true, true);
		}

		/// <summary>
		/// Records the loaded names for later unload, then runs the lesson's callback if lesson
		/// info was given.
		/// </summary>
		private void OnStateAssetLoadedFromLesson(SimpleLoader loader)
		{
			UpdateLoadAbNames(loader.LoadedABNames);
			mInfoFromLesson?.FromLessonInvoke.Invoke();
		}

		/// <summary>
		/// The lesson path starts the mission's current song and plays the welcome clip with
		/// StartAdmirePrelusionAnimation as its callback.
		/// </summary>
		private void OpenOpeningPageBackForLesson(INotice notice)
		{
			IsFromLesson = true;
			StartChildrenSong();
			PlayWelcomeSong(StartAdmirePrelusionAnimation);
		}

		private void OpenOpeningPageBackForSelectModePage(INotice notice)
		{
			IsFromLesson = false;
			PlayWelcomeSong(ShowChildrenSongMenu);
		}

		#endregion

		#region 4.经典儿歌

		/// <summary>
		/// Ignored while IsPlaying is set. The button stored through GetBackMainestBtn must already
		/// be present, since it is disabled here.
		/// </summary>
		private void SetSelectedSongId<I>(ref I target)
		{
			IValueHolder<int> val = target as IValueHolder<int>;
			if (IsPlaying)
			{
				return;
			}
			IsPlaying = true;
			mSongStartID = val.GetValue();
			mBackMainestBtn.interactable = false;
			StartChildrenSong(mSongStartID);
		}

		/// <summary>
		/// Marks navigation entry and loads the config and admire UI bundles; OnStateAssetLoaded
		/// then starts song 27.
		/// </summary>
		private void PlayAphabetSong<I>(ref I target)
		{
			IsFromNavigation = true;
			SimpleLoader simpleLoader = new SimpleLoader();
			simpleLoader.OnLoaded = OnStateAssetLoaded;
			simpleLoader.AddConfigUpdate("en_child_song_config/en_child_song_config.ab", Consts.SplitToResVersionName("en_child_song_config/en_child_song_config.ab", false), false, false);
			simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_admire"), Consts.TailWithDotAB("ui_children_song_admire"), true, false);
		}

		private void OnStateAssetLoaded(SimpleLoader loader)
		{
			UpdateLoadAbNames(loader.LoadedABNames);
			StartChildrenSong(CHILDREN_SONG_ABC_ID);
		}

		/// <summary>
		/// With the default -1 the mission's current song is used and mPointIdIndex stays
		/// unchanged; any other id is located in the point list and written back to
		/// ProxyEnMissions.CurSongId. Config is read before bundles are requested because GetAssets
		/// needs the role list.
		/// </summary>
		private void StartChildrenSong(int id = -1)
		{
			if (id == -1)
			{
				mSongStartID = ProxyEnMissions.CurSongId;
			}
			else
			{
				GetPointIdIndex(id);
				mSongStartID = id;
				ProxyEnMissions.CurSongId = mSongStartID;
			}
			string eventID = "播放儿歌: 第" + mSongStartID + "首";
			Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent(eventID, null);
			GetChildrenSongConfig();
			GetAssets();
		}

		/// <summary>
		/// The settings JSON is read once and cached until Purge clears it. For song 3, entry 2 of
		/// song_name_message gives the song and lyrics config names; an empty song config name
		/// leaves the previous song fields as they were.
		/// </summary>
		private void GetChildrenSongConfig()
		{
			if (mChildrenSongSettingJSON == null)
			{
				mChildrenSongSettingJSON = mAssetBundlesManager.GetConfig("en_child_song_config/en_child_song_config.ab", "ChSongSetting".Append(".json"));
				mNameSettingJSON = mChildrenSongSettingJSON["song_name_message"];
			}

			var cfg_sn = mNameSettingJSON[mSongStartID - 1]["song_conf_name"].str;
			mLyricsConfigName = mNameSettingJSON[mSongStartID - 1]["lyrics_conf_name"].str;
			if (!string.IsNullOrEmpty(cfg_sn))
			{
				mCurrentSongJSON = mAssetBundlesManager.GetConfig("en_child_song_config/en_child_song_config.ab", cfg_sn.Append(".json"));
				mSongTitleInfo = JsonUtility.FromJson<ChildrenSongSongTitleInfo>(mCurrentSongJSON.ToString());
				JSONObject json = mCurrentSongJSON["setting"];
				mCurrentSongSettingInfo = JsonUtility.FromJson<ChildrenSongSettingInfo>(json.ToString());
				// roleList is taken from the raw role_lis node rather than from the deserialized
				// object.
				mCurrentSongSettingInfo.roleList = json["role_lis"];
				mSongName = mCurrentSongSettingInfo.song_name;
				// Per-skeleton parameters sit under a key equal to the song's own name.
				mSkeletonParameter = mCurrentSongJSON[mCurrentSongSettingInfo.song_name];
				mCurrentSongColorJSON = mCurrentSongJSON["bg_color"];
				mColorSequentialRules = mCurrentSongSettingInfo.Admire_Index;
			}
		}

		/// <summary>
		/// Shows the loading widget that StartSong hides. For song 7 it requests
		/// en_children_songs/song_7.ab, then one UI bundle per role's ab_name, then bg_spine_close;
		/// a null settings object adds no role bundles. Only the final entry passes true as the
		/// third argument.
		/// </summary>
		private void GetAssets()
		{
			NormalLoadingWidget.Loading();
			JSONObject obj;
			string nm = string.Empty;
			string text = string.Empty;
			var count = 0;
			if (mCurrentSongSettingInfo != null)
			{
				count = mCurrentSongSettingInfo.roleList.Count;
			}
			SimpleLoader simp = new SimpleLoader();
			simp.OnLoaded = StartSong;
			nm = "en_children_songs/".Append("song_", mSongStartID.ToString(), ".ab");
			text = "song_".Append(mSongStartID.ToString(), ".ab");
			simp.AddABUpdate(nm, text, false, true);
			string key = "ab_name";
			for (var i = 0; i < count; i++)
			{
				obj = mCurrentSongSettingInfo.roleList.list[i];
				mABurl = Consts.GetUIABName(obj[key].str);
				simp.AddABUpdate(mABurl, Consts.TailWithDotAB(obj[key].str), false, true);
			}
			simp.AddABUpdate("en_children_songs/bg_spine_close.ab", Consts.TailWithDotAB("bg_spine_close"), true, true);
		}

		/// <summary>
		/// Lesson entries open the prelusion without a callback, since the welcome clip's callback
		/// starts its animation. The alphabet song skips the prelusion, resets any existing shot
		/// page and sets IsInfoReady directly so only ShotReady is awaited. Every other song opens
		/// the prelusion and starts its animation from the page callback.
		/// </summary>
		private void StartSong(SimpleLoader loader)
		{
			UpdateLoadAbNames(loader.LoadedABNames);
			if (mCurrentSongColorJSON != null)
			{
				mAdmirePrelusionConfig.SongId = mSongStartID;
				mAdmirePrelusionConfig.GetAssets(mCurrentSongColorJSON);
				mAdmirePrelusionConfig.ColorSequentialRules = mColorSequentialRules;
			}
			NormalLoadingWidget.Loaded();
			if (IsFromLesson)
			{
				ShowAdmireModePrelusion();
			}
			else if (mSongStartID == CHILDREN_SONG_ABC_ID)
			{
				"ResetSelectedLessonItem".VarEnd<INotice>("Notice", null, false);
				if (mUIAgentAdmireModeShot != null)
					IOCManager.SendNotice(Consts.NOTICE_RESET_SHOT_ANIMATION);

				ShowAdmireModeShot();
				if (!IsFromNavigation)
				{
					ShowBackMenuBtn();
				}
				IsInfoReady = true;
			}
			else
			{
				ShowAdmireModePrelusion(StartAdmirePrelusionAnimation);
			}
			// Evaluated after the page is chosen; the menu is closed only outside the lesson flow.
			SetIsPlayAdmireShotAnimation();
			if (!IsFromLesson)
			{
				CloseSongMenu();
			}
		}

		/// <summary>
		/// Mode 1 hides the shot animation unless hasTwoShotAnimation was set; any other mode shows
		/// it.
		/// </summary>
		private void SetIsPlayAdmireShotAnimation()
		{
			if (mSelectedMode == 1 && !hasTwoShotAnimation)
			{
				IsShowShotAnimation = false;
			}
			else
			{
				IsShowShotAnimation = true;
			}
		}

		private void StartAdmirePrelusionAnimation(INotice notice)
		{
			StartAdmirePrelusionAnimation();
		}

		/// <summary>
		/// Scene data is filled before the scene page opens so the page can read it through
		/// GetChildrenSongPlaySceneData. The prelusion agent is marked for release but its
		/// reference is kept until Purge.
		/// </summary>
		private void AdmirePrelusionEnd<I>(ref I target)
		{
			SetPlaySceneData();
			ShowChildrenSongScenePage();
			mUIAgentAdmireModePrelusion.WillRelease = true;
			mUIAgentAdmireModePrelusion.Vaild =true;
		}

		private void ShotReady<I>(ref I target)
		{
			IsShotReady = true;
			StartAdmireShotAnimation();
		}

		#endregion

		/// <summary>
		/// Stores the role controllers, indexes them by skeletonId and marks role info ready.
		/// </summary>
		private void SetSkeletons<I>(ref I target)
		{
			IValueHolder<List<RoleInstrumentController>> val = target as IValueHolder<List<RoleInstrumentController>>;
			mSkeletons = val.GetValue();
			SetSkeletonsDic();
			RoleReady();
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated skeletonId, including one left over if Clear has not
		/// run since the last call.
		/// </summary>
		private void SetSkeletonsDic()
		{
			int num = mSkeletons.Count;
			for (int i = 0; i < num; i++)
			{
				mSkeletonsDic.Add(mSkeletons[i].skeletonId, mSkeletons[i]);
			}
		}

		private void RoleReady()
		{
			IsInfoReady = true;
			StartAdmireShotAnimation();
		}

		/// <summary>
		/// Shows the back button outside lessons, resets an existing shot page before reopening it,
		/// then signals prelusion init. The previous song's bundle is unloaded only now, after the
		/// new song's pages are up.
		/// </summary>
		private void StartAdmirePrelusionAnimation()
		{
			if (!IsFromLesson)
			{
				ShowBackMenuBtn();
			}
			if (mUIAgentAdmireModeShot != null)
				IOCManager.SendNotice(Consts.NOTICE_RESET_SHOT_ANIMATION);
			ShowAdmireModeShot();
			IOCManager.SendNotice(Consts.NOTICE_CHILDREN_SONG_ADMIRE_PRELUSION_INIT);
			UnloadPrevChildrenSongAB();
		}

		/// <summary>
		/// Whichever of ShotReady or RoleReady arrives last sends both notices.
		/// </summary>
		private void StartAdmireShotAnimation()
		{
			if (IsInfoReady && IsShotReady)
			{
				IOCManager.SendNotice(Consts.NOTICE_CHILDREN_SONG_START_ADMIRE_SHOT);
				IOCManager.SendNotice(Consts.NOTICE_CHILDREN_SONG_PLAY_LYRICS);
			}
		}

		/// <summary>
		/// A value of 1 moves to the next song if its unlock flag is set, queueing the current song
		/// bundle for unload; any other value reloads the same song. A locked next song instead
		/// closes the back button, releases the scene page, shows the settings button and opens the
		/// purchase suggestion without reloading.
		/// </summary>
		private void AdmireShotAnimationEnd<I>(ref I target)
		{
			if ((target as IValueHolder<int>).GetValue() == 1)
			{
				if (CurrentSongIsUnlock(mPointIdIndex + 1))
				{
					mPrevLoadedABNames.Add($"en_children_songs/song_{mSongStartID}.ab");
					UpdateSongStartID();
				}
				else
                {
					CloseBackMenuBtn();
					if (mUIAgentChilrenSongScene != null)
					{
						mUIAgentChilrenSongScene.WillRelease = true;
						mUIAgentChilrenSongScene.Vaild = true;
						mUIAgentChilrenSongScene = null;
					}
					"UpdateUIAgents".VarEnd<INotice>("Notice", null, false);
					var page = UIService<UIManager>.Instance.GetView<AdmireModeShotPage>();
					page.ShowSettingBtn();
					ViewLoader.CheckUpdateAndOpenView("ui_suggest_buy_page", "SuggestBuyPage", null, true, page);
					return;
				}
			}
			// Purge keeps mSongStartID, so the reload uses the id UpdateSongStartID just set, or
			// the unchanged one on replay.
			ResetChildSongMessage();
			GetChildrenSongConfig();
			GetAssets();
		}

		/// <summary>
		/// Advances one position and wraps after 25: from 25, or from the alphabet song's 26, it
		/// goes to 0. List entries are zero-based, so an entry of 4 gives song 5.
		/// </summary>
		private void UpdateSongStartID()
		{
			mPointIdIndex++;
			if (mPointIdIndex > 25)
			{
				mPointIdIndex = 0;
			}
			mSongStartID = ProxyEnMissions.ChildSongPointIdList[mPointIdIndex] + 1;
			ProxyEnMissions.CurSongId = mSongStartID;
		}

		/// <summary>
		/// VIP permission unlocks everything; otherwise the argument is an index into the rebuilt
		/// unlock list.
		/// </summary>
		private bool CurrentSongIsUnlock(int songId)
		{
			if (ProfileProxy.HasVipPermissions)
			{
				return true;
			}
			UpdateSongUnlockList();
			return mChildSongUnLookList[songId];
		}

		/// <summary>
		/// The first four positions count as unlocked whatever the course data says.
		/// </summary>
		private void UpdateSongUnlockList()
		{
			mChildSongUnLookList = mProxyEnMissions.GetChildrenSongsCourseData(2);
			for (int i = 0; i < 4; i++)
			{
				mChildSongUnLookList[i] = true;
			}
		}

		private void StopBGM()
		{
			"CloseMainBGM".Appoints<INotice>("Notice", null);
		}

		/// <summary>
		/// The action travels with the sound notice; the opening-page callbacks rely on it to
		/// continue to the prelusion or the menu.
		/// </summary>
		private void PlayWelcomeSong(Action action = null)
		{
			"PlayAudio".Var("ui_children_welcome").Var(false).Var(action)
				.VarEnd<ISoundNotice>("SoundNotice", null, false);
		}

		private bool IsChildrenSongWelcomePlayed
		{
			get
			{
				return Singletons<PlayerLocalData>.Instance.DeviceInfo.is_children_song_welcome_played;
			}
			set
			{
				Singletons<PlayerLocalData>.Instance.DeviceInfo.is_children_song_welcome_played = value;
			}
		}

		/// <summary>
		/// Creates the opening agent on first use; a null action keeps whatever callback was set
		/// before.
		/// </summary>
		private void ShowOpeningPage(Action<INotice> action = null)
		{
			if (mUIAgentOpeningPage == null)
			{
				mUIAgentOpeningPage = FinessECS.GetUIAgent<PartsUIAgent>("opening", "UISystem");
				mUIAgentOpeningPage.ABName = Consts.GetUIABName("ui_children_song_opening");
			}
			if (action != null)
			{
				mUIAgentOpeningPage.OnUIOpenCallback = action;
			}
			mUIAgentOpeningPage.IsOpen = true;
			mUIAgentOpeningPage.Vaild = true;
		}

		/// <summary>
		/// Opens the view each time but creates its agent once, so a non-null
		/// mUIAgentAdmireModeShot tells StartSong and StartAdmirePrelusionAnimation that a shot
		/// page exists to reset.
		/// </summary>
		private void ShowAdmireModeShot()
		{
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_admire", "AdmireModeShotPage", null, true, null);
			if (mUIAgentAdmireModeShot == null)
			{
				mUIAgentAdmireModeShot = FinessECS.GetUIAgent<PartsUIAgent>("AdmireModeShotPage", "UISystem");
				mUIAgentAdmireModeShot.ABName = Consts.GetUIABName("ui_children_song_admire");
			}
		}

		/// <summary>
		/// Only the menu view is opened; the play scene and prelusion views pass false.
		/// </summary>
		private void PreloadChildrenSongMenu()
		{
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_list_menu", "ChildrenSongMenuPage", null, true, null);
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_play_scene", "ChildrenSongPlayScenePage", null, false, null);
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_admire", "AdmireModePrelusionPage", null, false, null);
			if (mUIAgentChilrenSongMenu == null)
			{
				mUIAgentChilrenSongMenu = FinessECS.GetUIAgent<PartsUIAgent>("ChildrenSongMenuPage", "UISystem");
				mUIAgentChilrenSongMenu.ABName = Consts.GetUIABName("ui_children_song_list_menu");
			}
		}

		/// <summary>
		/// Needs PreloadChildrenSongMenu to have created the agent.
		/// </summary>
		private void ShowChildrenSongMenu()
		{
			mUIAgentChilrenSongMenu.IsClose = false;
			mUIAgentChilrenSongMenu.IsOpen = true;
			mUIAgentChilrenSongMenu.Vaild = true;
		}

		private void ShowAdmireModePrelusion(UnityAction<INotice> action = null)
		{
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_admire", "AdmireModePrelusionPage", action, true, null);
			if (mUIAgentAdmireModePrelusion == null)
			{
				mUIAgentAdmireModePrelusion = FinessECS.GetUIAgent<PartsUIAgent>("AdmireModePrelusionPage", "UISystem");
				mUIAgentAdmireModePrelusion.ABName = Consts.GetUIABName("ui_children_song_admire");
			}
		}

		private void ShowChildrenSongScenePage()
		{
			ViewLoader.CheckUpdateAndOpenView("ui_children_song_play_scene", "ChildrenSongPlayScenePage", null, true, null);
			if (mUIAgentChilrenSongScene == null)
			{
				mUIAgentChilrenSongScene = FinessECS.GetUIAgent<PartsUIAgent>("ChildrenSongPlayScenePage", "UISystem");
				mUIAgentChilrenSongScene.ABName = Consts.GetUIABName("ui_children_song_play_scene");
			}
		}

		/// <summary>
		/// The bundle name is a literal path here rather than one built by Consts.GetUIABName.
		/// </summary>
		private void ShowBackMenuBtn()
		{
			if (mUIagentBackMenuBtn == null)
			{
				mUIagentBackMenuBtn = FinessECS.GetUIAgent<PartsUIAgent>("ChildrenSongBackMenuBtn", "UISystem");
				mUIagentBackMenuBtn.ABName = "en_game_ui/ui_children_song.ab";
			}
			mUIagentBackMenuBtn.IsOpen = true;
			mUIagentBackMenuBtn.Vaild = true;
		}

		/// <summary>
		/// Expects ShowBackMenuBtn to have created the agent.
		/// </summary>
		private void CloseBackMenuBtn()
		{
			mUIagentBackMenuBtn.IsClose = true;
			mUIagentBackMenuBtn.Vaild = true;
		}

		private void CloseSongMenu()
		{
			if (mUIAgentChilrenSongMenu != null)
			{
				mUIAgentChilrenSongMenu.IsClose = true;
				mUIAgentChilrenSongMenu.Vaild = true;
			}
		}

		/// <summary>
		/// Closing through a notice also resets all per-song state.
		/// </summary>
		private void CloseSongMenu<I>(ref I target)
		{
			CloseSongMenu();
			ResetChildSongMessage();
		}

		/// <summary>
		/// Mode 0 reads the positions layout, any other mode positions_operate;
		/// GetChildrenSongConfig must have filled the song JSON and settings first.
		/// </summary>
		private void SetPlaySceneData()
		{
			if (mSelectedMode == 0)
			{
				mPlaySceneData.RolePositions = mCurrentSongJSON["positions"];
			}
			else
			{
				mPlaySceneData.RolePositions = mCurrentSongJSON["positions_operate"];
			}
			mPlaySceneData.ChildrenSongRoles = mCurrentSongSettingInfo.roleList;
			mPlaySceneData.SkeletonParameter = mSkeletonParameter;
			mPlaySceneData.SelectedMode = mSelectedMode;
			mPlaySceneData.SongStartID = mSongStartID;
			mPlaySceneData.SongTitleInfo = mSongTitleInfo;
			mPlaySceneData.list_song_name = mCurrentSongSettingInfo.list_song_name;
			mPlaySceneData.list_instrument = mCurrentSongSettingInfo.list_instrument;
		}

		private void GetAdmirePrelusionConfig<I>(ref I target)
		{
			IValueHolder<AdmirePrelusionConfig> val = target as IValueHolder<AdmirePrelusionConfig>;
			val.SetValue(mAdmirePrelusionConfig);
		}

		private void GetChildrenSongPlaySceneData<I>(ref I target)
		{
			IValueHolder<ChildrenSongPlaySceneData> val = target as IValueHolder<ChildrenSongPlaySceneData>;
			val.SetValue(mPlaySceneData);
		}

		/// <summary>
		/// Reads shot_conf_name for the current song; song 4 reads entry 3.
		/// </summary>
		private void GetShotConfigName<I>(ref I target)
		{
			IValueHolder<string> val = target as IValueHolder<string>;
			string value = mNameSettingJSON[mSongStartID - 1]["shot_conf_name"].str;
			val.SetValue(value);
		}

		private void GetSkeletons<I>(ref I target)
		{
			IValueHolder<List<RoleInstrumentController>> val = target as IValueHolder<List<RoleInstrumentController>>;
			val.SetValue(mSkeletons);
		}

		private void GetIsFromLesson<I>(ref I target)
		{
			IValueHolder<bool> val = target as IValueHolder<bool>;
			val.SetValue(IsFromLesson);
		}

		private void GetIsExperience<I>(ref I target)
		{
			IValueHolder<bool> val = target as IValueHolder<bool>;
			val.SetValue(IsExperience);
		}

		private void GetIsFromNavigation<I>(ref I target)
		{
			IValueHolder<bool> val = target as IValueHolder<bool>;
			val.SetValue(IsFromNavigation);
		}

		private void GetLyricsConfigName<I>(ref I target)
		{
			IValueHolder<string> val = target as IValueHolder<string>;
			val.SetValue(mLyricsConfigName);
		}
		/// <summary>
		/// Stores the button passed in; SetSelectedSongId depends on it.
		/// </summary>
		private void GetBackMainestBtn<I>(ref I target)
		{
			IValueHolder<Button> val = target as IValueHolder<Button>;
			mBackMainestBtn = val.GetValue();
		}

		/// <summary>
		/// Appends without removing duplicates; an empty list adds nothing.
		/// </summary>
		private void UpdateLoadAbNames(List<string> list)
		{
			int count = list.Count;
			if (count > 0)
			{
				for (var i = 0; i < count; i++)
				{
					mLoadedABNames.Add(list[i]);
				}
			}
		}

		/// <summary>
		/// The manager receives the list by ref, and the list is emptied afterwards.
		/// </summary>
		private void UnloadChildrenSongAB()
		{
			Singletons<AssetBundlesManager>.Instance.UnloadABList(ref mLoadedABNames, true);
			mLoadedABNames.Clear();
		}

		/// <summary>
		/// Only the first queued name is removed from mLoadedABNames, so a later
		/// UnloadChildrenSongAB does not unload that bundle again; the whole queue is then unloaded
		/// and emptied.
		/// </summary>
		private void UnloadPrevChildrenSongAB()
		{
			if (mPrevLoadedABNames.Count > 0)
			{
				string item = mPrevLoadedABNames[0];
				if (mLoadedABNames.Contains(item))
				{
					mLoadedABNames.Remove(item);
				}
				Singletons<AssetBundlesManager>.Instance.UnloadABList(ref mPrevLoadedABNames, true);
				mPrevLoadedABNames.Clear();
			}
		}

		#region 5.弹琴

		private void StartAdmireShotAnimation<I>(ref I target)
		{
			StartAdmireShotAnimation();
		}

		/// <summary>
		/// Unlike ReleaseAdmireModeShot, this expects the agent to exist.
		/// </summary>
		private void AdmireModeShotRelease()
		{
			mUIAgentAdmireModeShot.WillRelease = true;
			mUIAgentAdmireModeShot.Vaild = true;
			mUIAgentAdmireModeShot = null;
		}

		/// <summary>
		/// True when as many skeletons are assigned as instrument types were added; with types
		/// [2,0,5] and three entries in m_PlaySkeletonsDic it returns true.
		/// </summary>
		private bool GetIsPlayAdmireShotAnimation()
		{
			if (mInstrumentTypes.Count == m_PlaySkeletonsDic.Count)
			{
				return true;
			}
			return false;
		}

		private void ReductionInstrument<I>(ref I target)
		{
			int val = (target as IValueHolder<int>).GetValue();
			RemoveSkeleton(val);
		}

		/// <summary>
		/// Frees the instrument a playing skeleton holds: finds the item whose InstrumentType
		/// matches, drops the mapping and the in-use type, shows the item again and ends the
		/// skeleton's graphic and feature shot at that item's index.
		/// </summary>
		private void RemoveSkeleton(int num)
		{
			if (mPlaySkeletons.Contains(num))
			{
				mPlaySkeletons.Remove(num);
				int instrumentType = m_PlaySkeletonsDic[num];
				int num2 = mInstrumentsItems.Count;
				for (int i = 0; i < num2; i++)
				{
					if (instrumentType == mInstrumentsItems[i].mInstrumentMouse.InstrumentType)
					{
						m_PlaySkeletonsDic.Remove(num);
						mPlayInstrumentTypes.Remove(instrumentType);
						mInstrumentsItems[i].ShowInstrument();
						mSkeletonsDic[num].SkeletonGraphicEnd();
						mSkeletonsDic[num].RemoveFeatureShot(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Either half may arrive first; StartPlayInstrument does nothing until the other half is
		/// set.
		/// </summary>
		private void SetInstrumentType<I>(ref I target)
		{
			IValueHolder<int> val = target as IValueHolder<int>;
			mInstrumentType = val.GetValue();
			StartPlayInstrument();
		}

		private void SetSkeletonType<I>(ref I target)
		{
			IValueHolder<int> val = target as IValueHolder<int>;
			mSkeletonType = val.GetValue();
			StartPlayInstrument();
		}

		/// <summary>
		/// Skeleton holding the piano at first, used the first time the piano is assigned.
		/// </summary>
		private int mPainoSkletonId;

		private void SetPainoSkeletonId<I>(ref I target)
		{
			IValueHolder<int> val = target as IValueHolder<int>;
			mPainoSkletonId = val.GetValue();
		}

		/// <summary>
		/// Transform of the skeleton currently holding the piano.
		/// </summary>
		private Transform mPainoPositionTransform;

		/// <summary>
		/// Position passed to StartInstrument: the spot the previous piano holder left, or zero for
		/// other instruments.
		/// </summary>
		private Vector3 newPos;

		private void StartPlayInstrument()
		{
			var yP = 0;
			if (mSkeletonType < 0 || mInstrumentType < 0)
			{
				return;
			}
			// Piano (type 0): the previous holder moves to the chosen skeleton's position, that
			// holder's old position becomes newPos, and the chosen skeleton becomes the tracked
			// holder.
			if (mInstrumentType == 0)
			{
				if (mPainoPositionTransform == null)
				{
					mPainoPositionTransform = mSkeletonsDic[mPainoSkletonId].transform;
				}

				newPos = mPainoPositionTransform.localPosition;
				mPainoPositionTransform.localPosition = mSkeletonsDic[mSkeletonType].transform.localPosition;
				mPainoPositionTransform = mSkeletonsDic[mSkeletonType].transform;
			}
			else
			{
				newPos = Vector3.zero;
			}

			// A skeleton that is already playing first gives back its old instrument.
			if (mPlaySkeletons.Contains(mSkeletonType))
			{
				RemoveSkeleton(mSkeletonType);
			}
			
			// A type held elsewhere ends the call here without ResetPlayInstrumentType, so both
			// pending values stay set.
			if (mPlayInstrumentTypes.Contains(mInstrumentType))
				return;
			
			// yP is the type's position in mInstrumentTypes and picks the matching item; with
			// types [3,0,5] and type 5 it is 2. An unlisted type keeps yP at 0 and is not marked
			// in use.
			for (int i = 0; i < mInstrumentTypes.Count; i++)
			{
				if (mInstrumentType == mInstrumentTypes[i])
				{
					yP = i;
					mPlayInstrumentTypes.Add(mInstrumentType);
					break;
				}
			}
			// This reads a key named by mSongName, which GetChildrenSongConfig sets from the song settings.
			m_SongJson = mCurrentSongJSON[mSongName][mInstrumentType.ToString()];
			if (!mPlaySkeletons.Contains(mSkeletonType))
			{
				mPlaySkeletons.Add(mSkeletonType);
				m_PlaySkeletonsDic.Add(mSkeletonType, mInstrumentType);
			}
			mSkeletonsDic[mSkeletonType].StartInstrument(yP, mInstrumentsItems[yP].mAudioSource, newPos);
			// Once every added type is assigned, mode 1 will show the shot animation the next time
			// SetIsPlayAdmireShotAnimation runs.
			if (GetIsPlayAdmireShotAnimation())
			{
				hasTwoShotAnimation = true;
			}
			ResetPlayInstrumentType();
		}

		/// <summary>
		/// Both halves return to -1 so the next assignment starts empty.
		/// </summary>
		private void ResetPlayInstrumentType()
		{
			mSkeletonType = -1;
			mInstrumentType = -1;
		}
		#endregion

		#region 7.结束反馈

		/// <summary>
		/// The previous song's bundle is unloaded before the current list because it first removes
		/// its name from that list.
		/// </summary>
		private void BackSongMenu<I>(ref I target)
		{
			CloseBackMenuBtn();
			ShowChildrenSongMenu();
			UnloadPrevChildrenSongAB();
			UnloadChildrenSongAB();
			ResetChildSongMessage();
			ReleaseAdmireModeShot();
		}

		/// <summary>
		/// The alphabet song gets point index 26. Otherwise the list is searched for id - 1 without
		/// stopping, so the last match wins and a missing id leaves mPointIdIndex unchanged; song 5
		/// matches an entry of 4.
		/// </summary>
		private void GetPointIdIndex(int id)
		{
			if (id == CHILDREN_SONG_ABC_ID)
			{
				mPointIdIndex = CHILDREN_SONG_MAX_NUM;
				return;
			}
            int count = ProxyEnMissions.ChildSongPointIdList.Count;
            for (int i = 0; i < count; i++)
			{
				if (id - 1 == ProxyEnMissions.ChildSongPointIdList[i])
				{
					mPointIdIndex = i;
				}
			}
		}

		/// <summary>
		/// Same teardown as BackSongMenu without reopening the menu, and the back button agent is
		/// released rather than only closed.
		/// </summary>
		private void ChildrenSongFinish<I>(ref I target)
		{
			UnloadPrevChildrenSongAB();
			UnloadChildrenSongAB();
			ResetChildSongMessage();
			ReleaseAdmireModeShot();
			if (mUIagentBackMenuBtn != null)
			{
				mUIagentBackMenuBtn.WillRelease = true;
				mUIagentBackMenuBtn.Vaild = true;
				mUIagentBackMenuBtn = null;
			}
		}

		/// <summary>
		/// Purge runs first, then Clear, so flags, JSON and collections are all reset.
		/// </summary>
		private void ResetChildSongMessage()
		{
			Purge();
			Clear();
		}

		#endregion
	}
}
