namespace Jalnera.Game
{
    /// <summary>
    /// 应用级通知名
    /// </summary>
    public static class ApplicationNotices
    {
        /// <summary>
        /// 订阅（VIP）状态改变，由 ProfileProxy 通知其观察者
        /// </summary>
        public const int SubscriptionStateChanged = Consts.PROXY_NOTICE_GET_IS_VIP_PLAYER;
        /// <summary>
        /// 剩余可玩时间改变（带 float 秒数）
        /// </summary>
        public const int ResidueTimeChanged = Consts.NOTICE_RESIDUE_TIME_CHANGED;
        /// <summary>
        /// 客户端锁定状态改变（带 bool，true 为锁定）
        /// </summary>
        public const int NetSwitchChanged = Consts.NOTICE_BOOL_LOCK_CLIENT;
        /// <summary>
        /// Unity 场景加载完成，由 ProfileProxy 通知其观察者
        /// </summary>
        public const int UnitySceneLoaded = 429;
    }
}
