/*
 * Gathers the program's shared identifiers: integer ids for config tables, controllers, commands,
 * notices, data proxies, asset pools and network events, and string names for sounds, AB package
 * paths, UI pages and widgets. Each kind of integer id has its own numeric block: tables 0–105,
 * controllers 100–121, commands 1000–1053, notices 2000–2250 and 3001–3217, proxies 200–210 and
 * 401–428, pools 301–313. Blocks of different kinds overlap, so an id only has meaning together
 * with the channel it is sent on. Static helpers cut AB names at '/' and append '.ab'. GetUIABName
 * builds paths under "en_game_ui/" through a private static StringBuilder passed by reference to
 * GExtension.Append; that builder is the only mutable state here.
 */
using System;
using System.Text;

/// <summary>
/// Every value except the static helpers and IOSDeviceGeneration is const, so each reference is
/// copied into the using code when it is built. After changing a value here, every project that
/// reads it must be rebuilt, or it keeps the old number or string.
/// </summary>
public class Consts
{
    //配置表id
    public const int TABLE_EN_SETTING = 0;
    /// <summary>
    /// Table ids are not contiguous: 9, 11–13, 18–19, 21 and 47 are skipped, and the guide tables
    /// jump to 100. A new id therefore cannot be derived from the number of constants or from the
    /// last line; scan the whole list for a free value.
    /// </summary>
    public const int TABLE_EN_GAME = 1;
    public const int TABLE_EN_GAME_RELATE_LV2 = 2;
    public const int TABLE_EN_STAGE = 3;
    public const int TABLE_EN_STAGE_RES = 4;
    public const int TABLE_EN_STAGE_SUBJECT = 5;
    public const int TABLE_EN_WORD = 6;
    public const int TABLE_EN_WORD_GROUP = 7;
    public const int TABLE_EN_WORD_RES = 8;
    public const int TABLE_EN_ISLAND = 10;
    public const int TABLE_EXTEND_GAME_TIME = 14;
    public const int TABLE_EN_WS_LIST = 15;
    public const int TABLE_EN_REVIEW_RANDOM_RELATE = 16;
    public const int TABLE_EN_GUIDE_SETTING = 17;
    public const int TABLE_EN_NURSERYHYMES = 20;
    public const int TABLE_EN_ASSESS_GAME_GROUP_RELATE = 22;
    public const int TABLE_EN_WS_RELATE = 23;
    public const int TABLE_EN_WORD_CLASSIFY = 24;
    public const int TABLE_EN_STORE = 25;
    public const int TABLE_PARENT_CENTER = 26;
    public const int TABLE_PARENT_SETTING = 27;
    public const int TABLE_LEARNING_REPORT = 28;
    public const int TABLE_PARENT_OTHER_ITEMPARAM = 29;
    public const int TABLE_PARENT_ITEMPARAM = 30;
    public const int TABLE_PARENT_LANGUAGE = 31;
    public const int TABLE_CHILDREN_SONG = 32;
    public const int TABLE_CHILDREN_SONG_SHOT = 33;
    public const int TABLE_CHILD_NICKNAME_BOY_CONFIG = 34;
    public const int TABLE_CHILD_NICKNAME_GIRL_CONFIG = 35;
    public const int TABLE_CHILD_NICKNAME_INDEX_CONFIG = 36;
    public const int TABLE_VIDEOGAMA = 37;
    /// <summary>
    /// The LV1 relation table is 38 while its LV2 counterpart is 2, so code that walks a range of
    /// ids must not expect related tables to be neighbours.
    /// </summary>
    public const int TABLE_EN_GAME_RELATE_LV1 = 38;
    public const int TABLE_VIDEOGAMA_HINT = 39;
    public const int TABLE_SIGN_IN_CONFIG = 40;
    public const int TABLE_SIGN_IN_DETAILS = 41;
    public const int TABLE_VIDEOGAMA_WS_SORT = 42;
    public const int TABLE_EN_WS_RELATE_H5 = 43;
    public const int TABLE_SIGN_IN_CONTENT = 44;
    public const int TABLE_PICTURE_BOOK_LESSION_CONFIG = 45;
    public const int TABLE_PICTURE_BOOK_CARD_CONFIG = 46;
    public const int TABLE_PICTUREBOOK_QUICK_GAME = 48;
    public const int TABLE_VOICE_PHONE_CONFIG = 49;
    public const int TABLE_WORD_CONTRAST = 50;
    public const int TABLE_EVALUATIONG_CONFIG = 51;
    public const int TABLE_PICBOOK_MODULE_MAIN_CONFIG = 52;
    public const int TABLE_PICBOOK_MODULE_CARD_CONFIG = 53;
    public const int TABLE_PICBOOK_SUBTITLE = 54;
    public const int TABLE_VIDEO_GAME_REVIEW = 55;
    public const int TABLE_PICBOOK_ANSWER = 56;
    public const int TABLE_PICBOOK_SENTENCE = 57;
    /// <summary>
    /// The guide table ids 100–105 reuse the values of CONTROLLER_PLATFORM (100) through
    /// CONTROLLER_RESOURCE (103). Nothing in the numbers separates a table id from a controller id,
    /// so each must only be passed where that kind is expected.
    /// </summary>
    public const int TABLE_EN_GUIDE_NAV_1 = 100;
    public const int TABLE_EN_GUIDE_NAV_2 = 101;
    public const int TABLE_EN_GUIDE_USE_TIP = 102;
    public const int TABLE_EN_GUIDE_PARENT_CENTER = 103;
    public const int TABLE_EN_GUIDE_LITTLE_O_HOME = 104;
    public const int TABLE_EN_GUIDE_DISCOUNT = 105;

    //Game
    public const string NAME_CANVAS_2D = "Canvas2D";

    public const string IOS_APPID = "YOUR_UMENG_IOS_APP_KEY";
    public const string UMENG_IOS_CHANNEL = "App Store";
    /// <summary>
    /// Controller ids use 100–121 with gaps at 104, 105, 107, 109–115, 117 and 118. Treat them as
    /// keys, not as a dense index into an array.
    /// </summary>
    public const int CONTROLLER_PLATFORM = 100;
    public const int CONTROLLER_NET = 101;
    public const int CONTROLLER_GAME_DISPLAY = 102;
    public const int CONTROLLER_RESOURCE = 103;
    public const int CONTROLLER_GAME_DATA = 106;
    public const int CONTROLLER_MISSION = 108;
    public const int CONTROLLER_GAMETIMER = 116;
    /// <summary>
    /// The Obsolete attribute only raises a build warning at each reference; 119 stays defined and
    /// usable, so it should not be given to a new controller while any reference remains.
    /// </summary>
    [Obsolete("Will delete")]
    public const int CONTROLLER_NAVIGATION = 119;
    public const int CONTROLLER_SUCCESS_ANIM = 120;
    public const int CONTROLLER_EVALUATING = 121;


    //coomand

    public const int COMMAND_NORMAL_LOGIN = 1000;
    /// <summary>
    /// Command ids run from 1000 to 1053 with unused gaps at 1004–1008, 1011–1016, 1018–1023,
    /// 1034–1035, 1040 and 1044. None of these values collides with the notice ids, which start at
    /// 2000.
    /// </summary>
    public const int COMMAND_MISSIONS = 1001;
    public const int COMMAND_NET_SEND = 1002;
    public const int COMMAND_NET_VOICE_INPUT = 1003;
    public const int COMMAND_PRELOAD = 1009;
    public const int COMMAND_GAME_DATA = 1010;
    public const int COMMAND_LOGIN = 1017;
    public const int COMMAND_NET_SIGNIN = 1024;
    public const int COMMAND_NET_COMMON = 1025;
    public const int COMMAND_NET_TOKEN = 1026;
    public const int COMMAND_NET_CHILD = 1027;
    public const int COMMAND_NET_VERSION = 1028;
    public const int COMMAND_NET_GAME_DATA = 1029;
    public const int COMMAND_RES_VERSION = 1030;
    public const int COMMAND_NET_GAME_TIME = 1031;
    public const int COMMAND_GAME_TIME = 1032;
    public const int COMMAND_RANDOMGAMEBK = 1033;

    public const int COMMAND_FIRST_NAVIGATION = 1036;
    public const int COMMAND_APP_CHANGE = 1037;
    public const int COMMAND_GAME_SUCCESSANIM = 1038;
    public const int COMMAND_SECOND_NAVIGATION = 1039;

    public const int COMMAND_AUTO_LOGIN = 1041;
    public const int COMMAND_ERRORCODE_OPERATION = 1042;
    public const int COMMAND_NET_EXAMINING_MODE = 1043;
    public const int COMMAND_NET_EVALUATING = 1045;
    public const int COMMAND_NET_VOICE_TRANSLATE = 1046;
    public const int COMMAND_NET_PAY = 1047;
    public const int COMMAND_NET_PARENT_COMMAND = 1048;
    public const int COMMAND_NET_UPLOAD_COMMAND = 1049;
    public const int COMMAND_NET_GAIN_STORE_LIST_COMMAND = 1050;
    public const int COMMAND_NET_MAIL_LIST_COMMAND = 1051;
    public const int COMMAND_NET_GAIN_COURSE_LIST_COMMAND = 1052;
    public const int COMMAND_NET_GET_ACTIVITY_LIST_COMMAND = 1053;

