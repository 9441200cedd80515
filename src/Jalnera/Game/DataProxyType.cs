namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理名
    /// </summary>
    public enum DataProxyType
    {
        /// <summary>
        /// 游戏模块数据（ProxyModulesData）
        /// </summary>
        GameData = Consts.PROXY_MODULES_DATA,
    }
}
