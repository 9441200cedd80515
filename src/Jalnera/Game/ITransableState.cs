using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// State with transition hooks: OnTransitionMid runs during the transition and OnTransitionOver
    /// after it.
    /// </summary>
    public interface ITransableState: IState, IUpdate, IDispose
    {
        /// <summary>
        /// 当前场景的内容显示
        /// </summary>
        void ShowStateContent();

        /// <summary>
        /// 过渡完成
        /// </summary>
        /// <param name="notice"></param>
        void OnTransitionOver(ref INotice notice);

        /// <summary>
        /// 过渡中调用，一般用于展示动画
        /// </summary>
        /// <param name="notice"></param>
        void OnTransitionMid(ref INotice notice);
    }
}