    //采用 公共命令代码 + 顺序索引组成的方式
    public const int NOTICE_TOGGLE_VALUE_CHANGED = 2000;
    public const int NOTICE_PROCESS_VIEW_WELCOME = 2001;
    /// <summary>
    /// Holds the same 2001 as NOTICE_PROCESS_VIEW_WELCOME above. Wherever the integer is what gets
    /// compared, the two names are one notice: a listener keyed on either one also matches messages
    /// sent under the other.
    /// </summary>
    public const int NOTICE_PRO_VIEW_WELCOME = 2001;

    public const int NOTICE_PREPARE_OPEN_GUIDE = 2002;
    //引导通知的类型：显示引导（0 结束引导，1 领取免费课，3 去登录）
    public const int GUIDE_SHOW = 2;
    public const int NOTICE_OPEN_MSG_BOX_BY_DEFAULT = 2003;
    public const int NOTICE_MISSION_FSM_RUN = 2004;
    public const int NOTICE_GAME_NORMAL_FINISH = 2005;
    public const int NOTICE_CHILDREN_SONG_START_ADMIRE_SHOT = 2006;
    public const int NOTICE_ADD_ROLE_CONTROLLER = 2007;
    public const int NOTICE_PREFAB_READY = 2008;

    public const int NOTICE_CHILDREN_SONG_PLAY_COMPLETE = 2009;
    public const int NOTICE_DRAGSHAPE_READY = 2010;
    public const int NOTICE_MISSION_FINISH = 2011;
    public const int NOTICE_LOGIN_SUCCEED = 2012;
    public const int NOTICE_ADD_READY_SHOW_UI_FROM_MASK = 2013;
    public const int NOTICE_SHOW_UI_BY_MASK = 2014;
    public const int NOTICE_VIDEO_GAME_LOADING = 2015;
    public const int NOTICE_CHILDREN_SONG_ADMIRE_PRELUSION_INIT = 2016;
    public const int NOTICE_CHILDREN_SONG_ADMIRE_PRELUSION_RESET = 2017;
    public const int NOTICE_CHILDREN_SONG_MENU_CLOSE = 2018;
    public const int NOTICE_CHILDREN_SONG_PLAY_SCENE_INIT = 2019;


    //用于gameslot器添加组件到2d画布上
    public const int NOTICE_ADD_TO_CANVAS_2D = 2020;

    //小游戏的Slot 通信起泡 进行顺序跳转
    public const int NOTICE_STUDY_WAY_NEXT = 2021;
    //过场过渡动画结束的通知
    public const int NOTICE_MASK_TRANSFER_END = 2022;

    //公共请求通知
    public const int NOTICE_NET_COMMON = 2023;


    public const int NOTICE_CHANGE_FSM_STATE = 2024;
    //游戏数据初始化完成
    public const int NOTICE_GAME_DATA_INITED = 2025;

    //飞机游戏到下一个
    public const int NOTICE_GAME_NORMAL_NEXT = 2026;

    public const int NOTICE_VIDEO_GAME_LITTLE_O_HINT = 2027;

    //资源加载阶段初始化后获取资源
    public const int NOTICE_GET_ASSET_FROM_LOADING_PHASE = 2028;

    //获取令牌
    [Obsolete("Will delete it")]
    public const int NOTICE_NET_TOKEN = 2029;

    public const int NOTICE_VIDEO_GAME_LITTLE_O_HINT_EXIT = 2030;

    public const int NOTICE_RESTRORE_ROLE_POSITION = 2031;

    public const int NOTICE_CURRENT_SHOT_ANIMAITION_END = 2032;

    //游戏任务进入检测颜色缓存状态机状态切换
    public const int NOTICE_LOGIN_CHECK_PROCESS_START = 2033;

    public const int NOTICE_SUB_MISSIONS_START = 2034;
    //游戏子任务进入检测颜色缓存状态机状态切换结束
    public const int NOTICE_NET_CHILD = 2035;
    public const int NOTICE_RES_VERSION_GET = 2036;


    //学习报告状态机到mainest
    public const int NOTICE_VIEW_PROCESS_STUDY_REPORT_TO_MAINEST = 2037;

    //状态机转入显示测评
    public const int NOTICE_SHOW_EVALUT_RESULT = 2038;

    //玩家的本地信息数据处理完的通知
    public const int NOTICE_PLAYER_LOCAL_DATA_READY = 2039;

    public const int NOTICE_UI_CLOSED = 2040;

    //打开body界面
    public const int NOTICE_GAME_START_PAGE_OPEN = 2041;


    //申请游戏任务状态机
    public const int NOTICE_NET_GAME = 2042;

    public const int NOTICE_BOOL_LOCK_CLIENT = 2043;

    public const int NOTICE_SYNC_PLAYER_LOCAL_DATA_TO_CLIENT_CONF = 2044;
    public const int NOTICE_CONSUME_COURSE_SUCCESS = 2045;

    //剩余课程数 刷新（消耗 升级 
    //或者 从store页面返回刷新 近期0625）
    public const int NOTICE_RESIDUE_TIME_CHANGED = 2046;

    //从服务器协商动态资源配置
    public const int NOTICE_CLIENT_RES_CONFIG_FINISH = 2047;

    //切换gameStartPage 页面
    public const int CHANGE_GAME_START_PAGE = 2048;
    public const int NOTICE_ENTER_GAME = 2049;
    public const int NOTICE_CHANGE_SUB_STATE_DEFAULT = 2050;
    public const int NOTICE_RESYNC_RECORED_SUCCESSED = 2051;


    public const int NOTICE_SEND_GAMEDATA_FAILED = 2052;
    public const int NOTICE_RESYNC_PROCESS = 2053;

    public const int NOTICE_CLOSE_COMMON_LOADING = 2054;

    public const int NOTICE_REMOVE_SOUND = 2055;

    //显示logo后 通知游戏关闭 状态关闭 Logo retain 用于APP启动时 显示公司Logo
    public const int NOTICE_LOGO_CLOSE = 2056;
    //游戏logo现实开始 立刻开启 启动相关的服务等工作
    public const int NOTICE_LOGO_START = 2057;
    //游戏logo显示完成
    public const int NOTICE_LOGO_FINISH = 2058;

    //APP退出时，用户明确退出时，设置进入mainest的状态为patch退出，以便于再次进入run时，重新根据class进行路由；
    public const int NOTICE_SET_MAINEST_EXIT_PRCESS_NAME = 2059;

    //每次进入游戏状态前要打开的界面
    public const int NOTICE_OPEN_LOAD = 2060;

    public const int NOTICE_NET_SIGNIN = 2061;

    public const int NOTICE_NET_PAY = 2062;

    // 奖杯快过
    public const int NOTICE_QUICK_PASS_GAME = 2063;

    public const int NOTICE_NEXT_RANDOM_GAME = 2064;//切换随机游戏背景
    public const int NOTICE_STOP_TIMELINE = 2065;//停止Timeline动画

    //新手引导
    public const int NOTICE_GUIDE_START = 2066; //开始
    public const int NOTICE_GUIDE_CLOSE = 2067; //完成

    public const int NOTICE_UPDATE_CHILD_INFO = 2068;//更新子宝贝的昵称和头像

    public const int NOTICE_LOGINLOGO_END = 2069;// 登录页logo加载完成

    public const int NOTICE_QUIT_LOGIN = 2070;

    public const int NOTICE_GAME_INSTANCE = 2071;//游戏加载第三阶段开始

    public const int NOTICE_ADD_OR_RM_CLIENT_DATA = 2072;

    public const int NOTICE_CLOSE_REWARD_WINDOW = 2073;//播放完奖励动画

    /// <summary>
    /// Ids 2074–2077 are unused; the notice numbering picks up again at 2078.
    /// </summary>
    public const int NOTICE_GET_CLIENT_DATA = 2078;//获取客户端数据

    public const int NOTICE_GET_NAVIGATION_REF = 2079; //获取引导相关引用

    public const int NOTICE_MISSION_TRANSFER_OVER = 2080;//转场任务完成

    public const int NOTICE_EVALUATED = 2081;

    public const int NOTICE_MISSION_REWORD_OVER = 2082;//任务奖励动画完成

    #region GAME
    //【5-话题英语】 段落1123
    public const int NOTICE_GAME_5_WORD_LAND = 2083;//单词下落
    #endregion
    public const int NOTICE_SHOT_READY = 2084;//动画片段就绪
    public const int NOTICE_INIT_DATA_STATISTICS = 2085;//初始化数据统计 

