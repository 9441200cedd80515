using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Parent-centre window with paged panels. Check IsTransting before changing pages, because a
    /// transition is in progress.
    /// </summary>
    public interface IParentsCeneterUI : IUIWindow, IUIPanel
    {
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="eventArg"></param>
        void NextPanel(IUIEventArg eventArg = null);

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="eventArg"></param>
        void PrevPanel(IUIEventArg eventArg = null);

        /// <summary>
        /// UI是否在过渡状态
        /// </summary>
        bool IsTransting { get; }

        /// <summary>
        /// 当前选择的UI
        /// </summary>
        /// <value>The prev panel.</value>
        int SelectedPanel { get; set; }
    }
}
