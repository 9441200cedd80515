namespace Jalnera.Game
{
    /// <summary>
    /// Net notice for the game, with the child id.
    /// </summary>
    public interface INetGameNotice : INetNotice, IChildIDValue
    {
        /// <summary>
        /// 请求下一步之前是否需要激活宝宝（只针对 ProfileNetParamNextStep.actionRequestID
        /// 等于 ProfileNetName 的成员）
        /// </summary>
        bool ShouldSyncToCurrent { get; set; }
    }
}