    public const int NOTICE_CLOSE_CHILDINFO_WIDGET = 2086; //关闭child页面

    public const int NOTICE_GAME_START_PAGE_HAS_CLOSE = 2087;// 游戏开始通知

    public const int NOTICE_NET_GET_NEXT_STEP_COMPLETE = 2088;//转入下一个状态获取数据成功

    public const int NOTICE_MISSION_TRANSFER_ONTOP = 2089;//转场动画在最上层

    public const int NOTICE_MISSION_TRANSFER_EXIT = 2090;//转场动画从初始位置开始移动

    public const int NOTICE_CHILDREN_SONG_PLAY_LYRICS = 2091; //歌词内容

    public const int NOTICE_GET_LOCK_GAME_TIME = 2092;//获取当前锁机的时间（用于游戏中断的情况下）

    public const int NOTICE_CAL_GAME_TIME = 2093;//发送时间给服务器

    public const int NOTICE_RESET_SHOT_ANIMATION = 2094;// 重置自动点击

    /// <summary>
    /// DISABLE is 2096 and ENABLE below is 2095, so the two are declared in reverse order. Notice
    /// ids do not always rise in source order; check that a value is free by searching the whole
    /// class rather than adding one to the last id you see.
    /// </summary>
    public const int NOTICE_CHILDINFO_DISABLE_SPRING = 2096; //closeOpenChetCountByCallBack关闭记时

    public const int NOTICE_CHILDINFO_ENABLE_SPRING = 2095; //showSpringd打开记时

    /// <summary>
    /// 2097–2099 are unused between the spring pair above and this id.
    /// </summary>
    public const int NOTICE_REWARD_SHOW_FINISH = 2100;//打开奖励界面完成

    //游戏显示平行加载的资源全部加载结束后游程ui进行资源加载 可进行游戏UI界面出场动画
    public const int NOTICE_GAME_RES_LOADED = 2101;

    public const int NOTICE_GAME_START = 2102;//游戏开始按钮点击完成

    public const int NOTICE_SHOW_GAMESETTINGBTN = 2103;

    public const int NOTICE_CLOSE_GAMESETTINGBTN = 2104;

    /// <summary>
    /// The attribute warns at each use but still reserves 2105; removing the constant is what frees
    /// the value.
    /// </summary>
    [Obsolete("Will delete it")]
    public const int NOTICE_REQUEST_GAME_TIME = 2105;//请求剩余时间

    public const int NOTICE_MISSION_DESTROY = 2106;//游戏任务销毁（级联所有创建的对象）

    public const int NOTICE_SHOW_LOCK_PAGE = 2107;//显示锁定时间界面
    public const int NOTICE_LOCK_END = 2108;//玩游戏时间到，自动弹出锁定页面

    public const int NOTICE_LOCKSCREEN_LOADED = 2109;//显示锁定时间界面

    public const int NOTICE_RE_CHECK_TIME_OUT = 2110;//重新加载

    public const int NOTICE_CLOSE_LOADING = 2111; //隐藏QRCode 打开loading


    public const int NOTICE_CLOSE_LOADING_FADE = 2112;

    // 原生启动时的Logo动画
    public const int NOTICE_START_SHOW_LOGO_HIDE = 2113;

    #region 家长中心 21xx
    /// <summary>
    /// The region title names 21xx, and this is its only constant. It has no NOTICE_ prefix, but
    /// 2114 continues the notice sequence straight after 2113.
    /// </summary>
    public const int PARENT_CENTER_PAGE_CHANGE = 2114;
    #endregion

    #region Center Game
    /// <summary>
    /// The voice notices take the consecutive values 2115–2121, so a handler that accepts all of
    /// them can test that range instead of listing seven cases.
    /// </summary>
    public const int NOTICE_CENTER_GAME_START_VOICE = 2115;
    public const int NOTICE_CENTER_GAME_STOP_VOICE = 2116;
    public const int NOTICE_CENTER_GAME_CANCEL_VOICE = 2117;
    public const int NOTICE_CENTER_GAME_PLAY_VOICE = 2118;
    public const int NOTICE_CENTER_GAME_VOICE_PROCESS = 2119;
    public const int NOTICE_CENTER_GAME_VOICE_RESULT = 2120;
    public const int NOTICE_CENTER_GAME_VOICE_UPLOAD = 2121;
    #endregion

    #region 绘本
    public const int NOTICE_GAME_PICBOOK_CLICK_PICITEM = 2122;
    public const int NOTICE_GAME_SWITCH_PICBOOK = 2123;
    public const int NOTICE_CLOSE_GUIDE_OVERLAY = 2124;
    /// <summary>
    /// 2125–2129 are unused; the picture-book notices continue from 2130 to 2133.
    /// </summary>
    public const int NOTICE_GAME_CREATE_PICBOOK = 2130;
    public const int NOTICE_GAME_PICBOOK_EXIT = 2131;
    public const int NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH = 2132;
    public const int NOTICE_GAME_PICBOOK_OPEN_FINISH = 2133;
    #endregion

    #region 视频游戏
    public const int NOTICE_VIDEO_GAME_NEXT = 2134;
    public const int NOTICE_VIDEO_GAME_RESULT = 2135;
    public const int NOTICE_VIDEO_GAME_END = 2136;
    #endregion

    public const int NOTICE_UPDATE_COURSE_ITEM_RENDERERS = 2137;

    #region 游戏过程资源加载 
    //游戏显示平行加载的资源全部加载结束后游程ui进行资源加载 可进行游戏UI界面出场动画
    public const int NOTICE_VIDEO_GAME_RES_LOADED = 2138;

    public const int NOTICE_INIT_TOPICS_TRANSFER = 2139;

    //更新家长中心-孩子学习报告的数据
    [Obsolete("Will delete it")]
    public const int NOTICE_CHILD_REPORT_UPDATED = 2140;

    public const int NOTICE_MESSAGE_BODY_REF = 2141;

    public const int NOTICE_MESSAGE_STORE_ITEM_EFFECT_END = 2142;

    public const int NOTICE_APPSTORE_PAY_ORDER = 2143;

    //newVersion
    public const int NOTICE_FREE_STUDY_PLAN = 2144;

    public const int NOTICE_PICBOOK_LESSON_SUBTITLE = 2145;

    public const int NOTICE_SHOW_UI_DESTROY = 2146;

    /// <summary>
    /// The command of similar name is 1053 and PROXY_NOTICE_GET_ACTIVITY_LIST is 413. The three
    /// names look alike but hold different values in different blocks, so none can stand in for
    /// another.
    /// </summary>
    public const int NOTICE_NET_GET_ACTIVITY_LISTT = 2147;

    public const int NOTICE_CONSUME_COURSE_FAILED = 2148;

    public const int NOTICE_VIDEO_GAME_LOADING_END = 2149;

    /// <summary>
    /// Jumps to 2250, leaving 2150–2249 unused; this is the highest value in the 2000 block.
    /// </summary>
    public const int NOTICE_AFTER_LOGIN_SUCCEED = 2250;

    #region 
    //TalkingData
    #endregion
    /// <summary>
    /// 播发器
    /// </summary>
    public const int NOTICE_GET_TALKING_DATA_BUTTON = 3001;
    /// <summary>
    /// 播发器
    /// </summary>
    public const int NOTICE_TALKING_DATA_UIPAGE = 3002;
    /// <summary>
    /// 注册
    /// </summary>
    public const int NOTICE_TALKING_DATA_NEW_REGISTER = 3003;
    /// <summary>
    /// 课程计数器
    /// </summary>
    public const int NOTICE_TALKING_DATA_COURCSE_COUNT = 3022;
    //音量柜
    public const int NOTICE_TALKING_DATA_VOLUM_FRAMEWORK = 3047;
    //音量小喇叭
    public const int NOTICE_TALKING_DATA_VOLUM_CLICK = 3048;
    //课程界面返回
    public const int NOTICE_TALKING_DATA_COURCSE_BACK = 3049;
    //游戏界面返回
    public const int NOTICE_TALKING_DATA_GAME_BACK = 3050;
    //儿歌界面返回
    public const int NOTICE_TALKING_DATA_NURSERY_RHYMES_BACK = 3051;
    //跟读界面返回
    public const int NOTICE_TALKING_DATA_FLLOW_READ_BACK = 3052;
    //用户挽留界面 创建新订单
    public const int NOTICE_TALKING_DATA_CREATE_ORDER_DISCOUNT = 3053;
    //创建订单
    public const int NOTICE_TALKING_DATA_CREATE_ORDER = 3054;
    //创建订单 赠送
    public const int NOTICE_TALKING_DATA_CREATE_ORDER_GIVE = 3055;
    //用户挽留界面 支付
    public const int NOTICE_TALKING_DATA_PAY_ORDER_DISCOUNT = 3056;
    //支付订单
    public const int NOTICE_TALKING_DATA_PAY_ORDER = 3057;
    //优惠活动报名人数
    public const int NOTICE_TALKING_DATA_PAY_ORDER_GIVE = 3058;
    //首次购买
    public const int NOTICE_TALKING_DATA_FIRST_PAY_ORDER = 3074;
    /// <summary>
    /// NOTICE_TALKING_DATA_FIRST_PAY_ORDER (3074) is declared before 3071–3073. First-purchase ids
    /// with THREE, SIX and TWELVE suffixes are 3071–3073, and the repeat-purchase ones below are
    /// 3075–3077.
    /// </summary>
    public const int NOTICE_TALKING_DATA_FIRST_PAY_ORDER_THREE = 3071;
    public const int NOTICE_TALKING_DATA_FIRST_PAY_ORDER_SIX = 3072;
    public const int NOTICE_TALKING_DATA_FIRST_PAY_ORDER_TWELVE = 3073;

