/*
 * Gathers the framework's shared constants in one class: a few static default values created at
 * type initialization, axis keys, network and log defaults, a manifest name, a timer-mode enum,
 * and integer identifiers. The identifiers are all negative and grouped by thousand, one block per
 * kind: notices from -1000, controllers from -2000, commands from -3000, managers from -4000,
 * components from -5000, state machines from -6000, pools from -7000, and the proxy notice at
 * -8000. No two identifiers share a value, so the thousand alone tells which kind an id belongs
 * to.
 */
using UnityEngine;
using Coroutine = System.Collections.IEnumerator;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework
{
    /// <summary>
    /// Holds only constants, static fields and a nested enum. The static fields are set once, when
    /// the type is first used, and unlike the consts they can be reassigned at run time.
    /// </summary>
    public class CoreConsts
    {
        /// <summary>
        /// One second counted as 1000 units. Every const here is copied into the code that uses it
        /// at compile time, so a changed value takes effect only after that code is rebuilt.
        /// </summary>
        public const int ONE_SECOEND = 1000;
        /*===================================================================================
                                                                CONST KEYS
        ====================================================================================*/
        public static Quaternion QuaternionZero = Quaternion.Euler(Vector3.zero);
        /// <summary>
        /// QuaternionZero above comes from Euler angles of zero, which gives the identity rotation
        /// (0,0,0,1), not an all-zero quaternion. ObjectArrayEmpty is built once, with 0 passed to
        /// its constructor.
        /// </summary>
        public static ObjectArray ObjectArrayEmpty = new ObjectArray(0);
        /// <summary>
        /// One instance created at type initialization; every read returns whatever the field holds
        /// at that moment.
        /// </summary>
        public static Object defaultObj = new Object();
        /// <summary>
        /// Lowercase single-letter keys for one axis each; AXIAL_XYZ names all three together.
        /// </summary>
        public const string AXIAL_X = "x";
        public const string AXIAL_Y = "y";
        public const string AXIAL_Z = "z";
        public const string AXIAL_XYZ = "xyz";
        /// <summary>
        /// Loopback host and default port, which together form the default socket endpoint.
        /// </summary>
        public const string LOCAL_HOST = "127.0.0.1";
        public const int DEFAULT_SOCKET_PORT = 8080;
        /// <summary>
        /// Hex color string, six digits after '#', for framework log text.
        /// </summary>
        public const string COLOR_FRAMEWORK_LOG = "#777E88";

        public const string AB_MANIFEST = "res";

        /// <summary>
        /// Members take the values 0 and 1 in declaration order, so inserting a member before
        /// InFixedUpdate would shift its value.
        /// </summary>
        public enum TimerType
        {
            InUpdate,
            InFixedUpdate
        }
        /* ------------------------------------  NOTICE COMMANDS -----------------------------------*/
        public const int FNOTICE_APPLICATION_EXITED = -1000;
        /// <summary>
        /// Notice ids count down one at a time from -1000 (APPLICATION_EXITED above), with no gaps
        /// through -1041, so a new notice would take -1042.
        /// </summary>
        public const int FNOTICE_APPLICATIOIN_READY = -1001;
        public const int FNOTICE_COTROLLER_INITED = -1002;
        public const int FNOTICE_ADD_UPDATE = -1003;
        public const int FNOTICE_REMOVE_UPDATE = -1004;
        public const int FNOTICE_FRAME_RATE_UPDATE = -1005;
        /* ======================================== NOTICE COMMANDS ========================================*/
        public const int FNOTICE_SCENE_PROGRESS = -1006;
        public const int FNOTICE_ASYNC_SCENE_COMPLETE = -1007;
        public const int FNOTICE_ASSETS_LOADER_COMPLETE = -1008;
        public const int FNOTICE_ASSETS_LOADER_FAILED = -1009;
        public const int FNOTICE_NET_DISCONNECTED = -1010;
        public const int FNOTICE_SCENE_CONFIG_RECACHE = -1011;
        public const int FNOTICE_FOCUS_SELECTED = -1012;
        public const int FNOTICE_TIME_ANCHOR_PAUSE = -1013;
        public const int FNOTICE_ADD_TO_MAIN_QUEUE = -1014;
        public const int FNOTICE_FRAME_SYNC_SEND = -1015;
        public const int FNOTICE_SET_AB_MANIFEST = -1016;
        public const int FNOTICE_DEBUG_HUD = -1017;
        public const int FNOTICE_ASSETS_LOADED = -1018;
        public const int FNOTICE_PLAY_SOUND = -1019;

        public const int FNOTICE_APPLICATION_PAUSE = -1020;
        public const int FNOTICE_UI_ROOT_INITED = -1021;
        public const int FNOTICE_ASSETS_COMP_PROGRESS = -1022;
        public const int FNOTICE_APPLICATION_SETTING_CHANGED = -1023;
        public const int FNOTICE_IS_FRAME_UPDATER_COMP_READY = -1024;
        public const int FNOTICE_FRAME_UPDATER_READY = -1025;
        public const int FNOTICE_UPDATE_RES_INFO_CACHE = -1026;

        public const int FNOTICE_SET_RES_VER_UPDATE_TOTAL = -1027;
        public const int FNOTICE_WILL_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE = -1028;
        public const int FNOTICE_CHECK_HTTP_REQUEST_TOKEN_IN_DEVICE = -1029;

        public const int FNOTICE_GET_UIROOT = -1030;
        public const int FNOTICE_MEMEORY_LOG_UPDATE = -1031;
        public const int FNOTICE_APPLICATION_FOCUS = -1032;
        public const int FNOTICE_COMMON_ASSETS_LOAD_BEGIN = -1033;
        public const int FNOTICE_COMMON_ASSETS_LOAD_END = -1034;


        public const int FNOTICE_RESTART = -1035;
        public const int FNOTICE_COMMON_ASSETS_LOAD_FAILED = -1036;
        public const int FNOTICE_ADD_TICKS_UPDATER = -1037;
        public const int FNOTICE_REMOVE_TICKS_UPDATER = -1038;
        public const int FNOTICE_COMMON_ASSETS_LOAD_CONTINUE = -1039;

        // APP 更新状态
        public const int FNOTICE_APP_NEED_UPDATE = -1040;
        /// <summary>
        /// -1041 is the last notice id; PROXY_NOTICE_DATA_CHANGED below sits apart at -8000.
        /// </summary>
        public const int FNOTICE_APP_UPDATING = -1041;

        /*------------------------------------  PROXY COMMANDS -----------------------------------*/
        public const int PROXY_NOTICE_DATA_CHANGED = -8000;
        /*===================================================================================
                                                                 CONTROLLERS
        ====================================================================================*/
        public const int CONTROLLER_CORE = -2000;
        /// <summary>
        /// Controller ids run from -2000 to -2002, starting with CONTROLLER_CORE above.
        /// </summary>
        public const int CONTROLLER_SCENE = -2001;
        public const int CONTROLLER_EFFECT = -2002;
        /*===================================================================================
                                                                       COMMANDS
        ====================================================================================*/
        public const int COMMAND_CORE = -3000;
        /// <summary>
        /// Command ids start at -3000 with COMMAND_CORE. No constant here uses -3012, and
        /// COMMAND_RESOURCE takes -3013.
        /// </summary>
        public const int COMMAND_UI = -3001;
        public const int COMMAND_FILE = -3002;
        public const int COMMAND_SCENE = -3003;
        public const int COMMAND_SKY_BOX = -3004;
        public const int COMMAND_SOUND = -3005;
        public const int COMMAND_ALPHA_EFFECT = -3006;
        public const int COMMAND_SCALE_EFFECT = -3007;
        public const int COMMAND_POSITION_EFFECT = -3008;
        public const int COMMAND_ROTATION_EFFECT = -3009;
        public const int COMMAND_MATERIAL_COLOR_EFFECT = -3010;
        public const int COMMAND_HTTP = -3011;
        public const int COMMAND_RESOURCE = -3013;
        /*===================================================================================
                                                                     MANAGERS
        ====================================================================================*/
        public const int MANAGER_DELEGATES = -4001;
        /// <summary>
        /// Manager ids start at -4001 with MANAGER_DELEGATES, so no constant here uses -4000.
        /// </summary>
        public const int MANAGER_OBJECT_POOL = -4002;
        public const int MANAGER_GAMEOBJECT = -4003;
        public const int MANAGER_CONTROLLERS = -4004;
        public const int MANAGER_NOTICE = -4005;
        public const int MANAGER_DATA = -4006;
        public const int MANAGER_PREFAB_COMPONENT = -4007;
        public const int MANAGER_STATE_MACHINE = -4008;
        public const int MANAGER_FILE = -4009;
        public const int MANAGER_FRAME_SYNC = -4010;
        public const int MANAGER_MODELS = -4011;
        /*===================================================================================
                                                                    COMPONENTS
        ====================================================================================*/
        public const int COMP_ASSETS = -5000;
        /// <summary>
        /// Component ids run from -5000 to -5004, starting with COMP_ASSETS above.
        /// </summary>
        public const int COMP_WWW_LOADERS = -5001;
        public const int COMP_COROUTINE = -5002;
        public const int COMP_SETTING = -5003;
        public const int COMP_GAME_OBJECT_POOL = -5004;
        /*===================================================================================
                                                                     FINITE STATE MACHINES
        ====================================================================================*/
        public const int FSM_ANIMATION = -6000;
        /// <summary>
        /// State machine ids: FSM_ANIMATION above is -6000 and FSM_ASSETS is -6001.
        /// </summary>
        public const int FSM_ASSETS = -6001;
        /*===================================================================================
                                                              对象池
        ====================================================================================*/
        public const int POOL_ASSET_SOUND = -7000;
        /// <summary>
        /// Pool ids run from -7000 to -7002, starting with POOL_ASSET_SOUND above.
        /// </summary>
        public const int POOL_ASSET_RES_ITEM = -7001;
        public const int POOL_GAME_OBJECT = -7002;

    }
}
