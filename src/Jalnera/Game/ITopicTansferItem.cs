using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Item for a topic transition; it may have a mirror item for the reverse transition.
    /// </summary>
    public interface ITopicTansferItem : IDispose
    {
        /// <summary>
        /// 初始化转场对象状态
        /// </summary>
        void InitItem();

        /// <summary>
        /// 设置转场的相关联参数
        /// </summary>
        /// <param name="to"></param>
        /// <param name="from"></param>
        void SetTransRelateName(string to, string from);

        /// <summary>
        /// 转场类型标记
        /// </summary>
        int TransType { get; set; }

        /// <summary>
        /// 要转场到位的UI的ID
        /// </summary>
        string Name { get; }//要转场到位的UI的ID      

        /// <summary>
        /// 源转场UI的ID
        /// </summary>
        string PrevName { get; }//源转场UI的ID

        /// <summary>
        /// 设置镜像转场对象
        /// </summary>
        /// <param name="item"></param>
        void SetMirrorItem(ITopicTansferItem item);

        /// <summary>
        /// 镜像转场对象
        /// </summary>
        ITopicTansferItem MirrorItem { get; }

        /// <summary>
        /// 绑定转场Item的参数 
        /// </summary>
        TopicsTransferItemInfo UserOverviewsInfo { get; set; }

        /// <summary>
        /// 绑定转场Item的参数 
        /// </summary>
        TopicsTransferItemInfo TopicEntrancesInfo { get; set; }
    }
}