    //非首次购买
    public const int NOTICE_TALKING_DATA_PAY_ORDER_THREE = 3075;
    public const int NOTICE_TALKING_DATA_PAY_ORDER_SIX = 3076;
    public const int NOTICE_TALKING_DATA_PAY_ORDER_TWELVE = 3077;

    public const int NOTICE_TALKING_DATA_TPAY_ORDER = 3078;

    //测一测成功
    public const int NOTICE_TALKING_DATA_EVALUATING_LEVEL1 = 3079;
    public const int NOTICE_TALKING_DATA_EVALUATING_LEVEL2 = 3080;

    /// <summary>
    /// From 3081 on, the 3000 block again holds general notices rather than analytics events. The
    /// two groups are not separated by any value boundary, only by position in the source.
    /// </summary>
    public const int NOTICE_WORD_CARD_GAME = 3081;
    
    public const int NOTICE_WILL_GET_NET_TOKEN = 3082;

    public const int NOTICE_WORD_CARD_GAME_LOADING = 3083;

    public const int NOTICE_GAME_PICBOOK_AUTOPLAY = 3084;
    public const int NOTICE_GAME_PICBOOK_FOLLOWREAD = 3085;
    public const int NOTICE_GAME_PICBOOK_MAIN_OPEN = 3086;

    //开始学课程介绍的开关
    public const int NOTICE_GAME_LESSONS_DECS_OPEN_WIDGET = 3087;
    //开始学课程介绍的开关
    public const int NOTICE_GAME_LESSONS_DECS_CLOSE_WIDGET = 3088;

    public const int NOTICE_LESSON_BEGIG = 3089;

    public const int NOTICE_LESSON_LEVEL_ITEM_CLICK = 3090;

    public const int NOTICE_INVITEE_CUOURSE_PROESS = 3091;

    public const int NOTICE_UPDATE_MAINEST_COURSE_ITEM = 3092;

    //刷新本地数据完成
    public const int NOTICE_FLUSH_LOCAL_DATA_FINISH = 3093;

    //UI界面被打开 context = 状态
    public const int NOTICE_UI_OPENING = 3094;

    //游戏关闭课程滑块
    public const int NOTICE_GAME_LESSONS_DECS_CLOSE_PAGE = 3095;

    public const int NOTICE_LESSON_BACK = 3096;

    public const int NOTICE_ENTER_EVA_PAGE = 3097;

    public const int NOTICE_FLUSH_MAINEST_EVA_PAGE = 3098;

    public const int NOTICE_UPDATE_CHECK_IN_DATA = 3099;

    public const int NOTICE_LESSON_FINISH = 3100;

    public const int NOTICE_GET_LESSON_INFO = 3101;

    //获取更新奖励
    public const int NOTICE_GET_CHILD_REWARD = 3102;
    //开通轮播
    public const int NOTICE_OPEN_CAROUSEL = 3103;
    //关闭轮播
    public const int NOTICE_CLOSE_CAROUSEL = 3104;
    //关闭测评界面 通知底栏显示
    public const int NOTICE_CLOSE_EVALUATING_PAGE = 3105;
    //完成了家长解锁的任务 关闭界面走马后执行
    public const int NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER = 3106;
    //关闭家长解锁界面
    public const int NOTICE_CLOSE_PARENT_UNLOCK_PAGER = 3107;
    //获取角标
    public const int NOTICE_CHANGE_SUBSCRIPT = 3108;
    //回调底栏的显示的通知
    public const int NOTICE_RESET_CASH_BACK_PAGE = 3109;

    //关闭绘画解锁界面，看是否需要打开退出弹框
    public const int NOTICE_CLOSE_PICTURE_BOOK_UNLOCK = 3110;
    #endregion

    #region 课程页面关闭课程滑块
    /// <summary>
    /// The 3200 group starts here. 3111–3200 are unused, and 3205 is skipped between
    /// NOTICE_GAME_CLOSING_LESSONS_SLIDER and NOTICE_ACTIVITY_ANIMATION.
    /// </summary>
    public const int NOTICE_CLOSE_LESSONS_PAGE = 3201;
    #endregion

    public const int NOTICE_REQUEST_PERMISSION = 3202;
    public const int NOTICE_UI_CLOSING = 3203;

    public const int NOTICE_GAME_CLOSING_LESSONS_SLIDER = 3204;

    //弹出主子分享
    public const int NOTICE_ACTIVITY_ANIMATION = 3206;

    //游戏结束 关闭分享
    public const int NOTICE_EVA_GAME_FINISH = 3207;

    //刷新商城
    public const int NOTICE_UPDATE_SHOP = 3208;

    //完成课程进度更新
    public const int NOTICE_COURSE_DATA_UPDATE_FINISH = 3209;

    public const int NOTICE_SYSTEM_INTERRUPT = 3210;

    //内购成功 刷新书的评分
    public const int NOTICE_UPDATE_PICBOOKE_SCORE = 3211;

    //退出到登陆界面
    public const int NOTICE_LOGOUT_WITHOUT_UI = 3212;

    //苹果内购失败
    public const int NOTICE_APPLE_PAY_FAILED = 3213;
    //苹果内购成功
    public const int NOTICE_APPLE_PAY_SUCCESS = 3214;
    //课程通用的返回通知
    public const int NOTICE_LESSON_BACK_COMMON = 3215;
    //暂停游戏
    public const int NOTICE_LESSON_PAUSE = 3216;
    //继续游戏
    public const int NOTICE_LESSON_CONTINUE = 3217;

    #region 数据中心

    /// <summary>
    /// Data proxy ids use 200–210, with 202, 203 and 205 unused. PROXY_MODULES_DATA through
    /// PROXY_APP below carry the same sequence on from 207.
    /// </summary>
    public const int PROXY_PROFILE = 200;
    public const int PROXY_CONFIG = 201;
    public const int PROXY_PLAYEDDATA = 204;
    //游戏设置相关数据
    public const int PROXY_GAME_SETTINGS = 206;
    #endregion

    #region 开发模式 选关切换参数
    /// <summary>
    /// Shares 0 with TABLE_EN_SETTING; scene ids and table ids are told apart only by where they
    /// are used.
    /// </summary>
    public const int SCENE_BELVITIA = 0;
    #endregion

    #region 进入配置列表定义
    public const int PROXY_MODULES_DATA = 207;
    public const int PROXY_EN_MISSIONS = 208;
    public const int PROXY_GUIDE = 209;
    public const int PROXY_APP = 210;
    #endregion

    #region 游戏播放器 运行状态

    /// <summary>
    /// Proxy notice ids are contiguous from 401 to 428, so the next free value in this group is
    /// 429.
    /// </summary>
    public const int PROXY_NOTICE_UPDATE_RECOMMEND_LESSON = 401;

    public const int PROXY_NOTICE_UPDATE_MAINEST_CHECKIN = 402;

    public const int PROXY_NOTICE_UPDATE_COURSE_PRGRESS = 403;

    public const int PROXY_NOTICE_GET_OVERVIEW_FROM_SERVER = 404;

    public const int PROXY_NOTICE_UPDATE_EVALUATION_LEVEL = 405;

    public const int PROXY_NOTICE_UPDATE_MAINEST_SIGN_IN_DATA = 406;

    public const int PROXY_NOTICE_UPDATE_STORE_DATA = 407;

    public const int PROXY_NOTICE_SYNC_RECOMEND_DATA = 408;

    public const int PROXY_NOTICE_LEARND_SIGIN_DATA = 409;
    //判断是否是体验账号的接口
    public const int PROXY_NOTICE_GET_IS_VIP_PLAYER = 410;

    //进入randomisland获取当前课程
    public const int PROXY_NOTICE_SYNC_CURRENT_MISSION_DATA = 411;

    public const int PROXY_NOTICE_REFRESH_CASH_BACK_PAGE = 412;

