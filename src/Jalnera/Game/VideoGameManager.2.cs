using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using LocalPlayer = Jalnera.Game.VideoPlayerController;
using RenderHeads.Media.AVProVideo;
using Jalnera.Game.Components.TenonGameFacade.VideoGame2;
using AudienceGame.Events;
using Jalnera.Applications.Components;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework;
using Jalnera.Framework.Attributes;
using Jalnera.Framework.AudioData;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Times;
using Jalnera.Applications.Controllers;
using Jalnera.Framework.Pools;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 特殊参数
    /// </summary>
    public class VideoGamePageParam : IUIEventArg, IPoolItem
    {
        /// <summary>
        /// Level selects the video set in VideoNameConsts: 1 letter, 2 phonics, 3 picture book.
        /// </summary>
        public int level = 0;
        public int curVideoGameReadyId = 0;
        public string currentWord;

        public int picturebookId = 0;
        public bool isExperience = false;

        public IUIAgent mPicturebookUI;
        public void Clean()
        {

        }
        public void Revert()
        {

        }

        #region IUIEventArg
        /// <summary>
        /// Fixed UI identity: the setter only logs and never changes the returned name.
        /// </summary>
        public string UIName
        {
            get
            {
                return "VideoGameManager";
            }
            set
            {
                Singletons<Tester>.Instance.Log(-1, "warning: Do nothing when UIName property be set to " + value);
            }
        }

        public string UIABName
        {
            get
            {
                // The bundle name comes from Consts.GetUIABName with the page key; setting it only
                // logs a warning.
                return Consts.GetUIABName("ui_video_game_page", true);
            }
            set
            {
                Singletons<Tester>.Instance.Log(-1, "warning: Do nothing when UIABName property be set to " + value);
            }
        }

        public Action<INotice> LoadedCallBack { get; set; }
        public string UINameOverride { get; set; }

        #endregion IUIEventArg
    }

    /// <summary>
    /// 游戏视频管理器
    /// 
    /// 播放器+遮罩+聊天框+动画
    /// </summary>
    #region
    [Serializable]
    public class VideoGameManagerDef
    {
        /// <summary>
        /// 视屏前摇时间
        /// </summary>
        public float pauseVideoDelayTime = 2f;
        /// <summary>
        /// 小窗口高度
        /// </summary>
        public float windowHigh = 320f;
        /// <summary>
        /// 窗口长
        /// </summary>
        public float windowLength;
        /// <summary>
        /// 窗口大小
        /// </summary>
        [HideInInspector]
        public Vector2 fullSize;
        /// <summary>
        /// 视频遮罩，形状可变化
        /// </summary>
        public Mask videoMask;
        /// <summary>
        /// 视频边框
        /// </summary>
        public Image videoBorder;
        /// <summary>
        /// 视频的TF
        /// </summary>
        public RectTransform videoTF;
        /// <summary>
        /// 视频播放器平面
        /// </summary>
        public RectTransform videoPlane;
        /// <summary>
        /// 全屏视频播放器
        /// </summary>
        public LocalPlayer avproFull;
        /// <summary>
        /// 小窗口视频播放器
        /// </summary>
        public LocalPlayer avproWin;
        /// <summary>
        /// 小窗口渲染贴图
        /// </summary>
        public RenderTexture windowTexture;
        /// <summary>
        /// 图片渲染贴图
        /// </summary>
        public RenderTexture picTexture;

        /// <summary>
        /// Current layout of the video plane, kept with the other player settings.
        /// </summary>
        public VideoPlaneType curVideoPlaneType;
    }

    [Serializable]
    public class VideoManagerList
    {
        public string videoId;
        public VideoClip video;
    }
    #endregion  视频控制

    /// <summary>
    /// 游戏倒计时
    /// </summary>
    #region
    [Serializable]
    public class VideoGameTimeDown
    {
        /// <summary>
        /// 倒计时Model
        /// </summary>
        [Header("倒计时")]
        public RectTransform timeDownModel;
        /// <summary>
        /// 倒计时时钟
        /// </summary>
        public Image clock;
        /// <summary>
        /// 倒计时进度条
        /// </summary>
        public Image timeDownProgress;
    }
    #endregion 倒计时

    /// <summary>
    /// Loads the word-lesson clips for one WordID from common and per-word bundles.
    /// </summary>
    public class VideoGameSourceReader : GameSourceReader
    {
        [SerializeField]
        List<VideoManagerList> m_VideoManagerLists = new List<VideoManagerList>();

        protected override void CommitAssets()
        {
            // The loader uses this notice id to announce that the resources have loaded.
            ResLoadedNoticeName = 2138;
            // Only the two idle clips come from the common bundle; all others are per word. The
            // list is appended on every commit and never cleared, so committing twice adds
            // duplicates.
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC001_Idle_1, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC001_Idle_wave, true));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC002_introduction, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC003_phonetic_transcription, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC005_pronunciation_error, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC006_pronunciation_correct_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC007_learn_words_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC008_word_record_error_1_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC009_learn_words_2, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC010_word_record_error_2_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC011_learn_words_3, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_a, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_b, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC012_word_record_error_3_c, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC013_word_game_introduction, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC014_game_level_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC015_game_level_2, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC016_game_level_3, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC017_error_judge, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC018_correct_judge_1, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC019_correct_judge_2, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC020_game_enter, false));
            m_VideoManagerLists.Add(GetVideo(VideoNameConsts.SC022_children_song_enter, false));

        }

        /// <summary>
        /// These builder and name fields are shared scratch space between calls, so GetVideo is not
        /// reentrant.
        /// </summary>
        StringBuilder sbd;
        string subAssetName;
        string abName;
        VideoManagerList GetVideo(string videoName, bool isCommon)
        {
            VideoClip tmpVideoClip;
            if (!isCommon)
            {
                // Per-word asset name is the video name plus "_" and WordID. For example,
                // SC002_introduction with WordID 12 becomes "SC002_introduction_12".
                subAssetName = videoName.Append(ref sbd, "_", WordID);

                // The bundle path repeats the folder name as the file name. For WordID 12 this
                // gives "word_video_game_12/word_video_game_12.ab".
                string _subAssetName = "word_video_game_".Append(ref sbd, WordID);
                _subAssetName = _subAssetName.Append(ref sbd, "/", _subAssetName, ".ab");
                abName = _subAssetName;
            }
            else
            {
                subAssetName = videoName;
                abName = "word_video_game_common/word_video_game_common.ab";
            }


            // The clip is reset before each load, so a failed lookup yields a null video instead
            // of the previous clip.
            tmpVideoClip = null;
            GetResource(ref tmpVideoClip, ref subAssetName, abName);

            // videoId keeps the bare name without the WordID suffix, so callers can look clips up
            // by the constant.
            return new VideoManagerList { video = tmpVideoClip, videoId = videoName };
        }


        public List<VideoManagerList> VideoManagerLists
        {
            get { return m_VideoManagerLists; }
        }
    }


    /// <summary>
    /// The clip names here must match the asset names inside the bundles. Some also take a suffix
    /// at runtime, such as "_" plus an id.
    /// </summary>
    public static class VideoNameConsts
    {
        public const string MAINEST_VIDEO_1 = "ui_video_littleOIntrodution";
        public const string MAINEST_VIDEO_2 = "ui_video_lettleOTeacher";

        #region 交互视频定义
        //ss:视频名称
        public const string SC001_Idle_1 = "SC001_Idle_1";
        public const string SC001_Idle_wave = "SC001_Idle_wave";
        public const string SC002_introduction = "SC002_introduction";
        public const string SC003_phonetic_transcription = "SC003_phonetic_transcription";
        public const string SC005_pronunciation_error = "SC005_pronunciation_error";
        public const string SC006_pronunciation_correct_1 = "SC006_pronunciation_correct_1";
        public const string SC006_pronunciation_correct_2 = "SC006_pronunciation_correct_2";
        public const string SC007_learn_words_1 = "SC007_learn_words_1";
        public const string SC008_word_record_error_1_a = "SC008_word_record_error_1_a";
        public const string SC008_word_record_error_1_b = "SC008_word_record_error_1_b";
        public const string SC008_word_record_error_1_c = "SC008_word_record_error_1_c";
        public const string SC009_learn_words_2 = "SC009_learn_words_2";
        public const string SC010_word_record_error_2_a = "SC010_word_record_error_2_a";
        public const string SC010_word_record_error_2_b = "SC010_word_record_error_2_b";
        public const string SC010_word_record_error_2_c = "SC010_word_record_error_2_c";

        public const string SC011_learn_words_3 = "SC011_learn_words_3";
        public const string SC012_word_record_error_3_a = "SC012_word_record_error_3_a";
        public const string SC012_word_record_error_3_b = "SC012_word_record_error_3_b";
        public const string SC012_word_record_error_3_c = "SC012_word_record_error_3_c";
        public const string SC013_word_game_introduction = "SC013_word_game_introduction";
        public const string SC014_game_level_1 = "SC014_game_level_1";
        public const string SC015_game_level_2 = "SC015_game_level_2";
        public const string SC016_game_level_3 = "SC016_game_level_3";
        public const string SC017_error_judge = "SC017_error_judge";
        public const string SC018_correct_judge_1 = "SC018_correct_judge_1";
        public const string SC018_correct_judge_2 = "SC018_correct_judge_2";
        public const string SC018_correct_judge_3 = "SC018_correct_judge_3";
        public const string SC018_correct_judge_4 = "SC018_correct_judge_4";
        public const string SC018_correct_judge_5 = "SC018_correct_judge_5";
        public const string SC018_correct_judge_6 = "SC018_correct_judge_6";
        public const string SC018_correct_judge_7 = "SC018_correct_judge_7";
        public const string SC018_correct_judge_8 = "SC018_correct_judge_8";
        public const string SC019_correct_judge_1 = "SC019_correct_judge_1";
        public const string SC019_correct_judge_2 = "SC019_correct_judge_2";
        public const string SC019_correct_judge_3 = "SC019_correct_judge_3";
        public const string SC019_correct_judge_4 = "SC019_correct_judge_4";
        public const string SC019_correct_judge_5 = "SC019_correct_judge_5";
        public const string SC019_correct_judge_6 = "SC019_correct_judge_6";
        public const string SC020_game_enter = "SC020_game_enter";
        public const string SC022_children_song_enter = "SC022_children_song_enter";
        //*************字母游戏****************
        public const string SC003_letter_transcription = "SC003_letter_transcription";
        public const string SC005_letter_error_a = "SC005_letter_error_a";
        public const string SC005_letter_error_b = "SC005_letter_error_b";
        public const string SC005_letter_error_c = "SC005_letter_error_c";
        public const string SC007_find_letter_game_start = "SC007_find_letter_game_start";
        public const string SC008_find_letter_game_pass = "SC008_find_letter_game_pass";
        public const string SC009_find_small_letter = "SC009_find_small_letter";
        public const string SC010_find_small_letter_game_pass = "SC010_find_small_letter_game_pass";
        public const string SC011_write_big_letter_auto = "SC011_write_big_letter_auto";
        public const string SC012_write_big_letter = "SC012_write_big_letter";
        public const string SC013_write_big_letter_pass = "SC013_write_big_letter_pass";
        public const string SC014_write_small_letter_auto = "SC014_write_small_letter_auto";
        public const string SC015_write_small_letter = "SC015_write_small_letter";
        public const string SC016_write_small_letter_pass = "SC016_write_small_letter_pass";
        public const string SC017_learn_letter_word = "SC017_learn_letter_word";
        public const string SC018_learn_letter_word_error = "SC018_learn_letter_word_error";
        public const string SC019_learn_letter_word_pass = "SC019_learn_letter_word_pass";
        //**************绘本****************
        public const string SC003_picturebook_read_start = "SC003_picturebook_read_start";
        /// <summary>
        /// This name ends with an underscore, so callers append a page index before use.
        /// </summary>
        public const string SC004_picturebook_read_flow = "SC004_picturebook_read_flow_";
        public const string SC005_picturebook_book_correct_1 = "SC005_picturebook_book_correct_1";
        public const string SC005_picturebook_book_correct_2 = "SC005_picturebook_book_correct_2";
        public const string SC005_picturebook_book_correct_3 = "SC005_picturebook_book_correct_3";
        public const string SC005_picturebook_book_correct_4 = "SC005_picturebook_book_correct_4";
        public const string SC006_picturebook_book_mistake_1 = "SC006_picturebook_book_mistake_1";
        public const string SC006_picturebook_book_mistake_2 = "SC006_picturebook_book_mistake_2";
        public const string SC007_picturebook_quick_game_start = "SC007_picturebook_quick_game_start";
        public const string SC008_picturebook_quick_game_end = "SC008_picturebook_quick_game_flow_end";
        public const string SC009_picturebook_book_questions_1 = "SC009_picturebook_book_questions_1";
        public const string SC010_picturebook_book_questions_1_correct = "SC010_picturebook_book_questions_1_correct";
        public const string SC011_picturebook_book_questions_1_mistake_1 = "SC011_picturebook_book_questions_1_mistake_1";
        public const string SC011_picturebook_book_questions_1_mistake_2 = "SC011_picturebook_book_questions_1_mistake_2";
        public const string SC012_picturebook_book_questions_2 = "SC012_picturebook_book_questions_2";
        public const string SC013_picturebook_book_questions_2_correct = "SC013_picturebook_book_questions_2_correct";
        public const string SC014_picturebook_book_questions_2_mistake_1 = "SC014_picturebook_book_questions_2_mistake_1";
        public const string SC014_picturebook_book_questions_2_mistake_2 = "SC014_picturebook_book_questions_2_mistake_2";
        public const string SC015_picturebook_book_questions_3 = "SC015_picturebook_book_questions_3";
        public const string SC016_picturebook_book_questions_3_correct = "SC016_picturebook_book_questions_3_correct";
        public const string SC017_picturebook_book_questions_3_mistake_1 = "SC017_picturebook_book_questions_3_mistake_1";
        public const string SC017_picturebook_book_questions_3_mistake_2 = "SC017_picturebook_book_questions_3_mistake_2";
        public const string SC018_picturebook_book_questions_4 = "SC018_picturebook_book_questions_4";
        public const string SC019_picturebook_book_questions_4_correct = "SC019_picturebook_book_questions_4_correct";
        public const string SC020_picturebook_book_questions_4_mistake_1 = "SC020_picturebook_book_questions_4_mistake_1";
        public const string SC020_picturebook_book_questions_4_mistake_2 = "SC020_picturebook_book_questions_4_mistake_2";
        public const string SC021_picturebook_book_questions_5 = "SC021_picturebook_book_questions_5";
        public const string SC022_picturebook_book_questions_5_correct = "SC022_picturebook_book_questions_5_correct";
        public const string SC023_picturebook_book_questions_5_mistake_1 = "SC023_picturebook_book_questions_5_mistake_1";
        public const string SC023_picturebook_book_questions_5_mistake_2 = "SC023_picturebook_book_questions_5_mistake_2";
        public const string SC024_picturebook_book_flow_end = "SC024_picturebook_book_flow_end";
        //**************复习****************
        public const string SC005_review_game_end = "SC005_review_game_end";
        public const string SC006_review_word = "SC006_review_word";
        public const string SC007_review_ws = "SC007_review_ws";
        public const string SC008_review_another_game = "SC008_review_another_game";
        public const string SC008_review_correct_1 = "SC008_review_correct_1";
        public const string SC008_review_correct_2 = "SC008_review_correct_2";
        public const string SC008_review_correct_3 = "SC008_review_correct_3";
        public const string SC008_review_correct_4 = "SC008_review_correct_4";
        public const string SC008_review_correct_5 = "SC008_review_correct_5";
        public const string SC008_review_give_star_1 = "SC008_review_give_star_1";
        public const string SC008_review_give_star_2 = "SC008_review_give_star_2";
        public const string SC009_review_mistake_1 = "SC009_review_mistake_1";
        public const string SC009_review_mistake_2 = "SC009_review_mistake_2";
        public const string SC009_review_mistake_3 = "SC009_review_mistake_3";
        public const string SC009_review_mistake_4 = "SC009_review_mistake_4";
        public const string SC010_review_flow_end = "SC010_review_flow_end";

        /// <summary>
        /// Bundle root folders, built once from the Unknow resource path when the class is first
        /// used.
        /// </summary>
        public static string videoPath = PathUtils.GetPath(GameResType.Unknow) + "/" + "AB_Res/" + "res/word_video_game";
        public static string mainestVideoPath = PathUtils.GetPath(GameResType.Unknow) + "/" + "AB_Res/" + "res/MainestVideo";

        #endregion 视频名称
        /// <summary>
        /// 获得视频名称
        /// </summary>
        /// <param name="_level">关卡</param> 
        /// <returns></returns>
        ///这个地方的关卡指的是wordData当中wordLevel;
        public static List<string> GetGameVideoNameList(int _level)
        {
            // The introduction clip always comes first, whatever the level. An unknown level
            // returns only that clip.
            List<string> l_VideoNameList = new List<string>();
            l_VideoNameList.Add(SC002_introduction);
            switch (_level)
            {
                // Letter level: the a/b/c error clips are variants for the same step.
                case 1:                                         //字母访问   
                    l_VideoNameList.Add(SC003_letter_transcription);
                    l_VideoNameList.Add(SC005_letter_error_a);
                    l_VideoNameList.Add(SC005_letter_error_b);
                    l_VideoNameList.Add(SC005_letter_error_c);
                    l_VideoNameList.Add(SC007_find_letter_game_start);
                    l_VideoNameList.Add(SC009_find_small_letter);
                    l_VideoNameList.Add(SC011_write_big_letter_auto);
                    l_VideoNameList.Add(SC012_write_big_letter);
                    l_VideoNameList.Add(SC014_write_small_letter_auto);
                    l_VideoNameList.Add(SC015_write_small_letter);
                    l_VideoNameList.Add(SC017_learn_letter_word);
                    l_VideoNameList.Add(SC018_learn_letter_word_error);
                    l_VideoNameList.Add(SC022_children_song_enter);
                    break;
                case 2:                                             //音标访问
                    l_VideoNameList.Add(SC003_phonetic_transcription);
                    l_VideoNameList.Add(SC005_pronunciation_error);
                    l_VideoNameList.Add(SC007_learn_words_1);
                    l_VideoNameList.Add(SC008_word_record_error_1_a);
                    l_VideoNameList.Add(SC008_word_record_error_1_b);
                    l_VideoNameList.Add(SC008_word_record_error_1_c);
                    l_VideoNameList.Add(SC009_learn_words_2);
                    l_VideoNameList.Add(SC010_word_record_error_2_a);
                    l_VideoNameList.Add(SC010_word_record_error_2_b);
                    l_VideoNameList.Add(SC010_word_record_error_2_c);
                    l_VideoNameList.Add(SC011_learn_words_3);
                    l_VideoNameList.Add(SC012_word_record_error_3_a);
                    l_VideoNameList.Add(SC012_word_record_error_3_b);
                    l_VideoNameList.Add(SC012_word_record_error_3_c);
                    l_VideoNameList.Add(SC014_game_level_1);
                    l_VideoNameList.Add(SC015_game_level_2);
                    l_VideoNameList.Add(SC016_game_level_3);
                    l_VideoNameList.Add(SC022_children_song_enter);
                    break;
                // Picture-book level: only the first mistake variant of each question is listed
                // here.
                case 3:                                             //绘本访问
                    l_VideoNameList.Add(SC003_picturebook_read_start);
                    l_VideoNameList.Add(SC007_picturebook_quick_game_start);
                    l_VideoNameList.Add(SC009_picturebook_book_questions_1);
                    l_VideoNameList.Add(SC010_picturebook_book_questions_1_correct);
                    l_VideoNameList.Add(SC011_picturebook_book_questions_1_mistake_1);
                    l_VideoNameList.Add(SC012_picturebook_book_questions_2);
                    l_VideoNameList.Add(SC013_picturebook_book_questions_2_correct);
                    l_VideoNameList.Add(SC014_picturebook_book_questions_2_mistake_1);
                    l_VideoNameList.Add(SC015_picturebook_book_questions_3);
                    l_VideoNameList.Add(SC016_picturebook_book_questions_3_correct);
                    l_VideoNameList.Add(SC017_picturebook_book_questions_3_mistake_1);
                    l_VideoNameList.Add(SC018_picturebook_book_questions_4);
                    l_VideoNameList.Add(SC019_picturebook_book_questions_4_correct);
                    l_VideoNameList.Add(SC020_picturebook_book_questions_4_mistake_1);
                    l_VideoNameList.Add(SC021_picturebook_book_questions_5);
                    l_VideoNameList.Add(SC022_picturebook_book_questions_5_correct);
                    l_VideoNameList.Add(SC023_picturebook_book_questions_5_mistake_1);
                    l_VideoNameList.Add(SC024_picturebook_book_flow_end);
                    break;
            }
            return l_VideoNameList;

        }
        /// <summary>
        /// 复习
        /// </summary>
        /// <param name="reviewId"></param>
        /// <param name="isNeedOne"></param>
        /// <returns></returns>
        public static List<string> GetReviewVideoNameList(int reviewId, bool isNeedOne)
        {
            List<string> l_VideoNameList = new List<string>();
            // isNeedOne puts the introduction in front, for the first review pass only.
            if (isNeedOne)
            {
                l_VideoNameList.Add(SC002_introduction);
            }
            List<LetterData> l_LetterDataList = null;
            // Review ids 1 to 5 map to letter groups 5 to 9. Any other id leaves the list null,
            // and the Count read below throws.
            switch (reviewId)
            {
                case 1:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(5);
                    break;
                case 2:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(6);
                    break;
                case 3:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(7);
                    break;
                case 4:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(8);
                    break;
                case 5:
                    l_LetterDataList = AllLettersData.Instance.GetLetterFromGroup(9);
                    break;
            }
            int l_Count = l_LetterDataList.Count;
            for (int i = 0; i < l_Count; i++)
            {
                LetterData tmpLetterData = l_LetterDataList[i];
                l_VideoNameList.Add(SC006_review_word + "_" + tmpLetterData.letterId.ToString());
                List<int> l_ListWsId = tmpLetterData.wsIds;
                for (int j = 0; j < l_ListWsId.Count; j++)
                {
                    l_VideoNameList.Add(SC007_review_ws + "_" + l_ListWsId[j].ToString());
                }
            }
            return l_VideoNameList;
        }

        /// <summary>
        /// 游戏通用视频
        /// </summary>
        /// <param name="_level">关卡</param>
        /// <returns></returns>
        public static List<string> GetCommonVideoNameList(int _level = 1)
        {
            List<string> l_VideoNameList = new List<string>();
            l_VideoNameList.Add(SC001_Idle_1);
            l_VideoNameList.Add(SC001_Idle_wave);
            switch (_level)
            {
                case 1:
                    l_VideoNameList.Add(SC006_pronunciation_correct_1);
                    l_VideoNameList.Add(SC006_pronunciation_correct_2);
                    l_VideoNameList.Add(SC008_find_letter_game_pass);
                    l_VideoNameList.Add(SC010_find_small_letter_game_pass);
                    l_VideoNameList.Add(SC013_write_big_letter_pass);
                    l_VideoNameList.Add(SC016_write_small_letter_pass);
                    l_VideoNameList.Add(SC019_learn_letter_word_pass);
                    l_VideoNameList.Add(SC020_game_enter);
                    break;

                // The SC018 and SC019 judge clips are praise variants, picked among when an answer
                // is correct.
                case 2:
                    l_VideoNameList.Add(SC006_pronunciation_correct_1);
                    l_VideoNameList.Add(SC006_pronunciation_correct_2);
                    l_VideoNameList.Add(SC013_word_game_introduction);
                    l_VideoNameList.Add(SC017_error_judge);
                    l_VideoNameList.Add(SC018_correct_judge_1);
                    l_VideoNameList.Add(SC018_correct_judge_2);
                    l_VideoNameList.Add(SC018_correct_judge_3);
                    l_VideoNameList.Add(SC018_correct_judge_4);
                    l_VideoNameList.Add(SC018_correct_judge_5);
                    l_VideoNameList.Add(SC018_correct_judge_6);
                    l_VideoNameList.Add(SC018_correct_judge_7);
                    l_VideoNameList.Add(SC018_correct_judge_8);
                    l_VideoNameList.Add(SC019_correct_judge_1);
                    l_VideoNameList.Add(SC019_correct_judge_2);
                    l_VideoNameList.Add(SC019_correct_judge_3);
                    l_VideoNameList.Add(SC019_correct_judge_4);
                    l_VideoNameList.Add(SC019_correct_judge_5);
                    l_VideoNameList.Add(SC019_correct_judge_6);
                    l_VideoNameList.Add(SC020_game_enter);
                    break;
                case 3:
                    l_VideoNameList.Add(SC005_picturebook_book_correct_1);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_2);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_3);
                    l_VideoNameList.Add(SC005_picturebook_book_correct_4);
                    l_VideoNameList.Add(SC006_picturebook_book_mistake_1);
                    l_VideoNameList.Add(SC006_picturebook_book_mistake_2);
                    l_VideoNameList.Add(SC008_picturebook_quick_game_end);
                    break;
                case 4:
                    l_VideoNameList.Add(SC005_review_game_end);
                    l_VideoNameList.Add(SC008_review_another_game);
                    l_VideoNameList.Add(SC008_review_correct_1);
                    l_VideoNameList.Add(SC008_review_correct_2);
                    l_VideoNameList.Add(SC008_review_correct_3);
                    l_VideoNameList.Add(SC008_review_correct_4);
                    l_VideoNameList.Add(SC008_review_correct_5);
                    l_VideoNameList.Add(SC008_review_give_star_1);
                    l_VideoNameList.Add(SC008_review_give_star_2);
                    l_VideoNameList.Add(SC009_review_mistake_1);
                    l_VideoNameList.Add(SC009_review_mistake_2);
                    l_VideoNameList.Add(SC009_review_mistake_3);
                    l_VideoNameList.Add(SC009_review_mistake_4);
                    l_VideoNameList.Add(SC010_review_flow_end);
                    break;
            }
            return l_VideoNameList;
        }
    }
}
