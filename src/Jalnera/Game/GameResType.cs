using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏资源路径类型（PathUtils.GetPath 的参数）
    /// </summary>
    public static class GameResType
    {
        /// <summary>
        /// 未分类的资源，放在本地可读写目录
        /// </summary>
        public const int Unknow = PathUtils.URL_READ_WRITE;
    }
}