    public const int PROXY_NOTICE_GET_ACTIVITY_LIST = 413;
    /// <summary>
    /// 打开优惠认证全部点击界面
    ///affirm off discount window and open affirm discont window
    /// </summary>
    public const int PROXY_NOTICE_OPEN_ACTIVITY_BTNS = 414;
    /// <summary>
    /// 关闭优惠认证全部点击界面
    /// open affirm discont window and close affirm off window
    /// </summary>
    public const int PROXY_NOTICE_CLOSE_ACTIVITY_BTNS = 415;

    public const int PROXY_NOTICE_LOGINED = 416;

    public const int PROXY_NOTICE_GET_CHILDREN_INFO = 417;

    public const int PROXY_NOTICE_LOGIN_FAIOLED = 418;
    /// <summary>
    /// 0614-1418 new register
    /// register Insteading new register for Umeng analysis
    /// </summary>
    public const int PROXY_NOTICE_USER_REGISTERED = 419;

    /// <summary>
    /// 更新微信的二维码信息
    /// </summary>
    public const int PROXY_NOTICE_WECHAT_INFO_GET = 420;

    /// <summary>
    /// 获取游客的信息
    /// </summary>
    public const int PROXY_NOTICE_GET_GUEST_INFO = 421;

    /// <summary>
    /// 微信或支付宝支付 创建订单
    /// </summary>
    public const int PROXY_NOTICE_PAY_CREATE_ORDER = 422;

    /// <summary>
    /// 获取购买优惠信息
    /// </summary>
    public const int PROXY_NOTICE_PAY_ATTEND_ACTIVITY = 423;

    /// <summary>
    /// 免费拿
    /// </summary>
    public const int PROXY_NOTICE_PAY_GIFT_RECEIVED = 424;

    /// <summary>
    /// 获取订单信息
    /// </summary>
    public const int PROXY_NOTICE_PAY_ORDER_CHECKED = 425;
    public const int PROXY_NOTICE_PAYED_WECHAT = 426;
    public const int PROXY_NOTICE_PAYED_ALIY = 427;

    public const int PROXY_NOTICE_IS_PRE_COURSE = 428;

    #endregion

    #region 网络通知
    //游戏断网
    public const int NET_NOTICE_DISCONNECT = 501;
    #endregion

    #region 音效AUDIO

    #region UI相关音效 ID
    /// <summary>
    /// Sound names carry no extension. CHANG_OGG_AND_MP3 holds '.mp3' with its leading dot, so a
    /// full file name is the bare name followed by that string.
    /// </summary>
    public const string SOUND_UI_CLICK = "ui_click";
    public const string SOUND_UI_SHOW = "ui_show";
    #endregion

    #endregion

    #region 背景音

    public const string SOUND_UI_BG_DAYTIME = "ui_bg";
    public const string SOUND_UI_BG_NIGHT = "ui_bg_night";
    /// <summary>
    /// 背景音 登录完成欢迎语音
    /// </summary>
    public const string SOUND_UI_CHILDREN_WELCOME = "ui_children_welcome";
    #endregion

    #region xx转场动画
    public const string SOUND_UI_TRANSFER = "water_turn_scence";
    public const string SOUND_UI_WATER_CLICK = "ui_click_water";
    #endregion

    #region 小游戏2 间切换 用户切换 标识
    public const string CHANG_GAME_APP_GEOMETRY = "geometryXiao";
    public const string CHANG_GAME_APP_ENGLISH = "englishXiao";
    public const string CHANG_GAME_APP_XHOME = "gcParentToC.jalnera";
    #endregion

    ///岛屿切换 音效文件
    public const string SOUND_ISLAND_SWITCH = "island_swith";


    #region 0710 更新 新的游戏流程
    //分散字母
    public const int GAME_FLOW_LETTER_SOUND = 1;
    //字母形状
    public const int GAME_FLOW_SHAPE_OF_LETTER = 2;
    //字母单词
    public const int GAME_FLOW_LETTER_WORDS = 3;
    //符号单词
    public const int GAME_FLOW_SYMBOL_WORDS = 4;
    //练习
    public const int GAME_FLOW_PRACTICE = 5;
    /// <summary>
    /// Game flow steps are numbered 1–7 without gaps, starting at 1. If a zero-based array is
    /// indexed by step, one must be subtracted first.
    /// </summary>
    public const int GAME_FLOW_FOLLOW_ME = 6;

    public const int GAME_FLOW_REVIEW_TIME = 7;

    #endregion
    #region 0816 更新 视频游戏主题
    /// <summary>
    /// Theme values 1–4 repeat the first four GAME_FLOW values. The two sets are separate
    /// enumerations and must not be compared with each other.
    /// </summary>
    public const int VIDEO_GAME_THEME_MAGIC = 1;
    public const int VIDEO_GAME_THEME_SEA = 2;
    public const int VIDEO_GAME_THEME_FARM = 3;
    public const int VIDEO_GAME_THEME_ZOO = 4;

    #endregion
    #region AB包类型
    /// <summary>
    /// This name has no folder part. GetABKeyName returns it unchanged and sets errorResult to 1.
    /// SplitToResVersionName keeps it whole and, by default, passes it to TailWithDotAB although it
    /// already ends in '.ab'.
    /// </summary>
    public const string AB_NAME_FONTS = "ui_fonts.ab";

    //配置信息
    public const string AB_CONFIG = "main_confs/main_confs.ab";

    //Main Pre资源文件
    public const string AB_MAIN_PREFAB = "main/main_prefabs.ab";

    //首次进入游戏包-导航包
    public const string AB_FIRST_NAV = "en_navigations/first_nav.ab";

    //动态游戏配置文件
    public const string AB_CLIENT_CONFIG = "client_confs/client_confs.ab";

    //本地化设置
    public const string AB_LOCALS = "locals/locals.ab";

    //成功动画声效
    public const string AB_SOUNDS_SUCCESS = "en_game_sounds/en_sounds_success.ab";


    /// <summary>
    /// GetABKeyName and SplitToResVersionName both reduce this path to 'game_sounds_ui.ab',
    /// dropping the 'en_game_sounds' folder.
    /// </summary>
    public const string AB_SOUNDS_UI = "en_game_sounds/game_sounds_ui.ab";


    public const string AB_SOUNDS_UNLOCK_SCREEN = "en_game_sounds/en_sounds_lockscreen.ab";

    //新手引导配置
    public const string AB_CONFIG_GUIDE = "en_guide_conf/en_guide_conf.ab";

    //儿歌AB
    public const string AB_CHILDREN_SONG = "en_game_ui/ui_children_song.ab";

    //家长中心
    public const string AB_PARENT_CENTER = "parent_center_config/parent_center_config.ab";

    //儿歌配置
    public const string AB_CHILDREN_SONG_CONIG = "en_child_song_config/en_child_song_config.ab";

    /// <summary>
    /// The folder and file stems here are identical, as in most config paths. Only the file part,
    /// 'en_child_nickname_config.ab', survives SplitToResVersionName.
    /// </summary>
    public const string AB_CHILD_NICKNAME_CONFIG = "en_child_nickname_config/en_child_nickname_config.ab";
    //签到
    public const string AB_SIGNIN_CONFIG = "signin_config/signin_config.ab";

    //视频游戏老师配置
    public const string AB_VIDEOGAME_CONIG = "en_videogame_conf/en_videogame_conf.ab";

    //点一点的配置文件
    public const string AB_ENALUATIONG_CONFIG = "evaluating_config/evaluating_config.ab";

    //部分游戏中的一些配置
    public const string AB_PART_GAME_CHILDREN_TEST_CONFIG = "en_game_children_test_conf_new/en_game_children_test_conf_new";

    /// <summary>
    /// These three values are prefixes ending in an underscore, not complete names. Because 'word_'
    /// is also the start of 'word_test_', a prefix test for word units alone also matches word-test
    /// units unless the longer prefix is checked first.
    /// </summary>
    public const string AB_WORD_UNIT = "word_";

    public const string AB_WORD_TEST_UNIT = "word_test_";

    public const string AB_SONG = "song_";

    #region 打开儿歌界面关闭时 没有动画
    /// <summary>
    /// The parts KEY_AB_EN_CHILDREN_SONG ('en_children_songs/'), KEY_AB_CHILDREN_SONG_SPINE_CLOSE
    /// ('bg_spine_close') and '.ab' spell exactly this path, so either form names the same package.
    /// </summary>
    public const string AB_CHILDREN_SONG_SPINE_CLOSE = "en_children_songs/bg_spine_close.ab";
    #endregion
    //更新的AB资源包 - 资源加载完才更新路径的名字，还是要按步骤来
    public const string AB_UPDATE_NAME_EN_GAME_CHILDREN_TEST = "en_game_children_test_new/en_game_children_test_new";

    #endregion


    #region AB包名定义
    /// <summary>
    /// Ends with '/', so GetUIABName can place a key straight after it with no separator. For
    /// KEY_AB_UI_CHILDREN_SONG, the parts 'en_game_ui/', 'ui_children_song' and '.ab' spell the
    /// same path as AB_CHILDREN_SONG.
    /// </summary>
    public const string KEY_AB_MAIN_UI = "en_game_ui/";

