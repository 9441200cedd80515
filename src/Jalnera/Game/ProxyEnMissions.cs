/*
 * Holds the English course state for one player and feeds it to the game and main-page screens.
 * The current MissionData record is the hub: the word, game, stage, level and group properties
 * read and write through it. SetCurrentMissionData swaps the record for the one the mission data
 * operater builds for a level. Config tables listed in TabelSourceList are read to find the game
 * sort, stage choices, letter themes and star limits. Course progress lives in a
 * ChildCourseProgressDataOperater created on first use. InitProxy must run before any member
 * touches MissionData, because the record is created there; recommended-lesson updates end in
 * binder changes and observer notices.
 */
using System;
using System.Linq;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using System.Collections.Generic;
using Jalnera.Framework.Cores;
using Jalnera.Statistic;

namespace Jalnera.Game
{
	public class ProxyEnMissions : ProxyGame ,IProxyMission ,IStatistiableProxy
	{
		public const int STATE_GAME_NORMAL = 1;
		public const int STATE_PERIODICAL_REVIEW = 3;
		public const int STATE_GAME_VIDEO_LESSON = 5;
		public const int STATE_GAME_CHILDREN_SONG = 7;

		//课程的状态 0：未学习，1：已学习，2：正在学习
		public const int STATE_COURSE_NOT_STUDY = 0;
		public const int STATE_COURSE_FINISH = 1;
		public const int STATE_COURSE_STUDYING = 2;

		//课程等级：1 字母，2 单词，3 绘本，4 儿歌
		public const int LEVEL_ONE = (int)LessonType.kLetter;
		public const int LEVEL_TWO = (int)LessonType.kWord;
		public const int LEVEL_THREE = (int)LessonType.kBook;
		public const int LEVEL_FOUR = (int)LessonType.kSong;

		//学习报告读取的配置表：绘本、单词、单词的关联词
		public const int MODEL_TABLE_PICTURE_BOOK = (int)ConfigTableEnum.kPicturebookQuickgame;
		public const int MODEL_TABLE_SINGLE_WORD = (int)ConfigTableEnum.kWord;
		public const int MODEL_TABLE_SPECIFIC_WORDS = (int)ConfigTableEnum.kWsRelate;

		/// <summary>
		/// 奖励所属的类型（即取孩子奖励数的子命令）
		/// </summary>
		public enum TypeWord
		{
			LESSON = NetChildCommand.SUB_GET_CHILD_REWARD,
		}

		/// <summary>
		/// 本代理通知其观察者的状态
		/// </summary>
		public enum MissionStatus
		{
			//已学课程概况更新，刷新课程项
			SYNC_ITEM_RENDERER = Consts.PROXY_NOTICE_LEARND_SIGIN_DATA,
		}

		/// <summary>
		/// 代理数据的类型：视频课的等级，以及星星控制的子命令
		/// </summary>
		public enum ProxyTypeEum
		{
			VideoGame = STATE_GAME_VIDEO_LESSON,
			StarControl = 9,
		}

		/// <summary>
		/// Cached level count. Zero means not yet read from the client config; see AllLevelCount.
		/// </summary>
		int mAllLevelCount;
		int mCurMaxBalloonCount;
		bool mIsGetCurrentWord;
		/// <summary>
		/// Receives the game and stage IDs chosen by SetGroupGameGameIdStageId.
		/// </summary>
		IGameDataInfo mCurGameData;
		IMissionDataOperater mMissionDataOperater;

		ProfileProxy mProfileProxy;
		PlayerLocalData mPlayerLocalData;
		ModelConfigBase mGameBase;
		ModelConfigBase mGameGroupRelateBase;
		ProxyEnMissonsWordsOperater mWordsOperater;

		public bool IsSpeakEnglish = true;

		/// <summary>
		/// -1 means no song has been chosen. CurSongId then derives a song from the level-2 mission
		/// data.
		/// </summary>
		int mCurSongId = -1;

		/// <summary>
		/// Local-storage key for the balloon count. InitProxy replaces it with a key built from the
		/// profile when a profile proxy exists.
		/// </summary>
		string mBalloonKey = "Balloon";
		string mCurrentLetter = string.Empty;
		string mCurrentWordId = string.Empty;

		ChildCourseProgressDataOperater mCourseProgressOperater;
		ModelConfigBase picbookConf;

		public ProxyEnMissions() : base((int)ProxyEnum.kMissionsEn)
		{
		}

		public override void InitProxy()
		{
			base.InitProxy();
			mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)ProxyEnum.kProfile);
			if (mProfileProxy != null)
			{
                // Builds the key from the profile's CellPhone value, so each profile keeps its own
                // stored balloon count.
                mBalloonKey = mProfileProxy.CellPhone.Append("_", "BalloonCount");
			}

