using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 负责获取孩子数据的通知
    /// </summary>
    public interface IChildDataNotice : INetNotice, INotice
    {
        /// <summary>
        /// 孩子详细信息内容
        /// </summary>
        ChildDataInfo ChildInfo { get; set; }
    }
}