    /// <summary>
    /// Also ends with '/', but GetUIABName always uses KEY_AB_MAIN_UI. Paths in this folder have to
    /// be assembled by the caller, as AB_CHILDREN_SONG_SPINE_CLOSE shows.
    /// </summary>
    public const string KEY_AB_EN_CHILDREN_SONG = "en_children_songs/";

    //打开儿歌界面关闭时 没有动画
    public const string KEY_AB_UI_CHILDREN_SONG = "ui_children_song";

    public const string KEY_AB_CHILDREN_SONG_PAGE = "ui_children_song_page";

    public const string KEY_AB_CHILDREN_SONG_LIST_MENU = "ui_children_song_list_menu";

    public const string KEY_AB_CHILDREN_SONG_ADMIRE = "ui_children_song_admire";

    public const string KEY_AB_CHILDREN_SONG_PLAY_SCENE = "ui_children_song_play_scene";

    //开始之前的游戏预跳转界面
    public const string KEY_AB_GAME_START_PAGE = "ui_game_start_page";

    public const string KEY_AB_TRANSFER_PAGE = "ui_transfer_page";

    public const string KEY_AB_ASSETS_LOADING_WIDGET = "ui_assets_loading_widget";

    //子宝贝界面
    public const string KEY_AB_CHILD_PAGE = "ui_children_page";

    public const string KEY_AB_CHILD_INFO_WIDGET = "ui_child_info_widget";

    public const string KEY_AB_GAME_SETTING_PAGE = "ui_game_setting_page";

    public const string KEY_AB_LOADING_WIDGET = "ui_loading_widget";

    public const string KEY_AB_MORE_APP_PAGE = "ui_more_app_page";

    public const string KEY_AB_MORE_APP_WIDGET = "ui_more_app_widget";

    public const string KEY_AB_LOGIN_LOGO_WIDGET = "ui_login_logo_widget";

    //登录和注册界面
    public const string KEY_AB_LOGIN_PAGE = "ui_login_page";

    public const string KEY_AB_EXCHANGE_WIDGET = "ui_exchange_widget";

    public const string KEY_AB_NEW_REGISTER_PAGE = "ui_new_register_page";

    public const string KEY_AB_RESET_PASSWORD_PAGE = "ui_reset_password_page";

    public const string KEY_AB_VERSION_WIDGET = "ui_version_widget";

    public const string KEY_AB_REWARD_PAGE = "ui_reward_page";

    public const string KEY_AB_PICTURE_WALL_PAGE = "ui_picture_wall_page";

    public const string KEY_AB_MESSAGE_BOX = "ui_message_box";

    public const string KEY_AB_LOCK_GAME_PAGE = "ui_lock_game_page";

    public const string KEY_AB_SET_GAME_TIME = "ui_set_game_time";

    public const string KEY_AB_Net_Off_Page = "ui_net_off_page";

    public const string KEY_AB_CHECK_TIME_OUT_Page = "ui_check_time_out";

    public const string KEY_AB_GUIDE_UI = "ui_guides";

    public const string KEY_AB_GUIDE_NAV_1 = "ui_guide_nav_1";

    public const string KEY_AB_ENGLISH_CHINESE_SETTING_Page = "ui_english_chinese_setting";

    public const string KEY_AB_PARENTS_CENTER = "ui_parent_center";
    //测评界面
    public const string KEY_AB_EVALUATING_PAGE = "ui_evaluating_page";

    public const string KEY_AB_SYNC_LOCAL_DATA = "ui_syncing_local_game_data_page";

    public const string KEY_AB_DATEPICKER = "ui_datepicker_widget";

    public const string KEY_AB_TIPBOX = "ui_tips";

    public const string KEY_AB_MAINEST = "ui_mainest_page";

    public const string KEY_AB_LESSONS = "ui_lessons_page";

    public const string KEY_AB_LITTLEOHOME = "ui_littleo_home_page";

    /// <summary>
    /// Unlike the keys around it, this value has no 'ui_' prefix and uses a capital letter, so it
    /// must be written exactly as it stands wherever it is matched.
    /// </summary>
    public const string KEY_AB_INSTRUMENT_BTN = "instrumentBtn";

    public const string KEY_AB_SONG_ANIMAL = "ui_children_song_animal";

    public const string KEY_AB_SONG_ALPHABET = "ui_children_song_alphabet";

    public const string KEY_AB_SONG_INSTRUMENT = "ui_children_song_instrument";

    public const string KEY_AB_WORD_CARD = "ui_word_card";

    /// <summary>
    /// KEY_AB_SHARE_PAGE holds the same string, so both names refer to one package.
    /// </summary>
    public const string KEY_AB_APPSHARE_PAGE = "ui_app_share_page";

    public const string KEY_AB_PRACTICE_AFTER_CLASS_PAGE = "ui_practice_after_class_page";

    public const string KEY_AB_VIDEO_GAME_PAGE = "ui_video_game_page";

    public const string KEY_AB_SHARE_PAGE = "ui_app_share_page";

    public const string KEY_AB_GIVEUSSCORE_PAGE = "ui_givescore_page";

    public const string KEY_AB_ABOUTUS_PAGE = "ui_about_us_page";

    public const string KEY_AB_EXERCISES_PAGE = "ui_exercises_page";

    public const string KEY_AB_REDEEMCODE_WIDGET = "ui_redeemcode_widget";

    public const string KEY_AB_PAGE_LESSONINFO = "ui_page_lesson_info";

    public const string KEY_AB_TOPIC_WIDGETS = "ui_topic_entrance_widget";

    public const string KEY_AB_TEACHER_AVATAR = "ui_teacher_avatars";

    /// <summary>
    /// Same value as KEY_AB_LOGIN_PAGE, so this page is loaded from the login page's package.
    /// </summary>
    public const string KEY_AB_PAGE_WECHAT_QRCODE = "ui_login_page";

    public const string KEY_AB_PAGE_SIGN_IN = "ui_growth_record_page";

    public const string KEY_AB_PAGE_STUDY_REPORT = "ui_study_report_page";

    public const string KEY_AB_PICTURE_BOOK_PAGE = "ui_picturebook_page";

    public const string KEY_AB_PAGE_VIDEO_GAME_3 = "ui_video_game3";

    public const string KEY_AB_PAGE_STORE = "ui_shop_page";

    public const string KEY_AB_PAGE_CUSTOMER_SERVICE = "ui_customer_service_page";

    public const string KEY_AB_PAGE_SUGGEST_BUY = "ui_suggest_buy_page";

    public const string KEY_AB_PAGE_STORE_PAY = "ui_store_pay_page";

    public const string KEY_AB_PAGE_AGREEMENT = "ui_agreement_page";

    public const string KEY_AB_PAGE_MAIL_PAGE = "ui_message_mail_page";

    public const string KEY_AB_PICTURE_CARD_RES = "ui_picture_book_card";

    public const string KEY_AB_PICTURE_BOOK_LESSON = "ui_picture_book_lessons_page";

    #region 打开儿歌界面关闭时 没有动画
    public const string KEY_AB_CHILDREN_SONG_SPINE_CLOSE = "bg_spine_close";
    #endregion

    public const string KEY_AB_GAME_UI_COMPONENT = "ui_game_ui_component_widget";

    public const string KEY_AB_PAGE_EXPERIENCE_LESSON = "ui_experience_lesson_page";

    public const string KEY_AB_LESSONS_DECS_PAGE = "ui_lessons_decs_page";

    public const string KEY_AB_LESSONS_DECS_WIDGET = "ui_lessons_decs_widget";

    public const string KEY_AB_LESSONS_CARD = "ui_lessons_card";

    public const string KEY_AB_CAROUSE_WIDGET = "ui_carousel_widget";

    public const string KEY_AB_CASH_BACK_PAGE = "ui_cash_back_page";

    public const string KEY_AB_CASH_BACK_RULES_PAGE = "ui_cash_back_rules_page";

    public const string KEY_AB_CASH_BACK_SHARE_WIDGET = "ui_cash_back_share_page";

    public const string KEY_AB_PARENT_UNLOCK_PAGE = "ui_parent_unlock_page";

    /// <summary>
    /// This and the following window keys, like KEY_AB_GONG_GAO_WINDOW and KEY_AB_PRIVACY_WINDOW,
    /// have no 'ui_' prefix. Code that builds a key by prefixing 'ui_' will not reach them.
    /// </summary>
    public const string KEY_AB_LEARN_OVER_WINDOW = "learn_over_window";

    public const string KEY_AB_NO_CLASS_TIME_WINDOW = "no_class_time_window";

    public const string KEY_AB_MIDDLE_QUIT_CLASS_WINDOW = "middle_quit_class_window";

    public const string KEY_AB_BUTTONS = "ui_buttons";

