namespace Jalnera.Game
{
    /// <summary>
    /// 场景通知名
    /// </summary>
    public enum SceneNoticeBase
    {
        /// <summary>
        /// 签到请求（签到、签到记录）的结果
        /// </summary>
        PreSignInResult = Consts.NOTICE_NET_SIGNIN,
    }
}
