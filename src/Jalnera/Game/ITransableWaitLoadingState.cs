using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 是否需要等待 loading UI 消失的状态
    /// </summary>
    public interface ITransableWaitLoadingState: ITransableState
    {
        /// <summary>
        /// True while the state waits for the loading UI to close.
        /// </summary>
        bool IsWaitingLoading { get; set; }
    }
}