    public const string KEY_AB_AVATARS = "ui_avatars";

    public const string KEY_AB_ICONS = "ui_icons";

    public const string KEY_AB_PERMISSION_DENIED_WIDGET = "ui_permission_denied_widget";

    public const string KEY_AB_GONG_GAO_WINDOW = "announcement_window";

    public const string KEY_AB_PRIVACY_WINDOW = "privacy_window";
    public const string KEY_AB_PAGE_NEW_USER_DISCOUNTS = "ui_new_user_discounts_page";

    public const string KEY_AB_FEEDBACK_PAGE = "ui_feedback_page";

    public const string KEY_AB_STORE_PAGE = "ui_store_page";

    public const string KEY_AB_UI_CHILDREN_SONG_OPENING = "ui_children_song_opening";
    /// <summary>
    /// Builds a UI package path by passing 'en_game_ui/', the shared builder sbd and keyName to
    /// GExtension.Append, plus '.ab' unless isEndWithDotAB is false. For KEY_AB_LOGIN_PAGE the
    /// default call passes 'en_game_ui/', 'ui_login_page' and '.ab'. keyName is not inspected, so a
    /// key that already has a folder or the '.ab' suffix still gets both added.
    /// </summary>
    public static string GetUIABName(string keyName, bool isEndWithDotAB = true)
    {
        // With false, only the folder and the key go to Append, with no extension argument.
        if (!isEndWithDotAB)
            return GExtension.Append(KEY_AB_MAIN_UI, ref sbd, keyName);

        // Default branch, reached by every call that omits the second argument.
        return GExtension.Append(KEY_AB_MAIN_UI, ref sbd, keyName, ".ab");
    }
    //分割版本文件
    public static string SplitToResVersionName(string abName, bool tailWithDotAB = true)
    {
        // Splits on '/' and keeps the second segment if there is one, otherwise the whole name:
        // 'main_confs/main_confs.ab' gives 'main_confs.ab', and 'ui_fonts.ab' gives 'ui_fonts.ab'.
        // Segments after the second are dropped, so 'a/b/c' yields 'b'. A null abName throws
        // NullReferenceException at Split.
        string[] abSplit = abName.Split('/');


        // Length 1 means no '/' was found. Unlike GetABKeyName, this case is not reported to the
        // caller.
        string key = abSplit.Length == 1 ? abSplit[0] : abSplit[1];

        // Defaults to true, which adds '.ab' whether or not the key already ends in it. Pass false
        // for names that already carry '.ab', such as most AB_ constants. Keep true for names
        // without the suffix, such as AB_UPDATE_NAME_EN_GAME_CHILDREN_TEST, whose part
        // 'en_game_children_test_new' then gets '.ab'.
        if (tailWithDotAB)
        {
            // For 'client_confs/client_confs.ab', key is already 'client_confs.ab' and is handed
            // to TailWithDotAB with '.ab' once more.
            key = TailWithDotAB(key);
        }



        // Only the file part is returned; the folder is discarded. Names in different folders with
        // the same file part, such as 'a/x.ab' and 'b/x.ab', therefore give the same key.
        return key;
    }


    /// <summary>
    /// Returns the second '/'-separated segment and sets errorResult to 0. If target has no '/', it
    /// returns target unchanged and sets errorResult to 1. 'en_navigations/first_nav.ab' gives
    /// 'first_nav.ab' with 0; 'ui_fonts.ab' gives 'ui_fonts.ab' with 1. It never adds a suffix, and
    /// a null target throws at Split.
    /// </summary>
    public static string GetABKeyName(string target, out int errorResult)
    {
        string[] abSplit = target.Split('/');

        // Any '/' counts as success: 'a/b/c' gives errorResult 0 and 'b', losing 'c'.
        errorResult = abSplit.Length > 1 ? 0 : 1;

        // The returned string is non-null in both branches, so only errorResult shows which branch
        // ran; callers must check it.
        if (0 != errorResult)
        {
            // The no-folder case hands back the input itself rather than an empty value.
            return target;
        }

        // Index 1 exists here because errorResult 0 means Split produced at least two segments.
        return abSplit[1];
    }


    /// <summary>
    /// Adds '.ab' through the two-argument Append overload, which, unlike GetUIABName's call, takes
    /// no shared builder.
    /// </summary>
    public static string TailWithDotAB(string key)
    {
        return GExtension.Append(key, ".ab");
    }

    /// <summary>
    /// 配置表
    /// </summary>
    public const string CONFIG_AVERT = "advert_list.json";


    #endregion 

    #region  UIPage 界面常量
    //对话框 UI
    public const string UI_MSG_BOX = "MessageBox";
    public const string UI_MSG_ONLY_TEXT_BOX = "MessageOnlyTextBox";
    public const string UI_MSG_DISCONNECT_IN_STUDYING_BOX = "MessageDisconnectInStuding";
    /// <summary>
    /// The page name 'UITipBox' does not follow from its package key KEY_AB_TIPBOX ('ui_tips'); the
    /// two must be kept in step by hand.
    /// </summary>
    public const string UI_MSG_TIP = "UITipBox";
    public const string UI_MSG_EXTEND_GAMETIME = "ExtendGameTimeWindows";
    public const string UI_MSG_NEWMSG = "NewMessageBox";

    //游戏结束提示提示 2017年11月25日
    public const string UI_LEARN_OVER_WINDOW = "LearnOverWindow";
    //当天没有课程时间的提示框 2017年12月4日
    public const string UI_NO_CLASS_TIME_WINDOW = "NoClassTimeWindow";
    //App公告提示框 2018年5月30日
    public const string UI_GONG_GAO_WINDOW = "AnnouncementWindow";
    //隐私协议提示蒙版
    public const string UI_PRIVACY_WINDOW = "PrivacyWindow";
    //中途退出课程提示框 2017年12月8日
    public const string UI_MIDDLE_QUIT_CLASS_WINDOW = "MiddleQuitClassWindow";

    //引导界面 以及存储节点
    public const string UI_PAGE_GAME_START = "GameStartPage";
    public const string UI_PAGE_TRANSFER = "TransferPage";
    public const string UI_PAGE_MSG_REGESTER = "RegisterPage";
    public const string UI_PAGE_NEW_REGISTER = "NewRegisterPage";
    public const string UI_PAGE_GAMESETTING = "GameSettingPage";
    public const string UI_PAGE_CHILD = "ChildPage";
    public const string UI_PAGE_LOGIN = "LoginPage";
    public const string UI_PAGE_MISSION_REWARD_SHOW = "MissionRewardShowPage";
    public const string UI_PAGE_PICTUREWALL = "PictureWallPage";
    public const string UI_PAGE_MOREAPP = "MoreAppPage";
    public const string UI_PAGE_LOCK_GAME = "LockGamePage";
    public const string UI_PAGE_REWARD = "RewardPage";
    /// <summary>
    /// 'UIExtendGameTime' is a different string from UI_MSG_EXTEND_GAMETIME
    /// ('ExtendGameTimeWindows'), so the two names refer to distinct UI entries.
    /// </summary>
    public const string UI_PAGE_SET_GAME_TIME = "UIExtendGameTime";
    public const string UI_PAGE_CHECK_TIME_OUT = "CheckTimeOutPage";
    public const string UI_PAGE_ENGLISH_CHINESE_SETTING = "EnglishChineseSettingPage";
    public const string UI_PAGE_SYNC_LOCAL_DATA_PROCESS = "SyncingLocalGameDataPage";
    public const string UI_PAGE_MAINEST = "MainestPage";
    public const string UI_PAGE_LESSONS = "LessonsPage";
    public const string UI_PAGE_LITTLEOHOME = "LittleOHomePage";
    public const string UI_PAGE_EVALUATING = "EvaluatingPage";
    //儿歌页面
    public const string UI_PAGE_CHILDREN_SONG = "ChildrenSongPage";
    //儿歌赏析开场动画预设
    public const string UI_PAGE_ADMIREMODE_PRELUSION = "AdmireModePrelusionPage";
    //儿歌赏析演出动画预设
    public const string UI_PAGE_ADMIREMODE_SHOT = "AdmireModeShotPage";
    //儿歌乐队演奏演出预设
    public const string UI_PAGE_CHILDREN_SONG_PLAY_SCENE = "ChildrenSongPlayScenePage";

    //中等控制台
    public const string UI_PAGE_SPECIALANI = "SpecialMirrorAni";
    /// <summary>
    /// The value 'GrowthRecordPage' matches the package key KEY_AB_PAGE_SIGN_IN
    /// ('ui_growth_record_page'), not the constant's own name. Page names cannot be derived
    /// mechanically from their keys or from the constant names.
    /// </summary>
    public const string UI_PAGE_SIGN_IN = "GrowthRecordPage";

    public const string UI_PAGE_AGREEMENT = "AgreementPage";

    public const string UI_CUSTOM_CHILDREN_SONG = "ChildrenSong";

