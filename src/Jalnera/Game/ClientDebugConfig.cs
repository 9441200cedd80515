using Jalnera.Framework.Data;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏的调试配置：在框架的调试项之外可设定锁屏的剩余时间
    /// </summary>
    [System.Serializable]
    public class ClientDebugConfig : JalneraDebugConfig
    {
        /// <summary>
        /// 是否用 setLockScreenTime 作为锁屏剩余时间
        /// </summary>
        public bool isApplayLockScreenTime;

        /// <summary>
        /// 锁屏剩余时间（秒）
        /// </summary>
        public int setLockScreenTime;

        /// <summary>
        /// 本地数据载入完（通知 2044）后回调，以便按调试项刷新
        /// </summary>
        public void InitDebugData(NoticeDelegate onInited)
        {
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_SYNC_PLAYER_LOCAL_DATA_TO_CLIENT_CONF, onInited);
        }
    }
}