			if (mPlayerLocalData == null)
			{
				mPlayerLocalData = Singletons<PlayerLocalData>.Instance;
			}
			// Creates an empty record. The properties that forward to MissionData depend on this
			// before SetCurrentMissionData supplies real data.
			this.MissionData = new MissionData();
			mCurMaxBalloonCount = mPlayerLocalData.GetLocalIntData(mBalloonKey);
			// A stored value of -1 is turned into 0 so that the count starts at zero.
			if(mCurMaxBalloonCount == -1 )
			{
				mCurMaxBalloonCount = 0;
			}
		}

		protected override TabelSource[] TabelSourceList
		{
			get
			{
				// The array is built on the first read and cached. Each entry pairs a table ID
				// with an asset bundle path and the JSON file inside it, split between the main
				// config bundle and the video-game bundle.
				if (mTabelSourceList == null)
				{
					mTabelSourceList = new TabelSource[]
					{
						new TabelSource((int)ConfigTableEnum.kSetting,"main_confs/main_confs.ab","en_setting.json"),
						new TabelSource((int)ConfigTableEnum.kGame,"main_confs/main_confs.ab","en_game.json"),
						new TabelSource((int)ConfigTableEnum.kGameRelateV1,"main_confs/main_confs.ab","en_game_relate_v1.json"),
						new TabelSource((int)ConfigTableEnum.kGameRelate,"main_confs/main_confs.ab","en_game_relate.json"),
						new TabelSource((int)ConfigTableEnum.kWordClassify,"main_confs/main_confs.ab","en_word_classify.json"),
						new TabelSource((int)ConfigTableEnum.kStage,"main_confs/main_confs.ab","en_stage.json"),
						new TabelSource((int)ConfigTableEnum.kWord,"main_confs/main_confs.ab","en_word.json"),
						new TabelSource((int)ConfigTableEnum.kWordContrast,"main_confs/main_confs.ab","en_word_contrast.json"),
						new TabelSource((int)ConfigTableEnum.kWordGroup,"main_confs/main_confs.ab","en_word_group.json"),
						new TabelSource((int)ConfigTableEnum.kStageSubject,"main_confs/main_confs.ab","en_stage_subject.json"),
						new TabelSource((int)ConfigTableEnum.kCStageRes,"main_confs/main_confs.ab","en_c_stage_res.json"),
						new TabelSource((int)ConfigTableEnum.kCWordRes,"main_confs/main_confs.ab","en_c_word_res.json"),
						new TabelSource((int)ConfigTableEnum.kWsList,"main_confs/main_confs.ab","en_ws_list.json"),
						new TabelSource((int)ConfigTableEnum.kWsRelate,"main_confs/main_confs.ab","en_ws_relate.json"),
						new TabelSource((int)ConfigTableEnum.kWsRelateH5,"main_confs/main_confs.ab","en_ws_relate_h5.json"),
						new TabelSource((int)ConfigTableEnum.kReviewRandomRelate,"main_confs/main_confs.ab","en_review_random_relate.json"),
						new TabelSource((int)ConfigTableEnum.kAssessGameGroupRelate,"main_confs/main_confs.ab","en_assess_game_group_relate.json"),
					    new TabelSource((int)ConfigTableEnum.kStore,"main_confs/main_confs.ab","en_store.json"),
						new TabelSource((int)ConfigTableEnum.kPicbookCard,"main_confs/main_confs.ab","en_picbook_card.json"),
						new TabelSource((int)ConfigTableEnum.kPicbookLessons,"main_confs/main_confs.ab","en_picbook_lessons.json"),
						new TabelSource((int)ConfigTableEnum.kPicbookModuleConfig,"main_confs/main_confs.ab","en_picbook_module_config.json"),
						new TabelSource((int)ConfigTableEnum.kPicbookModuleCardConfig,"main_confs/main_confs.ab","en_picbook_module_card_config.json"),


						// 游戏视频课的资源
                        new TabelSource((int)ConfigTableEnum.kVideogameHint, "en_videogame_conf/en_videogame_conf.ab", "en_videogame_hint_conf.json"),
                        new TabelSource((int)ConfigTableEnum.kVideogame,"en_videogame_conf/en_videogame_conf.ab","en_videogame_conf.json"),
                        new TabelSource((int)ConfigTableEnum.kPicturebookQuickgame,"en_videogame_conf/en_videogame_conf.ab","en_picturebook_quickgame.json"),
                        new TabelSource((int)ConfigTableEnum.kVideogameReview,"en_videogame_conf/en_videogame_conf.ab","en_videogame_review.json"),
                        new TabelSource((int)ConfigTableEnum.kPicturebookSubtitle,"en_videogame_conf/en_videogame_conf.ab","en_picturebook_subtitle.json"),
                        new TabelSource((int)ConfigTableEnum.kVideogameWsSort,"en_videogame_conf/en_videogame_conf.ab","en_videogame_ws_sort.json"),
                        new TabelSource((int)ConfigTableEnum.kPicturebookAnswer,"en_videogame_conf/en_videogame_conf.ab","en_picturebook_answer.json"),
                        new TabelSource((int)ConfigTableEnum.kPicturebookSentence,"en_videogame_conf/en_videogame_conf.ab","en_picturebook_sentence.json"),
					};
				}
				return mTabelSourceList;
			}
		}

		/// <summary>
		/// 构建数据
		/// </summary>
		public T BuildDataOperater<T>() where T : IDataOperater, new()
		{
			// Creates the operater and hands it this proxy through a local, because SetData takes
			// the proxy by ref.
			var operater = new T();
			IProxyGame proxy = this;
			operater.SetData(ref proxy);
			return operater;

		}

        /// <summary>
        /// These are the binder names this proxy publishes. recommendLessonDecs and
        /// recommendLessonTitle are set in UpdateRecommendLessonInfo, and lessonSettingInited is
        /// set in AllLevelCount.
        /// </summary>
        public string[] BinderNames { get; } = { "recommendLessonDecs", "recommendLessonTitle", "UpdatePicbookUnlockCount","lessonSettingInited" };
		public string CurrentLockedWord { get; private set; } = string.Empty;

		public KeyValueList<int, int> CurPicbookReadingScore { get; private set; } = new KeyValueList<int, int>();
		public KeyValueList<int, int> TotalOnePicbookReadingScore { get; private set; } = new KeyValueList<int, int>();

		public LearndSiginData LearndSiginData { get; private set; } = new LearndSiginData();

		public List<int> ChildSongPointIdList { get; set; }

		/// <summary>
		/// 自动登录
		/// </summary>
		/// <value><c>true</c> if auto login; otherwise, <c>false</c>.</value>
		public bool AutoLogin { get; set; }

		/// <summary>
		/// 是否不是从主课程页直接进入游戏，现存有从绘本列表进入游戏的情况。
		/// </summary>
		/// <value><c>true</c> if is not from mainest; otherwise, <c>false</c>.</value>
		public bool IsNotFromMainest { get; set; }

		/// <summary>
		/// 能否显示奖品气泡
		/// </summary>
		/// <value><c>true</c> if can show bubble; otherwise, <c>false</c>.</value>
		public bool canShowBubble { get; set; }

		public int VideoGameTheme
		{
			get
			{
				return GetLetterTheme();
			}
		}

		public bool IsInEvaState { get; set;}
		public bool IsInEvaGame { get; set; }
		public bool IsNextGroup { get; }

		/// <summary>
		/// 是否已经获取到下一个游戏组
		/// </summary>
		/// <value><c>true</c> if is get game next step; otherwise, <c>false</c>.</value>
		public bool IsGetGameNextStep { get; set; }

		/// <summary>
		/// 是否已经上报了分组游戏。根据这个状态判断，是继续下一个单元的数据，还是正常请求下一个游戏。
		/// </summary>
		/// <value><c>true</c> if is report game; otherwise, <c>false</c>.</value>
		public bool IsReportGame { get; set; }

		/// <summary>
		/// 当前游戏在课程中所处的顺序
		/// </summary>
		/// <value>The current game sort.</value>
		public int CurGameSort { get; set;}
		public int CurLessonStarNum { get; set; }
		public int CurLessonTotalStar { get; set; }
		public int CurLessonTheme { get; set; }

        /// <summary>
		/// 当前课程组的单词列表。
		/// </summary>
		/// <value>The current group word list.</value>
		public KeyValueList<int, string> CurGroupWords { get; set; }

        /// <summary>
        /// 主界面列表的当前项数据
        /// </summary>
        /// <value>The main item data.</value>
        public LessonViewItemData MainItemData { get; set; }

		public int NextLessonID { get; set; }

		/// <summary>
		/// Finds where the current game sits in its lesson by looking up relate_sort for the pair
		/// of word ID and game ID. For example, wordIDs {"12"}, gameIDs {"3"} and level 2 scan the
		/// kGameRelate table for en_word_id 12 with game_id 3; 0 is returned when no row matches.
		/// </summary>
		public int GetCurGameSort()
		{
			int wordId = 0;
			int gameId = 0;
			int level = 1;
			// Word and level are taken together. Without word IDs the word stays 0 and the level
			// stays at its default of 1.
			if (MissionData.wordIDs != null)
			{
				wordId = int.Parse(MissionData.wordIDs[0]);
				level = MissionData.level;
			}
			if (MissionData.gameIDs != null)
			{
				// A group of several games is looked up with game ID 0.
				if (MissionData.gameIDs.Length == 1)
				{
					gameId = int.Parse(MissionData.gameIDs[0]);
				}
				else
				{
					gameId = 0;
				}

			}

			ModelConfigBase gameRelate = null;
			// Level 1 reads the V1 relate table and level 2 reads kGameRelate. No other level
			// selects a table.
			if (level == 1)
			{
				gameRelate = GetTabelModel((int)ConfigTableEnum.kGameRelateV1);
			}
			else if (level == 2)
			{
				gameRelate = GetTabelModel((int)ConfigTableEnum.kGameRelate);
			}

			var gameConfig = gameRelate.Source;
			int configCount = gameConfig.Count;
			for (int i = 0; i < configCount; i++)
			{
				if ((int)gameConfig[i]["en_word_id"].f == wordId && (int)gameConfig[i]["game_id"].f == gameId)
				{
					return (int)gameConfig[i]["relate_sort"].f;
				}
			}

			return 0;
		}

		public string CurStudyWordId
		{
			get;
			set;
		}

		/// <summary>
		/// 当前学习课程的ID
		/// </summary>
		/// <value>The cur study group identifier.</value>
		public int CurStudyGroupId { get; set; }
		public int CurPicbookLessonID { get; set; }
		public int CurLessonType { get; set; }

		public int gameGroupIndex { get; set; }
		MissionData MissionData { get; set; }

		public int TeacherID
		{
			get;
			private set;
		}

		public int LetterLessonWsID { get; set; }

		public bool IsOpenChildSongBackMenuBtn { get; set; }

		public void ResetCurrentWord()
		{
			mIsGetCurrentWord = false;
		}

		JSONObject GetGameInfo(int gameId)
		{
			JSONObject gameInfo = null;
			GetTabelModel((int)ConfigTableEnum.kGame).GetValue(ref gameInfo, gameId.ToString());
			return gameInfo;
		}

		/// <summary>
		/// Collects stage IDs from the kCStageRes table. The default of -1 returns every row's id,
		/// while any other value keeps only rows whose lesson_id matches. An absent table yields an
		/// empty list.
		/// </summary>
		public List<int> GetAllStageIds(int _lessonId = -1)
        {
			List<int> _idList = new List<int>();
            var _model = GetTabelModel((int)ConfigTableEnum.kCStageRes);
            if (_model != null)
            {
                var _source = _model.Source;
                for (int i = 0,iMax = _source.Count; i < iMax; i++)
                {
					var _temObj = _source[i];
                    if (_lessonId != -1)
                    {
						if ((int)_temObj["lesson_id"].f == _lessonId)
						{
							_idList.Add((int)_temObj["id"].f);
						}
                    }
                    else
                    {
						_idList.Add((int)_temObj["id"].f);
                    }
                }
            }
			return _idList;
        }

		/// <summary>
		/// 根据游戏的ID随机选取一个合法的Stage
		/// </summary>
		/// <returns>The stage identifier from game identifier.</returns>
		/// <param name="_gameId">游戏ID</param>
		string GetStageIdFromGameId(string _gameId)
		{
			if (mGameBase == null)
			{
				mGameBase = GetTabelModel((int)ConfigTableEnum.kGame);
			}
			List<JSONObject> _list = new List<JSONObject>();
			// Fills the list with the candidate stage entries stored under this game ID in the
			// kGame table.
			mGameBase.GetValue(ref _list, _gameId);
			int count = _list.Count;
			// The integer overload of Random.Range excludes its upper bound, so with three
			// candidates the index is 0, 1 or 2.
			int _index = UnityEngine.Random.Range(0, count);
			return ((int)_list[_index].f).ToString();
		}

		/// <summary>
		/// 组类型的游戏服务端不下发游戏ID和StageID，需要客户端去决定使用哪款游戏，对应的stage是啥。这里去计算最终的配置。
		/// </summary>
		/// <param name="_key">Key.</param>
		void SetGroupGameGameIdStageId(string _key, int _pairValue)
		{
			// Loads and caches the group relate table on first use.
			if (mGameGroupRelateBase == null)
			{
				mGameGroupRelateBase = GetTabelModel((int)ConfigTableEnum.kAssessGameGroupRelate);
			}

			var jsonObj = mGameGroupRelateBase.Source;
			List<JSONObject> _list = new List<JSONObject>();

			// Keeps every row whose _key column equals _pairValue. Each kept row yields one game
			// in the group.
			for (int i = 0, iMax = jsonObj.Count; i < iMax; i++) {
				if ((int)jsonObj[i][_key].f == _pairValue) {
					_list.Add (jsonObj [i]);
				}
			}
				
			int count = _list.Count;
			string[] gameIdStrs = new string[count];
			string[] stageIdStrs = new string[count];
			// Index i of the two arrays stays paired: a game is picked at random from the row's
			// candidates, and then a stage is picked at random for that game.
			for (int i = 0; i < count; i++) {
				int _id = (int)_list [i] ["id"].f;
				List<JSONObject> _jsonList = new List<JSONObject> ();
				mGameGroupRelateBase.GetValue (ref _jsonList, _id.ToString ());

				int _count = _jsonList.Count;

				int _index = UnityEngine.Random.Range (0, _count);
				int _gameId = (int)_jsonList [_index].f;
				gameIdStrs [i] = _gameId.ToString ();
				stageIdStrs [i] = GetStageIdFromGameId (_gameId.ToString ());
			}

			mCurGameData.SetGameIDs(gameIdStrs);
			mCurGameData.SetStageIDs(stageIdStrs);
		}

		/// <summary>
		/// A record with more than one game ID counts as a group. This needs gameIDs to be
		/// non-null.
		/// </summary>
		public bool GetGameIsGroup()
		{
			return MissionData.gameIDs.Length > 1;
		}

		/// <summary>
		/// 获取辅音字母所在的主题
		/// </summary>
		/// <returns>The letter theme.</returns>
		/// <param name="letterId">字母ID</param>
		public int GetLetterTheme(int letterId = -1)
		{
			// Letters found in none of the four lists keep theme 2. The lists together cover the
			// IDs 1 to 26.
			int theme = 2;
			int letter;
			// With the default of -1, the letter is the first true word parsed as an integer. For
			// example, letter 9 gives theme 2 and letter 12 gives theme 3.
			if (letterId == -1)
			{
				letter = int.Parse(TrueWords[0]);
			}
			else
			{
				letter = letterId;
			}
			List<int> theme1 = new List<int>() { 10, 14, 17, 18, 21, 22, 24 };
			List<int> theme2 = new List<int>() { 06, 09, 15, 19, 23, 25 };
			List<int> theme3 = new List<int>() { 01, 03, 04, 07, 08, 12, 16 };
			List<int> theme4 = new List<int>() { 02, 05, 11, 13, 20, 26 };
			if (theme1.Contains(letter))
			{
				theme = 1;
			}
			else if (theme2.Contains(letter))
			{
				theme = 2;
			}
			else if (theme3.Contains(letter))
			{
				theme = 3;
			}
			else if (theme4.Contains(letter))
			{
				theme = 4;
			}
			return theme;
		}

		/// <summary>
		/// 课程出错数，用于统计
		/// </summary>
		public int[] MissCount { get; set; }

		public void SetMissCount(int index, int missCount)
		{
			// Negative indexes are clamped to 0. Index 0 allocates a new array sized to StageIDs,
			// so each run must start with index 0 before later indexes are written.
			index = Mathf.Max(0, index);
			if (index == 0)
			{
				MissCount = new int[StageIDs.Length];
			}
			MissCount[index] = missCount;
		}

		/// <summary>
		/// 获取当前的字母ID
		/// </summary>
		/// <value>The current letter.</value>
		public string CurrentLetter
		{
			get
			{
				// Every read looks up the w_name of the first true word in the word contrast table
				// and overwrites the cached string.
				GetTabelModel((int)ConfigTableEnum.kWordContrast).GetValue(ref mCurrentLetter, TrueWords[0], "w_name");
				return mCurrentLetter;
			}
		}

		/// <summary>
		/// 一个游戏是否由多个游戏组组成， 主要针对辅音字母
		/// </summary>
		/// <value><c>true</c> if is last game group; otherwise, <c>false</c>.</value>
		public bool IsLastGameGroup
		{
			get
			{
				// True when the index points at the last entry of GameIDs. With three game IDs
				// that is index 2.
				return gameGroupIndex == GameIDs.Length - 1;
			}
		}
		/// <summary>
		/// 当前游戏的wordid列表
		/// </summary>
		/// <value>The words.</value>
		public string[] Words
		{
			get {
				// The first read after ResetCurrentWord records the first word ID.
				// CurrentLockedWord is set only while it is still empty, so later words do not
				// replace it.
				if (!mIsGetCurrentWord)
				{
					mIsGetCurrentWord = true;
					if (MissionData.wordIDs.Length > 0)
					{
						mCurrentWordId = MissionData.wordIDs[0];
					}
					if(string.IsNullOrEmpty(CurrentLockedWord))
					{
						CurrentLockedWord = mCurrentWordId;
					}
				}
				return MissionData.wordIDs; 
			}
			set 
			{
				// Setting the words does not reset the capture flag; only ResetCurrentWord does.
				MissionData.wordIDs = value; 
			}
		}

		public string[] WordIDs
		{
			// Same storage as Words, but reading it has no side effects.
			get { return MissionData.wordIDs; }
			set
			{
				MissionData.wordIDs = value;
			}
		}

		/// <summary>
		/// 真实的单词
		/// </summary>
		/// <value>The true words.</value>
		public string[] TrueWords
		{
			get {

				// Builds a new array on every read. Each word ID is mapped through the mission
				// data operater.
				string[] _wordIDs = MissionData.wordIDs;
				int _count = _wordIDs.Length;
				string[] _trueWordIDs = new string[_count];
				string _wordId;
				for (int i = 0; i < _count; i++)
				{
					_wordId = _wordIDs[i];
					_trueWordIDs[i] = MissionDataOperater.GetCurTureWord(_wordId);
				}
				return _trueWordIDs;
			}
		}

		public List<string> PlayedWordList
		{
			get
			{
				ProxyEnMissions proxy = this;
                return WordsDataOperater.GetPlayedWord(ref proxy);
			}
		}
		public string GroupID
		{
			get { return MissionData.groupID; }
			set { MissionData.groupID = value; }
		}
		public int Level
		{
			get { return MissionData.level; }
			set { MissionData.level = value; }
		}
		public int GameType {
			get { return MissionData.gameType; }
			set { MissionData.gameType = value; }
		}

		/// <summary>
		/// 回顾课程ID
		/// </summary>
		/// <value>The review group identifier.</value>
		public int ReviewGroupId
		{
			get
			{
				int _groupId = 0;
				// The first true word "1" to "5" maps to group 5 to 9. Any other word gives 0; for
				// example "3" gives 7.
				switch (TrueWords[0])
				{
					case "1":
						_groupId = 5;
						break;
					case "2":
						_groupId = 6;
						break;
					case "3":
						_groupId = 7;
						break;
					case "4":
						_groupId = 8;
						break;
					case "5":
						_groupId = 9;
						break;
				}

				return _groupId;
			}
		}

		public int CurSongId
		{
			get
			{
				// While no song is set, the value is derived on every read from the level-2
				// mission data's main lesson ID and is not cached. It is 0 when that record has no
				// word IDs.
				if (mCurSongId < 0)
				{
					var _missonDatat = GetMissionDataByLevel(2);
					string _lessonId = _missonDatat.GetMainLessonID();
					if (!string.IsNullOrEmpty(_lessonId))
					{
						return int.Parse(_lessonId);
					}
					return 0;
				}
				return mCurSongId;
			}
			set
			{
				mCurSongId = value;
			}
		}

		/// <summary>
		/// Puts CurSongId back into the derived mode.
		/// </summary>
		public void ResetCurrentSongID()
		{
			mCurSongId = -1;
		}

		/// <summary>
		/// 一个游戏包含了多个游戏
		/// </summary>
		/// <value>The game types.</value>
		public string[] GameIDs
		{
			get
			{
				return MissionData.gameIDs;
			}
			set
			{
				MissionData.gameIDs = value;
			}
		}

		public string[] StageIDs
		{
			get
			{
				return MissionData.stageIDs;
			}
			set
			{
				MissionData.stageIDs = value;
			}
		}

		public string[] StageSubjectIDs
		{
			get
			{
				return MissionData.stageSubjectIDS;
			}
		}

		/// <summary>
		/// 当前游戏所在的abName
		/// </summary>
		public string CurGameABName {
			get;
			set;
		}

		public int CurMaxBalloonCount {
			get
			{
				return mCurMaxBalloonCount;
			}
			// The value is saved locally before the field is updated, so the stored and in-memory
			// counts stay the same.
			set
			{
				//保存本地
				mPlayerLocalData.UpdateLocalData(mBalloonKey, value);
				mCurMaxBalloonCount = value;
			}
		}
		/// <summary>
		/// 每个Word包含的游戏组合类型ID，不能在StageSubject中处理
		/// 配置表里标识是一个游戏还是包含多个游戏
		/// </summary>
		/// <value>The en game relate identifier.</value>
		public int EnGameRelateId
		{
			get
			{
				return MissionData.gameRelateId;
			}
		}

		public bool IsNewLessonToday
		{
			get;
			set;
		}

		/// <summary>
		/// IProxyMission interface
		/// </summary>
		public IMissionDataOperater MissionDataOperater
		{
			get
			{
				// Created on first access and bound to this proxy.
				if (mMissionDataOperater == null)
				{
					mMissionDataOperater = new MissionDataOperater();
					IProxyGame proxy = this;
					mMissionDataOperater.SetData(ref proxy);
				}
				return mMissionDataOperater;
			}
		}

		public void SetCurrentMissionData(GetNextStepRequester requster, IMissionDataOperater dataOperater)
		{
			// The record for the requester's level replaces the current one only when the operater
			// returns one. The two notices are sent in either case.
			var currentMissionData = dataOperater.GetMissioDataByLevel(requster.Level);
			if (currentMissionData != null)
			{
				MissionData = currentMissionData;
			}
			ApplicationExtensions.Notify(this, Consts.PROXY_NOTICE_UPDATE_MAINEST_CHECKIN);
			ApplicationExtensions.Notify(this, Consts.PROXY_NOTICE_UPDATE_COURSE_PRGRESS);
		}

		public ProxyEnMissonsWordsOperater WordsDataOperater
		{
			get
			{
				if (mWordsOperater == null)
				{
					mWordsOperater = BuildDataOperater<ProxyEnMissonsWordsOperater>();
				}
				return mWordsOperater;
			}
		}

		//IProxyMission interface end

		/// <summary>
		/// 课程列表开始相关逻辑
		/// </summary>
		#region courseLearnd
		public int GetMainLessonID()
		{
			// Falls back to lesson 1 when there is no record or no word ID.
			var _value = MissionData != null ? MissionData.GetMainLessonID() : string.Empty;
			if (!string.IsNullOrEmpty(_value)){
				return int.Parse(_value);
			}
			return 1;
		}

		/// <summary>
		/// 课程完成状态来源: 服务器主动拉取
		/// </summary>
		/// <returns>The recommend mission data.</returns>
		public MissionData GetEvaluationMissionData()
		{
			// The level comes from the profile proxy found in InitProxy.
			var _missLevel = mProfileProxy.EvaluationLevel;
			var _missionData = GetMissionDataByLevel(_missLevel);

			return _missionData;
		}

		public MissionData GetRecommendMissionData()
		{
			// The level is the player's previously learned level, read through LearnOverviewData.
			var _missLevel = LearnOverviewData.GetRecommendLevel();
			var _missionData = GetMissionDataByLevel(_missLevel);

			return _missionData;
		}

		public MissionData GetMissionDataByLevel(int level)
		{
			return MissionDataOperater.GetMissioDataByLevel(level);
		}			

		/// <summary>
		/// 绘本课需要的数据
		/// </summary>
		/// <param name="lessonType">Lesson type</param>
		/// <param name="picId">Lesson的绘本Id</param>
		public int GetLessonMaxStarNum(int lessonType, int picId = -1)
		{
			int starNum = 0;
			switch (lessonType)
			{
				case (int)LessonType.kLetter:
				case (int)LessonType.kWord:
					// Letter and word lessons have a fixed limit of 30 stars, song lessons 12, and
					// any other type 0.
					starNum = 30;
					break;
				case (int)LessonType.kBook:
					if (picbookConf == null)
					{
						picbookConf = GetTabelModel((int)ConfigTableEnum.kPicturebookQuickgame);
					}
					int card_num = 0;
					string content = "";
					bool is_read_picname = false;
					// The picture-book entry is looked up by picId as a string. content and
					// is_read_picname decide the card count.
					picbookConf.GetValue(ref content, picId.ToString(), "content");
					picbookConf.GetValue(ref is_read_picname, picId.ToString(), "is_read_picname");
					if (!string.IsNullOrEmpty(content))
					{
						// Each ';'-separated segment counts as one card, and a trailing ';' adds
						// an empty segment that also counts.
						string[] contentStrs = content.Split(';');
						if (contentStrs != null)
						{
							card_num = contentStrs.Length;
						}
					}
					card_num = is_read_picname ? card_num + 1 : card_num;
					// Each card is worth 3 stars on top of a base of 21. For example, "a;b;c" with
					// is_read_picname true gives 4 cards and 33 stars.
					starNum = card_num * 3 + 21;    //调整上限
					break;
				case (int)LessonType.kSong:
					starNum = 12;
					break;
			}
			return starNum;
		}

        public LearndLessonData LearnOverviewData
        {
            get;
            private set;
        } = new LearndLessonData();

        public LessonOverviewData RecommendLesson
        {
            get;
            private set;
        } = new LessonOverviewData();

        public LessonOverviewData QuickEnterLesson
        {
            get;
            private set;
        } = new LessonOverviewData();

        /// <summary>
        /// Calls the progress operater directly, so it relies on an earlier call having created it.
        /// </summary>
        public void SyncCourseCountRest(int level)
		{
			mCourseProgressOperater.SetCourseCountRest(level);
		}

		public int AllCourseRest
		{
			get
			{
				// Returns 0 before the progress operater exists and does not create it, unlike
				// TotalCourseCount.
				if (mCourseProgressOperater == null)
				{
					return 0;
				}
				return mCourseProgressOperater.CourseCountRest;
			}
		}

		/// <summary>
		/// 完成一次目标完成度更新
		/// </summary>
		/// <param name="level">Level.</param>
		public void CourseLearnd(int level)
		{
			if (mCourseProgressOperater != null)
			{
				mCourseProgressOperater.CourseLearnd(level);
			}
		}

		/// <summary>
		/// Looks up the recommended level and lesson, records the progress on the entry, copies its
		/// titles into RecommendLesson and pushes them to the binders.
		/// </summary>
		public void SyncRecomendData(int leanrdProgress)
		{
			int level = LearnOverviewData.LevelLearnd;
			int lessonId = LearnOverviewData.LessonLearnd;
			var courseInfo = GetChildCourseByLessonID(level, lessonId);
			courseInfo.LearndProgress = leanrdProgress;
			RecommendLesson.UpdateDataFromCourseProgressData(courseInfo);
			UpdateRecommendLessonInfo();

		}

		public T GetStaticstiableValue<T>(string keyField, out int retInt, out float retFloat)
		{
			retInt = 0;
			retFloat = 0;
			T retValue = default(T);
			// "AllCourseLearnd" is the only key handled; it fills retInt. The returned value is
			// always default(T), and retFloat is always 0.
			if (keyField == "AllCourseLearnd")
			{
				retInt = AllCourseLearnd;
			}
			return retValue;
		}

		/// <summary>
		/// 当前已经完成的课程数。
		/// </summary>
		/// <value>The all course learnd.</value>
		public int AllCourseLearnd
		{
			get
			{
				if (mCourseProgressOperater == null)
				{
					return 0;
				}
				return mCourseProgressOperater.AllLearnd;
			}
		}

		/// <summary>
		/// Gets the all level count.
		/// </summary>
		/// <value>The all level count.</value>
		public int AllLevelCount
		{
			get
			{
				// A zero count is read again on every access, so a missing config, or a value of
				// 0, is retried the next time.
				if (mAllLevelCount == 0)
				{
					var _temObj = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LessonLevelsSetting");
					if (_temObj != null)
					{
						var count = (int)(_temObj["actived_max_level"].f);
						mAllLevelCount = count;

						// Tells the lessonSettingInited binder the number of active levels once it
						// is known.
						ApplicationExtensions.ChangeDataByBinderName(this, "lessonSettingInited", mAllLevelCount.ToString());
					}
				}
				return mAllLevelCount;
			}
		}

		public int TotalCourseCount
		{
			get
			{
				CheckCourseProgressOperaterNotEmpty();
				return mCourseProgressOperater.TotalCourseCount;
			}
		}

		public List<ArchInfo> ArchInfos
		{
			get;
			private set;
		}

		public void SetChildLessonReport(List<ArchInfo> archinfos)
		{
			ArchInfos = archinfos;
			this.Notify((int)ProxyNoticeEnMission.CHILD_LESSON_REPORT);
		}

		//课程的进度数据相关
		public List<bool> GetChildrenSongsCourseData(int level)
		{
			CheckCourseProgressOperaterNotEmpty();
			return mCourseProgressOperater.GetChildrenSongsCourseData(level);
		}

		public void AddChildCourseProgressData(int level, List<ChildCourseProgressInfo> value)
		{
			CheckCourseProgressOperaterNotEmpty();
			mCourseProgressOperater.AddChildCourseProgressData(level, value);
		}

		public void CheckCourseLockFlag(int level)
		{
			CheckCourseProgressOperaterNotEmpty();
			mCourseProgressOperater.CheckCourseLockFlag(level);
		}

        /// <summary>
        /// 服务器下发的520个课程数据是否完全初始还
        /// </summary>
        /// <returns><c>true</c> if this instance is all course progress data init; otherwise, <c>false</c>.</returns>
		public bool IsAllCourseProgressDataInit()
		{
			CheckCourseProgressOperaterNotEmpty();
			// True only when the number of levels held by the operater equals the active level
			// count from the config.
			return AllLevelCount == mCourseProgressOperater.CourseProgressDatasRealSize();
		}

		public List<ChildCourseProgressInfo> GetChildCourseProgressData(int level)
		{
			CheckCourseProgressOperaterNotEmpty();
			return mCourseProgressOperater.GetChildCourseProgressData(level);
		}

		public ChildCourseProgressInfo GetCourseProgressDataByID(int level, int wordID)
		{
			CheckCourseProgressOperaterNotEmpty();
			return mCourseProgressOperater.GetCourseProgressDataByID(level, wordID);
		}
		/// <summary>
		/// Creates the progress operater on first need and binds it to this proxy. Every accessor
		/// that calls this can be used before any progress data arrives.
		/// </summary>
		void CheckCourseProgressOperaterNotEmpty()
		{
			if (mCourseProgressOperater == null)
			{
				mCourseProgressOperater = new ChildCourseProgressDataOperater();
				mCourseProgressOperater.SetProxy(this);
			}
		}

		public CourseCountInfo GetCourseCountInfoByLevel(int level)
		{
			CheckCourseProgressOperaterNotEmpty();
			var courseCountInfos = mCourseProgressOperater.CourseCountInfo;
			int realSize = courseCountInfos.Count;
			// Levels start at 1, so level 1 reads index 0. A level past the end of the list
			// returns the default CourseCountInfo.
			int index = level - 1;
			if (realSize <= index)
			{
				return default(CourseCountInfo);
			}
			return courseCountInfos[index];
		}

		public int GetAllCourseTotal()
		{
			if (mCourseProgressOperater == null)
			{
				return 0;
			}
			return mCourseProgressOperater.TotalCourseCount;
		}

		/// <summary>
		/// 根据一个课程的ID，挑去完整的课程信息
		/// </summary>
		/// <returns>The child course by lesson I.</returns>
		/// <param name="level">Level.</param>
		/// <param name="lessonID">Lesson I.</param>
		public ChildCourseProgressInfo GetChildCourseByLessonID(int level, int lessonID)
		{
			ChildCourseProgressInfo _courseInfo = new ChildCourseProgressInfo();
			List<ChildCourseProgressInfo> courseProgresses = GetChildCourseProgressData(level);
			if (courseProgresses != null)
			{
				// When no entry matches, a new empty info is returned, as it is for an empty or
				// null list.
				for (int i = 0, iMax = courseProgresses.Count; i < iMax; i++)
				{
					// The first entry whose word_id matches is used.
					if (courseProgresses[i].word_id == lessonID)
					{
						_courseInfo = courseProgresses[i];
						break;
					}
				}
			}
			return _courseInfo;
		}

		/// <summary>
		///是否创建了一个新的课程
		/// </summary>
		/// <param name="levelBeforeSave"></param>
		/// <param name="wordsBeforeSave"></param>
		public void UpdateCourseAfterGetNextStepData(int levelBeforeSave, ref string[] wordsBeforeSave)
		{
			string[] wordIDs = MissionData.wordIDs;
			int _length = wordIDs.Length;
			int backUpCount = wordsBeforeSave.Length;
			bool _newCourse = false;
			// The course counts as new when the lengths differ or any position differs. For
			// example, a saved {"4","5"} against the current {"4","6"} is new, while the same two
			// IDs in the same order are not.
			if (_length == backUpCount)
			{
				int _minLength = Mathf.Min(_length, backUpCount);
				for (int i = 0; i < _minLength; i++)
				{
					_newCourse = wordIDs[i] != wordsBeforeSave[i];
					if (_newCourse)
					{
						break;
					}
				}
			}
			else
			{
				_newCourse = true;
			}
			if (_newCourse)
			{
				// The completed course is counted against the level in effect before the save, not
				// the current one.
				CourseLearnd(levelBeforeSave);
			}
		}

		/// <summary>
		/// 完成一次下一课请求更新相应的条件。主页在某一游戏组完成后，会更新推荐课程。
		/// </summary>
		public void UpdateRecommendLessonInfo()
		{
			// Because of the "lesson " prefix, the ID string is never empty. Only an empty lesson
			// name takes the early branch.
			string recommendLessonId = "lesson " + RecommendLesson.GetLessonMainTitleForMainest();
			string recommendLessonName = RecommendLesson.GetLessonSecondTitleForMainest();

			if (string.IsNullOrEmpty(recommendLessonId) || string.IsNullOrEmpty(recommendLessonName))
			{
				// With no name yet, the mission data operater is registered as an observer
				// instead, and no binders or notices are updated.
				Register(this.MissionDataOperater as IObserver);
				return;
			}
            this.ChangeDataByBinderName("recommendLessonDecs", recommendLessonId);
			this.ChangeDataByBinderName("recommendLessonTitle", recommendLessonName);
			// Both notices are sent only after the two binders hold the new text.
			this.Notify((int)ProxyNoticeEnMission.RECOMMEND_LESSON);
			this.Notify((int)ProxyNoticeEnMission.PROCESS_UPDATE);
		}

		#endregion courseLearnd
	}
}