    public const string UI_CUSTOM_SONG_MENU = "ChildrenSongMenuPage";

    public const string UI_PAGE_LESSONS_DECS = "LessonsDecsPage";

    public const string UI_PAGE_FEEDBACK_PAGE = "FeedbackPage";

    /// <summary>
    /// UI_WORD_HOME_CARD_PAGE holds the same 'WordHomeCardPage', so the two constants are
    /// interchangeable.
    /// </summary>
    public const string UI_PAGE_WORD_HOME_CARD = "WordHomeCardPage";

    public const string UI_PAGE_PRACTICE_AFTER_CLASS = "PracticeAfterClassPage";

    public const string UI_PAGE_VIDEO_GAME = "VideoGameManager";
    public const string UI_PAGE_PARENT_CENTER = "ParentCenterPage";

    public const string UI_PAGE_APPSHARE = "AppSharePage";
    public const string UI_PAGE_GIVEUSSCORE = "GiveUsScorePage";
    public const string UI_PAGE_ABOUTUS = "AboutUsPage";
    public const string UI_PAGE_EXERCISES = "ExercisesPage";
    public const string UI_PAGE_LESSONINFO = "LessonInfoPage";

    // 微信公众号 关注扫描QRCode
    public const string UI_PAGE_WECHAT_QRCODE = "WechatQrcodePage";

    //单词学习工具
    public const string UI_WORD_HOME_CARD_PAGE = "WordHomeCardPage";
    public const string UI_PAGE_STUDY_REPORT = "StudyReportPage";

    public const string UI_PAGE_LESSON_STUDY_REPORT = "LessonStudyReportPage";

    public const string UI_PAGE_PICTURE_BOOK_HOME = "PicbookMainPage";

    //游戏总控制器
    public const string UI_PAGE_VIDEO_GAME_3 = "VideoGame3Page";

    //小时明细页面
    public const string UI_PAGE_HOUR_DETAILED = "HourDetailedPage";
    //课时说明页面
    public const string UI_PAGE_HOUR_TIME_EXPLAIN = "HourTimeExplainPage";
    //邮件界面
    public const string UI_PAGE_MAIL_PAGE = "MailPage";
    public const string UI_PAGE_STORE_END = "StoreEndPage";

    public const string UI_PAGE_WORD_CARD = "WordCardTablePage";

    public const string UI_PAGE_CUSTOMER_SERVICE = "CustomerServicePage";

    public const string UI_PAGE_PICTURE_BOOK_LESSON_PAGE = "PiclessonsPage";

    /// <summary>
    /// Unlike the other page names, this is lowercase and has no 'Page' suffix, so exact-string
    /// matching must use it as it stands.
    /// </summary>
    public const string UI_PAGE_CHILDREN_SONG_OPENING = "opening";

    public const string UI_PAGE_EXPERIENCE_LESSON = "ExperienceLessonPage";

    public const string UI_PAGE_PICTURE_BOOK_SELECT_PAGE = "PicbookSelectPage";

    public const string UI_PAGE_PICTURE_BOOK_MENU_PAGE = "PicbookMenuPage";

    public const string UI_PAGE_SUGGEST_BUY_PAGE = "SuggestBuyPage";

    public const string UI_PAGE_CASH_BACK = "CashBackPage";

    public const string UI_PAGE_CASH_BACK_RULES = "CashBackRulesPage";



    public const string UI_PAGE_PARENT_UNLOCK = "ParentUnlockPage";

    public const string UI_PAGE_NEW_USER_DISCOUNTS = "NewUserDiscountsPage";




    #region //Widget  界面常量

    /// <summary>
    /// Widget names are bare identifiers like page names. A few end in 'Page', for example
    /// UI_WIDGET_BGMASK ('MaskPage') and UI_WIDGET_STORE_PAY_WIDGET ('ConfirmPayPage'), so the
    /// suffix does not tell widgets from pages.
    /// </summary>
    public const string UI_WIDGET_LOADING = "LoadingWidget";

    public const string UI_WIDGET_ASSETLOADING = "AssetsLoadingWidget";

    public const string UI_WIDGET_UNLOCK_CLIENT = "IsCloseClient";

    public const string UI_WIDGET_LOGINLOGO = "LoginLogoWidget";

    public const string UI_WIDGET_GameReward = "GameRewardWidget";

    public const string UI_WIDGET_BGMASK = "MaskPage";

    public const string UI_WIDGET_CHILDINFO = "ChildInfoWidget";

    public const string UI_WIDGET_PRAISE = "GamePraiseWidget";

    public const string UI_WIDGET_EXCHANGE = "ExchangeWidget";

    public const string UI_WIDGET_VERSION = "VersionWidget";

    public const string UI_WIDGET_DATEPICKER = "DatePicker";

    public const string UI_WIDGET_REDEEMCODE = "RedeemCodeWidget";

    public const string UI_WIDGET_TRANSFER_STUDY_TITLE = "TransferStudyTitleWidget";

    public const string UI_WIDGET_TRANSFER_EN = "TransferEnWidget";

    public const string UI_WIDGET_GAME_FLOW = "GameFlowWidget";

    public const string UI_WIDGET_GAME_SETTLEMENT = "GameSettlement";

    public const string UI_WIDGET_BACKMENU = "ChildrenSongBackMenuBtn";

    public const string UI_WIDGET_TOPIC_ENTRANCES_WIDGET = "TopicEntrancesWidget";

    public const string UI_WIDGET_USER_OVERVIEW_WIDGET = "UserOverviewWidget";

    //支付确认页面
    public const string UI_WIDGET_STORE_PAY_WIDGET = "ConfirmPayPage";
    //小时商店页面
    public const string UI_WIDGET_HOUR_STORE_WIDGET = "ShopPage";

    public const string UI_WIDGET_SHARES = "SharesWidget";

    public const string UI_WIDGET_CASH_BACK_SHARE = "CashBackShareWidget";

    public const string UI_WIDGET_GAME_COMPONENT = "GameUIComponentWidget";

    public const string UI_WIDGET_LESSONS_DECS = "LessonsDecsWidget";

    #region 轮播组件
    public const string UI_WIDGET_CAROUSE_WIDGET = "CarouselWidget";
    #endregion

    #region 权限被拒绝
    public const string UI_WIDGET_PERMISSION_DENIED_WIDGET = "PermissionDeniedWidget";
    #endregion

    #region
    public const string UI_WIDGET_GET_PERMISSION_WIDGET = "GetPermissionWidget";
    #endregion

    #endregion

    #endregion

    #region 资源池定义
    //bg is
    public const int POOL_ASSET_SLEEPING_BG = 301;
    //alpha 透明（无粒子效果）
    public const int POOL_ASSET_CLICK_NONE_PS = 302;
    //泡泡
    public const int POOL_ASSET_CLICK_BUBBLES = 303;
    //卡片
    public const int POOL_ASSET_CLICK_CARD = 304;
    // canvas 2D 用户转移普通游戏组件 
    public const int POOL_ASSET_CANVAS_2D = 305;
    //向日葵
    public const int POOL_ASSET_SUNFLOWER = 306;

    //储存成功动画声效
    public const int POOL_ASSET_SOUNDS_SUCCESS = 307;

    //storge 游戏中UI声效
    public const int POOL_ASSET_SOUNDS_UI = 308;

    //storge 声效
    public const int POOL_ASSET_SOUNDS_LOCK_SCREEN = 309;
    //storge 新手引导资源
    public const int POOL_ASSET_GUIDE = 310;

    // entitas相关组件--对象池
    public const int POOL_ASSET_ENTITAS_COMPONENT = 311; 

    //课程介绍界面的每一个等级
    public const int POOL_ASSET_LESSON_PAGE_LEVEL_CONTENT = 313;

    //课程介绍界面每一个等级课程
    public const int POOL_ASSET_LESSON_PAGE_LESSONS_CONTENT = 312;


    #endregion

    #region 数据代理的 数据变化

    #endregion

    #region AUDIO 音效定义

    #region 背景音
    /// <summary>
    /// Includes the leading dot, so 'ui_click' followed by this value gives 'ui_click.mp3'.
    /// </summary>
    public const string CHANG_OGG_AND_MP3 = ".mp3";

    #region xx转场动画
    #endregion
    #endregion

    #endregion

    #region 头像定义
    #endregion

    #region GAME_FLOW



    #endregion

    #region iphone 机型
    /// <summary>
    /// Performs no device query and holds no state; every read yields the same fixed literal.
    /// </summary>
    public static string IOSDeviceGeneration
    {
        get
        {
            // Returned unconditionally on every platform.
            return "android";

        }
    }
    #endregion

    /// <summary>
    /// The only static field. GetUIABName passes it by reference to GExtension.Append, so that
    /// method may read, reset or replace the builder, and each later call to GetUIABName uses
    /// whatever instance the previous call left behind.
    /// </summary>
    private static StringBuilder sbd;

} 
