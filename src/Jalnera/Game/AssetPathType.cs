using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 资源路径类型（PathUtils.GetPath 的参数）
    /// </summary>
    public static class AssetPathType
    {
        /// <summary>
        /// 本地可读写目录
        /// </summary>
        public const int Local = PathUtils.URL_READ_WRITE;
    }
}
